-- Receipts, the other jobs of clsFHL_prc_OrdenEntrada (lines' nonconformities, location, pallet id, invoice value, files,
-- KPI check, labels, groupings and counts).

-- GuardaOrdenentradaDetalleInconformidad (positional): tipo 1 = save (new when the id is 0), 2 = delete.
-- Reads Tables[0]: Error, Descripcion, Id_OrdenEntradaDetalleInconformidad.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenEntradaDetalleInconformidad;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenEntradaDetalleInconformidad(IN Id_OrdenEntradaDetalleInconformidad INT, IN ID_OrdenEntradaDetalle INT,
  IN ID_Incidencia VARCHAR(30), IN ID_Producto INT, IN ID_Inconformidad INT, IN ID_PersonaUsuario INT, IN Tipo INT)
BEGIN
  DECLARE vId INT DEFAULT NULLIF(Id_OrdenEntradaDetalleInconformidad, 0);
  IF Tipo = 2 THEN
    DELETE i FROM FHL_OrdenEntradaDetalleInconformidad i WHERE i.Id_OrdenEntradaDetalleInconformidad = vId;
    SELECT IF(ROW_COUNT() > 0, 0, 1) AS Error, IF(ROW_COUNT() > 0, 'Inconformidad eliminada.', 'No existe la inconformidad.') AS Descripcion, 0 AS Id_OrdenEntradaDetalleInconformidad;
  ELSEIF NOT EXISTS (SELECT 1 FROM FHL_OrdenEntradaDetalle d WHERE d.ID_OrdenEntradaDetalle = ID_OrdenEntradaDetalle AND d.ID_Incidencia = ID_Incidencia)
         OR IFNULL(ID_Inconformidad, 0) <= 0 THEN
    SELECT 1 AS Error, 'No existe la partida o falta la inconformidad.' AS Descripcion, 0 AS Id_OrdenEntradaDetalleInconformidad;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_OrdenEntradaDetalleInconformidad (ID_OrdenEntradaDetalle, ID_Incidencia, ID_Producto, ID_Inconformidad, ID_PersonaUsuario)
      VALUES (ID_OrdenEntradaDetalle, ID_Incidencia, ID_Producto, ID_Inconformidad, ID_PersonaUsuario);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_OrdenEntradaDetalleInconformidad i SET i.ID_Inconformidad = ID_Inconformidad, i.ID_PersonaUsuario = ID_PersonaUsuario
      WHERE i.Id_OrdenEntradaDetalleInconformidad = vId;
    END IF;
    SELECT 0 AS Error, 'Inconformidad guardada.' AS Descripcion, vId AS Id_OrdenEntradaDetalleInconformidad;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenentradaDetalleInconformidadConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenentradaDetalleInconformidadConsulta(IN ID_Incidencia VARCHAR(30), IN ID_OrdenEntradaDetalle INT)
BEGIN
  SELECT i.* FROM FHL_OrdenEntradaDetalleInconformidad i
  WHERE i.ID_Incidencia = ID_Incidencia AND (IFNULL(ID_OrdenEntradaDetalle, 0) = 0 OR i.ID_OrdenEntradaDetalle = ID_OrdenEntradaDetalle)
  ORDER BY i.Id_OrdenEntradaDetalleInconformidad;
END //
DELIMITER ;

-- AsignaUbicacionPartida: puts the line (by id, or the ticket's lines of a product / key) in a warehouse location. Std.
DROP PROCEDURE IF EXISTS sp_FHL_ActualizaUbicacion;
DELIMITER //
CREATE PROCEDURE sp_FHL_ActualizaUbicacion(IN ID_Incidencia VARCHAR(30), IN ID_OrdenEntradaDetalle INT, IN ID_Almacen INT,
  IN ID_Localidad VARCHAR(50), IN ID_Producto INT, IN ClaveProducto VARCHAR(100), IN id_ordenentrada INT, IN ID_PersonaUsuario INT,
  IN Oed_Pedimento VARCHAR(100), IN id_Aduana INT)
BEGIN
  IF IFNULL(ID_Localidad, '') = '' THEN
    SELECT 1 AS Error, 'Falta la ubicación.' AS ErrorDesc;
  ELSE
    UPDATE FHL_OrdenEntradaDetalle d SET d.ID_Localidad = ID_Localidad, d.ID_Almacen = IFNULL(ID_Almacen, d.ID_Almacen),
      d.Oed_Pedimento = IFNULL(Oed_Pedimento, d.Oed_Pedimento), d.ID_Aduana = IFNULL(id_Aduana, d.ID_Aduana)
    WHERE (ID_OrdenEntradaDetalle IS NULL OR d.ID_OrdenEntradaDetalle = ID_OrdenEntradaDetalle)
      AND (ID_Incidencia IS NULL OR d.ID_Incidencia = ID_Incidencia) AND (id_ordenentrada IS NULL OR d.ID_OrdenEntrada = id_ordenentrada)
      AND (ID_Producto IS NULL OR d.ID_Producto = ID_Producto)
      AND (ClaveProducto IS NULL OR d.ID_Producto IN (SELECT p.ID_Producto FROM FHL_Producto p WHERE p.Prd_ClaveProducto = ClaveProducto))
      AND (ID_OrdenEntradaDetalle IS NOT NULL OR ID_Incidencia IS NOT NULL OR id_ordenentrada IS NOT NULL);
    SELECT IF(ROW_COUNT() > 0, 0, 1) AS Error, IF(ROW_COUNT() > 0, 'Ubicación asignada.', 'No se encontró la partida.') AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- GuardaPalletId: the receipt's pallet id. Std.
DROP PROCEDURE IF EXISTS sp_FHL_InsertaPalletId;
DELIMITER //
CREATE PROCEDURE sp_FHL_InsertaPalletId(IN ID_Incidencia VARCHAR(30), IN ID_PalletId VARCHAR(100))
BEGIN
  UPDATE FHL_OrdenEntrada o SET o.Oen_PalletId = ID_PalletId WHERE o.ID_Incidencia = ID_Incidencia;
  SELECT IF(ROW_COUNT() > 0 OR EXISTS (SELECT 1 FROM FHL_OrdenEntrada o WHERE o.ID_Incidencia = ID_Incidencia), 0, 1) AS Error,
         'Pallet id guardado.' AS ErrorDesc;
END //
DELIMITER ;

-- ValorFactura: sets the purchase price of the receipt's lines of one sales order and returns them.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenEntradaDetalleValorFactura;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenEntradaDetalleValorFactura(IN Oed_SalesOrder VARCHAR(100), IN Oed_PrecioUnitarioCompra DECIMAL(18,4),
  IN ID_PersonaUsuario INT, IN ID_OrdenEntrada INT, IN ID_Incidencia VARCHAR(30))
BEGIN
  UPDATE FHL_OrdenEntradaDetalle d SET d.Oed_PrecioUnitarioCompra = Oed_PrecioUnitarioCompra
  WHERE d.ID_Incidencia = ID_Incidencia AND d.Oed_SalesOrder = Oed_SalesOrder;
  SELECT d.ID_OrdenEntradaDetalle, d.Oed_SalesOrder, d.Oed_PrecioUnitarioCompra, d.Oed_CantidadRecibida,
         d.Oed_PrecioUnitarioCompra * d.Oed_CantidadRecibida AS ValorFactura
  FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Incidencia = ID_Incidencia ORDER BY d.ID_OrdenEntradaDetalle;
END //
DELIMITER ;

-- EnviaCorreo: mails the receipt's generated file @Ruta to the receipt notices' recipients (ID_CorreosNotificacionEntrada,
-- ','-separated as MailMessage takes them; Database Mail takes ';') through Database Mail (msdb.sp_send_dbmail; the
-- SQL Server stand-in sends the queued mail). Std.
DROP PROCEDURE IF EXISTS sp_FHL_EnviaArchivoEntrada;
DELIMITER //
CREATE PROCEDURE sp_FHL_EnviaArchivoEntrada(IN Ruta VARCHAR(500), IN ID_Incidencia VARCHAR(30))
BEGIN
  IF IFNULL(Ruta, '') = '' OR NOT EXISTS (SELECT 1 FROM FHL_OrdenEntrada o WHERE o.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error, 'Faltan el archivo o la orden de entrada.' AS ErrorDesc;
  ELSE
    CALL msdb.sp_send_dbmail(NULL, (SELECT REPLACE(g.Pag_Valor, ',', ';') FROM FHL_GestionParametro g WHERE g.Pag_Parametro = 'ID_CorreosNotificacionEntrada'),
      NULL, NULL, CONCAT('Orden de Entrada Ticket ', ID_Incidencia), CONCAT('Se anexa el archivo de la orden de entrada del ticket ', ID_Incidencia, '.'),
      'TEXT', Ruta);
    INSERT INTO FHL_OrdenEntradaArchivo (ID_Incidencia, Oea_Ruta) VALUES (ID_Incidencia, Ruta);
    SELECT 0 AS Error, 'Archivo enviado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- ValidaKPIMetrica: the receipt meets the metric when every line was received complete (received = expected). Std.
DROP PROCEDURE IF EXISTS sp_FHL_ValidacionKPIMetrica;
DELIMITER //
CREATE PROCEDURE sp_FHL_ValidacionKPIMetrica(IN ID_Incidencia VARCHAR(30))
BEGIN
  DECLARE vMal INT DEFAULT 0;
  SELECT COUNT(*) INTO vMal FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Incidencia = ID_Incidencia AND d.Oed_CantidadRecibida <> d.Oed_CantidadAsn;
  SELECT IF(vMal = 0, 0, 1) AS Error, IF(vMal = 0, 'Métrica cumplida.', CONCAT(vMal, ' partida(s) con diferencia entre lo esperado y lo recibido.')) AS ErrorDesc;
END //
DELIMITER ;

-- Counts: expected / received per receipt registered between the dates (text as typed) with the reference.
DROP PROCEDURE IF EXISTS sp_FHL_CantidadesOrdenesEntrada;
DELIMITER //
CREATE PROCEDURE sp_FHL_CantidadesOrdenesEntrada(IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40), IN Oen_Referencia VARCHAR(100))
BEGIN
  SELECT o.ID_Incidencia, o.Oen_Referencia, IFNULL(SUM(d.Oed_CantidadAsn), 0) AS CantidadEsperada, IFNULL(SUM(d.Oed_CantidadRecibida), 0) AS CantidadRecibida
  FROM FHL_OrdenEntrada o LEFT JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntrada = o.ID_OrdenEntrada
  WHERE (fn_FHL_FechaTexto(FechaInicio) IS NULL OR o.Oen_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR o.Oen_FechaRegistro < fn_FHL_FechaTexto(FechaTermino) + INTERVAL 1 DAY)
    AND (IFNULL(Oen_Referencia, '') = '' OR o.Oen_Referencia LIKE CONCAT('%', Oen_Referencia, '%'))
  GROUP BY o.ID_OrdenEntrada, o.ID_Incidencia, o.Oen_Referencia ORDER BY o.ID_OrdenEntrada;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenEntrada_TicketsConDisponible;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenEntrada_TicketsConDisponible()
BEGIN
  SELECT d.ID_Incidencia, SUM(d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida) AS Disponible
  FROM FHL_OrdenEntradaDetalle d WHERE d.Oed_FechaAfectacionInventario IS NOT NULL
  GROUP BY d.ID_Incidencia HAVING Disponible > 0 ORDER BY d.ID_Incidencia;
END //
DELIMITER ;

-- MuestraAgrupamiento / ConsultaProductosAgrupadoOrdenesEntrada: the receipt's lines grouped by product and lot.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenEntradaAgrupamiento;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenEntradaAgrupamiento(IN ID_Incidencia VARCHAR(30), IN Filtro VARCHAR(100))
BEGIN
  SELECT d.ID_Producto, d.Oed_Lote, COUNT(*) AS Partidas, SUM(d.Oed_CantidadRecibida) AS Oed_CantidadRecibida
  FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Incidencia = ID_Incidencia GROUP BY d.ID_Producto, d.Oed_Lote ORDER BY d.ID_Producto, d.Oed_Lote;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ConsultaOrdEntDetalleAgrupado;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaOrdEntDetalleAgrupado(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, SUM(d.Oed_CantidadAsn) AS Oed_CantidadAsn, SUM(d.Oed_CantidadRecibida) AS Oed_CantidadRecibida
  FROM FHL_OrdenEntradaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  WHERE d.ID_Incidencia = ID_Incidencia GROUP BY d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion ORDER BY d.ID_Producto;
END //
DELIMITER ;

-- Bundles (cartons) per pallet of a receipt; every receipt's bundles; pallets of receipts between dates.
DROP PROCEDURE IF EXISTS sp_FHL_BultosPorPallet;
DELIMITER //
CREATE PROCEDURE sp_FHL_BultosPorPallet(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT d.Oed_Tarima, COUNT(DISTINCT d.Oed_Carton) AS Bultos, SUM(d.Oed_CantidadRecibida) AS Cantidad
  FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Incidencia = ID_Incidencia GROUP BY d.Oed_Tarima ORDER BY d.Oed_Tarima;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ConsultaBultos;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaBultos()
BEGIN
  SELECT o.ID_Incidencia, o.Oen_Referencia, o.Oen_Bultos, COUNT(DISTINCT d.Oed_Carton) AS BultosRecibidos
  FROM FHL_OrdenEntrada o LEFT JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntrada = o.ID_OrdenEntrada
  GROUP BY o.ID_OrdenEntrada, o.ID_Incidencia, o.Oen_Referencia, o.Oen_Bultos ORDER BY o.ID_OrdenEntrada DESC;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ConsultaTicketsPallets;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaTicketsPallets(IN FechaInicio VARCHAR(40), IN FechaFin VARCHAR(40), IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT o.ID_Incidencia, o.Oen_PalletId, d.Oed_Tarima, d.Oed_TarimaFH, SUM(d.Oed_CantidadRecibida) AS Cantidad
  FROM FHL_OrdenEntrada o JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntrada = o.ID_OrdenEntrada
  WHERE (IFNULL(ID_Incidencia, '') = '' OR o.ID_Incidencia = ID_Incidencia)
    AND (fn_FHL_FechaTexto(FechaInicio) IS NULL OR o.Oen_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaFin) IS NULL OR o.Oen_FechaRegistro < fn_FHL_FechaTexto(FechaFin) + INTERVAL 1 DAY)
  GROUP BY o.ID_Incidencia, o.Oen_PalletId, d.Oed_Tarima, d.Oed_TarimaFH ORDER BY o.ID_Incidencia, d.Oed_Tarima;
END //
DELIMITER ;

-- ConsultaTotalTarimas: every pallet with stock (Oed_Tarima, ID_Incidencia).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaTarimas;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaTarimas()
BEGIN
  SELECT DISTINCT d.Oed_Tarima, d.ID_Incidencia FROM FHL_OrdenEntradaDetalle d
  WHERE IFNULL(d.Oed_Tarima, '') <> '' AND d.Oed_CantidadRecibida - d.Oed_CantidadSalida > 0 ORDER BY d.ID_Incidencia, d.Oed_Tarima;
END //
DELIMITER ;

-- Delay reasons (combo).
DROP PROCEDURE IF EXISTS sp_FHL_CargaComboMotivoRetraso;
DELIMITER //
CREATE PROCEDURE sp_FHL_CargaComboMotivoRetraso()
BEGIN
  SELECT 1 AS ID_MotivoRetraso, 'Transportista' AS Descripcion UNION ALL SELECT 2, 'Documentación' UNION ALL
  SELECT 3, 'Aduana' UNION ALL SELECT 4, 'Cliente' UNION ALL SELECT 5, 'Almacén';
END //
DELIMITER ;

-- ConsultaOrdenesProduccion: the receipt header grid's arguments, over production orders.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionCabConsulta(IN ID_OrdenEntrada INT, IN Oen_Referencia VARCHAR(100), IN FechaInicio VARCHAR(40),
  IN FechaTermino VARCHAR(40), IN ID_Estatus VARCHAR(10), IN Busqueda VARCHAR(100), IN ID_PersonaUsuario INT, IN ID_Roll INT)
BEGIN
  SELECT o.* FROM FHL_OrdenProduccion o
  WHERE (IFNULL(Oen_Referencia, '') = '' OR o.Opr_Referencia LIKE CONCAT('%', Oen_Referencia, '%') OR o.ID_Incidencia = Oen_Referencia)
    AND (fn_FHL_FechaTexto(FechaInicio) IS NULL OR o.Opr_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR o.Opr_FechaRegistro < fn_FHL_FechaTexto(FechaTermino) + INTERVAL 1 DAY)
    AND (IFNULL(ID_Estatus, '') IN ('', '0', '-1', '-88888') OR o.ID_Estatus = ID_Estatus)
  ORDER BY o.ID_OrdenProduccion DESC;
END //
DELIMITER ;

-- Labels: a receipt's pallet (optionally one PO), carton, production pallet.
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_EtiquetaTarima;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_EtiquetaTarima(IN id_incidencia VARCHAR(30), IN Tarima VARCHAR(100), IN Oed_PO VARCHAR(100))
BEGIN
  SELECT o.ID_Incidencia, o.Oen_Referencia, d.Oed_Tarima, d.Oed_TarimaFH, d.Oed_PO, d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion,
         SUM(d.Oed_CantidadRecibida) AS Cantidad
  FROM FHL_OrdenEntrada o JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntrada = o.ID_OrdenEntrada
  LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  WHERE o.ID_Incidencia = id_incidencia AND (IFNULL(Tarima, '') = '' OR d.Oed_Tarima = Tarima) AND (IFNULL(Oed_PO, '') = '' OR d.Oed_PO = Oed_PO)
  GROUP BY o.ID_Incidencia, o.Oen_Referencia, d.Oed_Tarima, d.Oed_TarimaFH, d.Oed_PO, d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion
  ORDER BY d.Oed_Tarima;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Rpt_EtiquetaCarton;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_EtiquetaCarton(IN id_incidencia VARCHAR(30), IN Tarima VARCHAR(100), IN Carton VARCHAR(100))
BEGIN
  SELECT o.ID_Incidencia, o.Oen_Referencia, d.Oed_Tarima, d.Oed_Carton, d.ID_Producto, SUM(d.Oed_CantidadRecibida) AS Cantidad
  FROM FHL_OrdenEntrada o JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntrada = o.ID_OrdenEntrada
  WHERE o.ID_Incidencia = id_incidencia AND (IFNULL(Tarima, '') = '' OR d.Oed_Tarima = Tarima) AND (IFNULL(Carton, '') = '' OR d.Oed_Carton = Carton)
  GROUP BY o.ID_Incidencia, o.Oen_Referencia, d.Oed_Tarima, d.Oed_Carton, d.ID_Producto ORDER BY d.Oed_Tarima, d.Oed_Carton;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Rpt_EtiquetaTarimaProduccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_EtiquetaTarimaProduccion(IN id_incidencia VARCHAR(30), IN Tarima VARCHAR(100))
BEGIN
  SELECT t.ID_Incidencia, t.Opt_Clave, t.ID_Producto, t.Opt_Cantidad, o.Opr_Referencia
  FROM FHL_OrdenProduccionTarima t JOIN FHL_OrdenProduccion o ON o.ID_Incidencia = t.ID_Incidencia
  WHERE t.ID_Incidencia = id_incidencia AND (IFNULL(Tarima, '') = '' OR t.Opt_Clave = Tarima) ORDER BY t.ID_OrdenProduccionTarima;
END //
DELIMITER ;

-- Label-ticket grids ("Accessorize"): receipts registered between the dates / lines of the receipts whose reference matches.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenEntradaEtiquetasConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenEntradaEtiquetasConsulta(IN Tipo VARCHAR(10), IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40))
BEGIN
  SELECT o.ID_Incidencia, o.Oen_Referencia, o.Oen_FechaRegistro, COUNT(d.ID_OrdenEntradaDetalle) AS Partidas
  FROM FHL_OrdenEntrada o LEFT JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntrada = o.ID_OrdenEntrada
  WHERE (fn_FHL_FechaTexto(FechaInicio) IS NULL OR o.Oen_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR o.Oen_FechaRegistro < fn_FHL_FechaTexto(FechaTermino) + INTERVAL 1 DAY)
  GROUP BY o.ID_OrdenEntrada, o.ID_Incidencia, o.Oen_Referencia, o.Oen_FechaRegistro ORDER BY o.ID_OrdenEntrada DESC;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenEntradaDetalleEtiquetasConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenEntradaDetalleEtiquetasConsulta(IN Tipo VARCHAR(10), IN CadBusqueda VARCHAR(100))
BEGIN
  SELECT d.*, o.Oen_Referencia FROM FHL_OrdenEntradaDetalle d JOIN FHL_OrdenEntrada o ON o.ID_OrdenEntrada = d.ID_OrdenEntrada
  WHERE IFNULL(CadBusqueda, '') <> '' AND (o.Oen_Referencia LIKE CONCAT('%', CadBusqueda, '%') OR o.ID_Incidencia = CadBusqueda)
  ORDER BY d.ID_OrdenEntradaDetalle;
END //
DELIMITER ;
