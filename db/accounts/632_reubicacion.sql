-- Relocation orders (clsMELVIFEN_Prc_OrdenReubicacion) over the posted receipt lines
-- (FHL_OrdenEntradaDetalle, the receipts' table: available = received - reserved - shipped).

-- Headers: '' reference = any, dates '00010101 00:00' = open end, status '-1' = any.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenReubicacionCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenReubicacionCabConsulta(IN Referencia VARCHAR(100), IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30), IN EstatusReubicacion INT)
BEGIN
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaTermino);
  SELECT o.ID_OrdenReubicacion, o.ID_Incidencia, o.ID_Estatus, o.Orb_Referencia, o.Orb_Nota, o.ID_PersonaUsuario, o.Orb_FechaRegistro, o.Orb_FechaAfectacion,
         (SELECT COUNT(*) FROM MELVIFEN_OrdenReubicacionDet d WHERE d.ID_OrdenReubicacion = o.ID_OrdenReubicacion) AS Partidas
  FROM MELVIFEN_OrdenReubicacion o
  WHERE (NULLIF(TRIM(Referencia), '') IS NULL OR o.Orb_Referencia = TRIM(Referencia))
    AND (vIni IS NULL OR o.Orb_FechaRegistro >= vIni) AND (vFin IS NULL OR o.Orb_FechaRegistro <= vFin)
    AND (IFNULL(EstatusReubicacion, -1) = -1 OR o.ID_Estatus = EstatusReubicacion)
  ORDER BY o.ID_OrdenReubicacion;
END //
DELIMITER ;

-- Posted receipt lines with stock left to move (less what open relocation lines already take); -1 / '' = any.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenReubicacionObtieneDisponible;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenReubicacionObtieneDisponible(IN Tipo INT, IN ID_Almacen INT, IN ID_Producto INT, IN ID_Localidad VARCHAR(50), IN Referencia VARCHAR(100))
BEGIN
  SELECT * FROM (
    SELECT e.ID_OrdenEntradaDetalle, e.ID_Incidencia, e.ID_Almacen, e.ID_Localidad, e.ID_Producto, e.Oed_Lote, e.Oed_Serie, e.Oed_Tarima,
           e.Oed_CantidadRecibida - e.Oed_CantidadApartada - e.Oed_CantidadSalida
             - IFNULL((SELECT SUM(d.Ord_CantidadDestino) FROM MELVIFEN_OrdenReubicacionDet d JOIN MELVIFEN_OrdenReubicacion o ON o.ID_OrdenReubicacion = d.ID_OrdenReubicacion
                        WHERE d.ID_OrdenEntradaDetalleOrigen = e.ID_OrdenEntradaDetalle AND o.ID_Estatus = 1), 0) AS Disponible
    FROM FHL_OrdenEntradaDetalle e
    WHERE e.Oed_FechaAfectacionInventario IS NOT NULL
      AND (IFNULL(ID_Almacen, -1) = -1 OR e.ID_Almacen = ID_Almacen) AND (IFNULL(ID_Producto, -1) = -1 OR e.ID_Producto = ID_Producto)
      AND (NULLIF(TRIM(ID_Localidad), '') IS NULL OR e.ID_Localidad = TRIM(ID_Localidad))
      AND (NULLIF(TRIM(Referencia), '') IS NULL OR e.ID_Incidencia = TRIM(Referencia))) x
  WHERE x.Disponible > 0 ORDER BY x.ID_OrdenEntradaDetalle;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenReubicaciondDetConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenReubicaciondDetConsulta(IN Tipo INT, IN id_incidencia VARCHAR(30))
BEGIN
  SELECT d.ID_OrdenReubicacionDet, o.ID_Incidencia, d.ID_OrdenEntradaDetalleOrigen, d.ID_Almacen, d.ID_Producto,
         e.ID_Localidad AS ID_LocalidadOrigen, d.ID_LocalizacionDestino, d.Ord_CantidadDestino, e.Oed_Lote, e.Oed_Serie
  FROM MELVIFEN_OrdenReubicacionDet d JOIN MELVIFEN_OrdenReubicacion o ON o.ID_OrdenReubicacion = d.ID_OrdenReubicacion
    LEFT JOIN FHL_OrdenEntradaDetalle e ON e.ID_OrdenEntradaDetalle = d.ID_OrdenEntradaDetalleOrigen
  WHERE o.ID_Incidencia = TRIM(id_incidencia) ORDER BY d.ID_OrdenReubicacionDet;
END //
DELIMITER ;

-- Header: @ID_Incidencia '' = new order (its ticket comes back), else that open order; @ID_Estatus '-1' keeps the status.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenreubicacionCab;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenreubicacionCab(IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT, IN ID_Procedimiento INT, IN ID_PersonaUsuario INT,
  IN Orb_Referencia VARCHAR(100), IN Orb_Nota VARCHAR(500), IN Error INT, IN ErrorDesc VARCHAR(500), IN MostrarLog INT)
proc: BEGIN
  DECLARE vTicket VARCHAR(30) DEFAULT NULLIF(TRIM(ID_Incidencia), '');
  IF vTicket IS NULL THEN
    INSERT INTO MELVIFEN_OrdenReubicacion (ID_Estatus, ID_PersonaUsuario, Orb_Referencia, Orb_Nota)
    VALUES (1, NULLIF(ID_PersonaUsuario, -1), NULLIF(TRIM(Orb_Referencia), ''), NULLIF(TRIM(Orb_Nota), ''));
    SET vTicket = CONCAT('REU', LPAD(LAST_INSERT_ID(), 7, '0'));
    UPDATE MELVIFEN_OrdenReubicacion o SET o.ID_Incidencia = vTicket WHERE o.ID_OrdenReubicacion = LAST_INSERT_ID();
    SELECT 0 AS Error, 'Orden de reubicación creada.' AS ErrorDesc, vTicket AS ID_Incidencia; LEAVE proc;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_OrdenReubicacion o WHERE o.ID_Incidencia = vTicket AND o.ID_Estatus = 1) THEN
    SELECT 1 AS Error, 'La orden de reubicación no existe o ya fue afectada.' AS ErrorDesc, vTicket AS ID_Incidencia; LEAVE proc;
  END IF;
  UPDATE MELVIFEN_OrdenReubicacion o SET o.Orb_Referencia = NULLIF(TRIM(Orb_Referencia), ''), o.Orb_Nota = NULLIF(TRIM(Orb_Nota), ''),
    o.ID_Estatus = IF(IFNULL(ID_Estatus, -1) = -1, o.ID_Estatus, ID_Estatus)
  WHERE o.ID_Incidencia = vTicket;
  SELECT 0 AS Error, 'Orden de reubicación guardada.' AS ErrorDesc, vTicket AS ID_Incidencia;
END //
DELIMITER ;

-- Adds a line to an open order (-1 = unset): the origin must be a posted receipt line with that much available.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenReubicacionDet;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenReubicacionDet(IN ID_OrdenReubicacionDet INT, IN ID_OrdenEntradaDetalleOrigen INT, IN ID_Incidencia VARCHAR(30),
  IN Almacen VARCHAR(50), IN ID_PersonaUsuario INT, IN Pallet VARCHAR(100), IN ID_LocalizacionDestino VARCHAR(50), IN Ord_CantidadDestino DECIMAL(18,4),
  IN Producto VARCHAR(100), IN ID_Almacen INT, IN ID_Producto INT, IN ID_OrdenReubicacion INT, IN Error INT, IN ErrorDesc VARCHAR(500), IN MostrarLog INT)
proc: BEGIN
  DECLARE vOrden INT;
  DECLARE vDisp DECIMAL(18,4);
  DECLARE vLoc VARCHAR(50);
  DECLARE vAlm INT;
  DECLARE vProd INT;
  SELECT o.ID_OrdenReubicacion INTO vOrden FROM MELVIFEN_OrdenReubicacion o WHERE o.ID_Incidencia = TRIM(ID_Incidencia) AND o.ID_Estatus = 1;
  IF vOrden IS NULL THEN SELECT 1 AS Error, 'La orden de reubicación no existe o ya fue afectada.' AS ErrorDesc; LEAVE proc; END IF;
  SELECT e.Oed_CantidadRecibida - e.Oed_CantidadApartada - e.Oed_CantidadSalida
           - IFNULL((SELECT SUM(d.Ord_CantidadDestino) FROM MELVIFEN_OrdenReubicacionDet d JOIN MELVIFEN_OrdenReubicacion o ON o.ID_OrdenReubicacion = d.ID_OrdenReubicacion
                      WHERE d.ID_OrdenEntradaDetalleOrigen = e.ID_OrdenEntradaDetalle AND o.ID_Estatus = 1), 0),
         e.ID_Localidad, e.ID_Almacen, e.ID_Producto
    INTO vDisp, vLoc, vAlm, vProd
  FROM FHL_OrdenEntradaDetalle e WHERE e.ID_OrdenEntradaDetalle = ID_OrdenEntradaDetalleOrigen AND e.Oed_FechaAfectacionInventario IS NOT NULL;
  IF vDisp IS NULL THEN SELECT 1 AS Error, 'La partida de origen no existe o no está en inventario.' AS ErrorDesc; LEAVE proc; END IF;
  IF NULLIF(TRIM(ID_LocalizacionDestino), '') IS NULL OR TRIM(ID_LocalizacionDestino) = IFNULL(vLoc, '') THEN
    SELECT 1 AS Error, 'La localidad destino no es válida.' AS ErrorDesc; LEAVE proc;
  END IF;
  IF IFNULL(Ord_CantidadDestino, 0) <= 0 OR Ord_CantidadDestino > vDisp THEN
    SELECT 1 AS Error, CONCAT('La cantidad debe ser mayor que 0 y no más de ', TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM vDisp)), ' disponibles.') AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_OrdenReubicacionDet (ID_OrdenReubicacion, ID_OrdenEntradaDetalleOrigen, ID_Almacen, ID_Producto, ID_LocalizacionDestino, Ord_CantidadDestino, ID_PersonaUsuario)
  VALUES (vOrden, ID_OrdenEntradaDetalleOrigen, vAlm, vProd, TRIM(ID_LocalizacionDestino), Ord_CantidadDestino, NULLIF(ID_PersonaUsuario, -1));
  SELECT 0 AS Error, 'Partida agregada.' AS ErrorDesc, LAST_INSERT_ID() AS ID_OrdenReubicacionDet;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_EliminaOrdenReubicacionDet;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EliminaOrdenReubicacionDet(IN id_orden_reubicacionDet INT, IN ticket VARCHAR(30), IN producto VARCHAR(100), IN pallet VARCHAR(100),
  IN Error INT, IN ErrorDesc VARCHAR(500), IN MostrarLog INT)
BEGIN
  DELETE d FROM MELVIFEN_OrdenReubicacionDet d JOIN MELVIFEN_OrdenReubicacion o ON o.ID_OrdenReubicacion = d.ID_OrdenReubicacion
  WHERE d.ID_OrdenReubicacionDet = id_orden_reubicacionDet AND o.ID_Incidencia = TRIM(ticket) AND o.ID_Estatus = 1;
  IF ROW_COUNT() = 0 THEN SELECT 1 AS Error, 'La partida no existe en una orden abierta.' AS ErrorDesc;
  ELSE SELECT 0 AS Error, 'Partida eliminada.' AS ErrorDesc; END IF;
END //
DELIMITER ;

-- Applies an open order: every line takes its quantity off the origin receipt line and becomes a new posted receipt line
-- at the destination location (same receipt, product, lot, serial). Refused as a whole when a line no longer fits.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_AfectaReubicacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_AfectaReubicacion(IN id_incidencia VARCHAR(30), IN id_personaUsuario INT)
proc: BEGIN
  DECLARE vOrden INT;
  SELECT o.ID_OrdenReubicacion INTO vOrden FROM MELVIFEN_OrdenReubicacion o WHERE o.ID_Incidencia = TRIM(id_incidencia) AND o.ID_Estatus = 1;
  IF vOrden IS NULL THEN SELECT 1 AS Error, 'La orden de reubicación no existe o ya fue afectada.' AS ErrorDesc; LEAVE proc; END IF;
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_OrdenReubicacionDet d WHERE d.ID_OrdenReubicacion = vOrden) THEN
    SELECT 1 AS Error, 'La orden de reubicación no tiene partidas.' AS ErrorDesc; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_OrdenEntradaDetalle e JOIN
               (SELECT d.ID_OrdenEntradaDetalleOrigen, SUM(d.Ord_CantidadDestino) AS Cantidad FROM MELVIFEN_OrdenReubicacionDet d
                WHERE d.ID_OrdenReubicacion = vOrden GROUP BY d.ID_OrdenEntradaDetalleOrigen) m ON m.ID_OrdenEntradaDetalleOrigen = e.ID_OrdenEntradaDetalle
             WHERE e.Oed_CantidadRecibida - e.Oed_CantidadApartada - e.Oed_CantidadSalida < m.Cantidad) THEN
    SELECT 1 AS Error, 'Una partida de origen ya no tiene la cantidad a reubicar.' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO FHL_OrdenEntradaDetalle (ID_OrdenEntrada, ID_Incidencia, ID_Estatus, ID_Almacen, ID_Localidad, ID_Producto, ID_ProductoKit, ID_UnidadMedida,
    ID_Pais, ID_PersonaUsuario, ID_EntidadNegocioCliente, ID_EntidadNegocioProveedor, ID_Aduana, Oed_CantidadRecibida, Oed_Lote, Oed_Serie, Oed_Tarima,
    Oed_TarimaFH, Oed_Carton, Oed_PO, Oed_SalesOrder, Oed_Pedimento, Oed_Proyecto, Oed_PrecioUnitarioCompra, Oed_PrecioUnitarioVenta, Oed_FechaCaducidad,
    Oed_FechaAfectacionInventario)
  SELECT e.ID_OrdenEntrada, e.ID_Incidencia, e.ID_Estatus, e.ID_Almacen, d.ID_LocalizacionDestino, e.ID_Producto, e.ID_ProductoKit, e.ID_UnidadMedida,
    e.ID_Pais, NULLIF(id_personaUsuario, -1), e.ID_EntidadNegocioCliente, e.ID_EntidadNegocioProveedor, e.ID_Aduana, d.Ord_CantidadDestino, e.Oed_Lote, e.Oed_Serie,
    e.Oed_Tarima, e.Oed_TarimaFH, e.Oed_Carton, e.Oed_PO, e.Oed_SalesOrder, e.Oed_Pedimento, e.Oed_Proyecto, e.Oed_PrecioUnitarioCompra, e.Oed_PrecioUnitarioVenta,
    e.Oed_FechaCaducidad, NOW()
  FROM MELVIFEN_OrdenReubicacionDet d JOIN FHL_OrdenEntradaDetalle e ON e.ID_OrdenEntradaDetalle = d.ID_OrdenEntradaDetalleOrigen
  WHERE d.ID_OrdenReubicacion = vOrden ORDER BY d.ID_OrdenReubicacionDet;
  UPDATE FHL_OrdenEntradaDetalle e JOIN
    (SELECT d.ID_OrdenEntradaDetalleOrigen, SUM(d.Ord_CantidadDestino) AS Cantidad FROM MELVIFEN_OrdenReubicacionDet d
     WHERE d.ID_OrdenReubicacion = vOrden GROUP BY d.ID_OrdenEntradaDetalleOrigen) m ON m.ID_OrdenEntradaDetalleOrigen = e.ID_OrdenEntradaDetalle
  SET e.Oed_CantidadRecibida = e.Oed_CantidadRecibida - m.Cantidad;
  UPDATE MELVIFEN_OrdenReubicacion o SET o.ID_Estatus = 2, o.Orb_FechaAfectacion = NOW() WHERE o.ID_OrdenReubicacion = vOrden;
  SELECT 0 AS Error, 'Reubicación afectada.' AS ErrorDesc, TRIM(id_incidencia) AS ID_Incidencia;
END //
DELIMITER ;
