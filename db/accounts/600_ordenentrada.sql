-- Receipts ("órdenes de entrada"): clsFHL_prc_OrdenEntrada. Tables FHL_OrdenEntrada, FHL_OrdenEntradaDetalle.
-- Header ID_Estatus 1 = captured, 2 = posted. A posted line is stock (see FHL_OrdenEntradaDetalle.sql).

-- Date text as the code sends it ('yyyyMMdd', 'yyyyMMdd HH:mm[:ss]', 'dd/MM/yyyy'); NULL, '' and the
-- unset .NET dates (0001-01-01, 1900-01-01) give NULL.
DROP FUNCTION IF EXISTS fn_FHL_FechaTexto;
DELIMITER //
CREATE FUNCTION fn_FHL_FechaTexto(v VARCHAR(40)) RETURNS DATETIME DETERMINISTIC
BEGIN
  DECLARE d DATETIME DEFAULT NULL;
  SET v = TRIM(v);
  IF v IS NULL OR v = '' THEN RETURN NULL; END IF;
  IF v LIKE '__/__/____%' THEN
    SET d = STR_TO_DATE(v, IF(LENGTH(v) > 10, '%d/%m/%Y %H:%i:%s', '%d/%m/%Y'));
    IF d IS NULL THEN SET d = STR_TO_DATE(LEFT(v, 10), '%d/%m/%Y'); END IF;
  ELSE
    SET d = STR_TO_DATE(v, IF(LENGTH(v) > 14, '%Y%m%d %H:%i:%s', IF(LENGTH(v) > 8, '%Y%m%d %H:%i', '%Y%m%d')));
    IF d IS NULL THEN SET d = STR_TO_DATE(LEFT(v, 8), '%Y%m%d'); END IF;
  END IF;
  IF d IS NULL OR YEAR(d) <= 1900 THEN RETURN NULL; END IF;
  RETURN d;
END //
DELIMITER ;

-- GuardaOrdenEntrada / GuardaOrdenEntradaCIL: new header when @id_incidencia is '' (ticket OE<id>) or unknown,
-- otherwise update; a posted receipt is refused. Reads: id_incidencia, id_OrdenEntrada, error, DescripcionError.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenentradaCabEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenentradaCabEdit(
  IN id_incidencia VARCHAR(30), IN id_procedimiento INT, IN id_personaEntidad INT, IN id_personaUsuario INT,
  IN id_Estatus INT, IN id_entidadnegocioCliente INT, IN id_entidadNegocioProveedor INT, IN id_Transportista INT,
  IN id_DivisaFlete INT, IN id_tipoEnvio INT, IN id_moneda INT, IN id_unidadMedidaPesoNeto INT, IN id_unidadMedidaPesoBruto INT,
  IN Oen_Referencia VARCHAR(100), IN Oen_Job VARCHAR(100), IN Oen_PackingList VARCHAR(100), IN Oen_PedimentoAmericano VARCHAR(100),
  IN Oen_Pedimento VARCHAR(100), IN Oen_Observaciones VARCHAR(1000), IN Oen_Documento VARCHAR(100), IN Oen_NumeroControl VARCHAR(100),
  IN Oen_FechaFactura VARCHAR(40), IN Oen_ValorFactura DECIMAL(18,4), IN Oen_FechaLlegadaMexico VARCHAR(40), IN Oen_Incoterm INT,
  IN Oen_SalesOrdeNumber VARCHAR(100), IN Oen_TipoCambio DECIMAL(18,4), IN Oen_CostoTotalFlete DECIMAL(18,4),
  IN Oen_PesoNetoTotal DECIMAL(18,4), IN Oen_PesoBrutoTotal DECIMAL(18,4), IN Oen_GuiaAmericana VARCHAR(100), IN Oen_Compex INT,
  IN Oen_NumeroRemolque VARCHAR(100), IN id_aduana INT, IN oen_factura VARCHAR(100), IN mostrarresultado INT,
  IN oen_FEchapedimento VARCHAR(40), IN Oen_FechaLlegadaAlmacen VARCHAR(40), IN Oen_FechaEmbarque VARCHAR(40), IN id_estado INT,
  IN Oen_ClavePedimento VARCHAR(50), IN Oen_Sello VARCHAR(100), IN oen_GuiaMaster VARCHAR(100), IN oen_GuiaHouse VARCHAR(100),
  IN id_MaterialPeligroso INT, IN oen_bultos INT, IN Oen_FechaSalidaMexico VARCHAR(40), IN id_EntidadRelacionada INT,
  IN Id_Inconformidad INT, IN ID_IncidenciaOrdenRecepcion VARCHAR(30), IN ID_ALMACEN INT, IN Oen_FolioTicket VARCHAR(100),
  IN Oen_BultosEtiquetas INT)
BEGIN
  DECLARE vId INT DEFAULT NULL;
  DECLARE vEst INT DEFAULT NULL;
  DECLARE vTicket VARCHAR(30) DEFAULT NULLIF(TRIM(id_incidencia), '');
  IF vTicket IS NOT NULL THEN
    SELECT o.ID_OrdenEntrada, o.ID_Estatus INTO vId, vEst FROM FHL_OrdenEntrada o WHERE o.ID_Incidencia = vTicket;
  END IF;
  IF vEst = 2 THEN
    SELECT 1 AS error, 'La orden de entrada ya fue afectada al inventario; no se puede modificar.' AS DescripcionError,
           vTicket AS id_incidencia, vId AS id_OrdenEntrada;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_OrdenEntrada (ID_Incidencia) VALUES (IFNULL(vTicket, CONCAT('TMP', UUID_SHORT())));
      SET vId = LAST_INSERT_ID();
      IF vTicket IS NULL THEN
        SET vTicket = CONCAT('OE', LPAD(vId, 8, '0'));
        UPDATE FHL_OrdenEntrada o SET o.ID_Incidencia = vTicket WHERE o.ID_OrdenEntrada = vId;
      END IF;
    END IF;
    UPDATE FHL_OrdenEntrada o SET
      o.ID_Procedimiento = NULLIF(id_procedimiento, -1), o.ID_PersonaEntidad = id_personaEntidad,
      o.ID_PersonaUsuario = id_personaUsuario, o.ID_Estatus = IF(IFNULL(id_Estatus, 0) IN (0, 2), 1, id_Estatus),
      o.ID_EntidadNegocioCliente = id_entidadnegocioCliente, o.ID_EntidadNegocioProveedor = NULLIF(id_entidadNegocioProveedor, -1),
      o.ID_EntidadRelacionada = id_EntidadRelacionada, o.ID_Transportista = NULLIF(id_Transportista, -1),
      o.ID_Moneda = NULLIF(id_moneda, -1), o.ID_Almacen = IFNULL(ID_ALMACEN, o.ID_Almacen), o.ID_Aduana = NULLIF(id_aduana, -1),
      o.ID_Estado = NULLIF(id_estado, -1), o.ID_Inconformidad = Id_Inconformidad, o.ID_MaterialPeligroso = NULLIF(id_MaterialPeligroso, -1),
      o.ID_IncidenciaOrdenRecepcion = ID_IncidenciaOrdenRecepcion,
      o.Oen_Referencia = Oen_Referencia, o.Oen_Job = Oen_Job, o.Oen_PackingList = Oen_PackingList,
      o.Oen_PedimentoAmericano = Oen_PedimentoAmericano, o.Oen_Pedimento = Oen_Pedimento, o.Oen_Observaciones = Oen_Observaciones,
      o.Oen_Documento = Oen_Documento, o.Oen_NumeroControl = Oen_NumeroControl, o.Oen_Factura = oen_factura,
      o.Oen_FechaFactura = fn_FHL_FechaTexto(Oen_FechaFactura), o.Oen_ValorFactura = Oen_ValorFactura,
      o.Oen_FechaLlegadaMexico = fn_FHL_FechaTexto(Oen_FechaLlegadaMexico), o.Oen_FechaLlegadaAlmacen = fn_FHL_FechaTexto(Oen_FechaLlegadaAlmacen),
      o.Oen_FechaEmbarque = fn_FHL_FechaTexto(Oen_FechaEmbarque), o.Oen_FechaSalidaMexico = fn_FHL_FechaTexto(Oen_FechaSalidaMexico),
      o.Oen_FechaPedimento = fn_FHL_FechaTexto(oen_FEchapedimento), o.Oen_Incoterm = Oen_Incoterm,
      o.Oen_SalesOrdeNumber = Oen_SalesOrdeNumber, o.Oen_TipoCambio = Oen_TipoCambio, o.Oen_CostoTotalFlete = Oen_CostoTotalFlete,
      o.Oen_PesoNetoTotal = Oen_PesoNetoTotal, o.Oen_PesoBrutoTotal = Oen_PesoBrutoTotal, o.Oen_GuiaAmericana = Oen_GuiaAmericana,
      o.Oen_GuiaMaster = oen_GuiaMaster, o.Oen_GuiaHouse = oen_GuiaHouse, o.Oen_Compex = Oen_Compex,
      o.Oen_NumeroRemolque = Oen_NumeroRemolque, o.Oen_Sello = Oen_Sello, o.Oen_Bultos = oen_bultos,
      o.Oen_BultosEtiquetas = Oen_BultosEtiquetas, o.Oen_FolioTicket = Oen_FolioTicket
    WHERE o.ID_OrdenEntrada = vId;
    SELECT 0 AS error, 'Orden de entrada guardada.' AS DescripcionError, vTicket AS id_incidencia, vId AS id_OrdenEntrada;
  END IF;
END //
DELIMITER ;

-- EditaOrdenEntradaCIL: header fields of the CIL screen on an existing, unposted receipt. The caller takes "no exception" as
-- success, so a refusal is raised as an error.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenentradaCabEditUpdate;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenentradaCabEditUpdate(
  IN id_incidencia VARCHAR(30), IN id_procedimiento INT, IN id_personaEntidad INT, IN id_personaUsuario INT,
  IN id_Estatus INT, IN id_entidadnegocioCliente INT, IN Oen_Referencia VARCHAR(100), IN Oen_FechaLlegadaAlmacen VARCHAR(40),
  IN id_almacen INT, IN ID_Inconformidad INT, IN ID_IncidenciaOrdenRecepcion VARCHAR(30))
BEGIN
  UPDATE FHL_OrdenEntrada o SET o.ID_Procedimiento = id_procedimiento, o.ID_PersonaEntidad = id_personaEntidad,
    o.ID_PersonaUsuario = id_personaUsuario, o.ID_EntidadNegocioCliente = id_entidadnegocioCliente,
    o.Oen_Referencia = Oen_Referencia, o.Oen_FechaLlegadaAlmacen = fn_FHL_FechaTexto(Oen_FechaLlegadaAlmacen),
    o.ID_Almacen = id_almacen, o.ID_Inconformidad = ID_Inconformidad,
    o.ID_IncidenciaOrdenRecepcion = IFNULL(ID_IncidenciaOrdenRecepcion, o.ID_IncidenciaOrdenRecepcion)
  WHERE o.ID_Incidencia = id_incidencia AND o.ID_Estatus <> 2;
  IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM FHL_OrdenEntrada o WHERE o.ID_Incidencia = id_incidencia AND o.ID_Estatus <> 2) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'La orden de entrada no existe o ya fue afectada.';
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- GuardaOrdenEntradaDetalle: new line when @id_ordenentradadetalle = 0, otherwise update. The receipt takes its first line's
-- warehouse when it has none (the posted-receipt notice goes by the receipt's warehouse).
-- Reads Tables[0]: error ("0" ok), id_ordenentradadetalle, TarimaFH, myErrorDesc.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenentradaDetEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenentradaDetEdit(
  IN id_ordenentradadetalle INT, IN id_ordenentradaPadre INT, IN id_ordenentrada INT, IN id_incidencia VARCHAR(30),
  IN id_estatus INT, IN ID_Almacen INT, IN ID_Localizacion VARCHAR(50), IN ID_Producto INT, IN ID_ProductoKit INT,
  IN ID_UnidadMedidaAsn INT, IN ID_Pais VARCHAR(10), IN ID_PersonaUsuario INT, IN Oed_CantidadAsn DECIMAL(18,4),
  IN Oed_CantidadRecibida DECIMAL(18,4), IN Oed_Lote VARCHAR(100), IN Oed_Serie VARCHAR(100), IN Oed_SerieKit VARCHAR(100),
  IN Oed_SerieFabrica VARCHAR(100), IN Oed_Tarima VARCHAR(100), IN Oed_Peso DECIMAL(18,4), IN Oed_PrecioUnitarioCompra DECIMAL(18,4),
  IN Oed_PrecioUnitarioVenta DECIMAL(18,4), IN Oed_NOM VARCHAR(100), IN Oed_SecuenciaFactura VARCHAR(20),
  IN Oed_FechaFabricacion VARCHAR(40), IN Oed_FechaCaducidad VARCHAR(40), IN Oed_FechaAntiguedad VARCHAR(40),
  IN Oed_Pedimento VARCHAR(100), IN Oed_PedimentoFecha VARCHAR(40), IN Oed_PedimentoAduana VARCHAR(100),
  IN Oed_PesoBruto DECIMAL(18,4), IN ID_UnidadMedidaPesoBruto INT, IN Oed_PesoNeto DECIMAL(18,4), IN ID_UnidadMedidaPesoNeto INT,
  IN id_Aduana INT, IN id_moneda INT, IN Oed_PO VARCHAR(100), IN Oed_SalesOrder VARCHAR(100), IN ID_ProductoPresentacion INT,
  IN Oed_CantidadUnidaVenta DECIMAL(18,4), IN ID_EntidadNegocioCliente INT, IN Oed_Carton VARCHAR(100), IN Oed_Proyecto VARCHAR(100),
  IN MostrarLog INT, IN ID_UnidadMedidaUnidadVenta INT, IN Oed_Tarimafh VARCHAR(100), IN ID_EntidadNegocioProveedor INT,
  IN id_inconformidad INT, IN ID_Ingeniero INT)
BEGIN
  DECLARE vOe INT DEFAULT NULL;
  DECLARE vEst INT DEFAULT NULL;
  DECLARE vId INT DEFAULT NULLIF(id_ordenentradadetalle, 0);
  DECLARE vPosted INT DEFAULT 0;
  SELECT o.ID_OrdenEntrada, o.ID_Estatus INTO vOe, vEst FROM FHL_OrdenEntrada o WHERE o.ID_Incidencia = id_incidencia;
  IF vId IS NOT NULL THEN
    SELECT COUNT(*) INTO vPosted FROM FHL_OrdenEntradaDetalle d WHERE d.ID_OrdenEntradaDetalle = vId AND d.Oed_FechaAfectacionInventario IS NOT NULL;
  END IF;
  IF vOe IS NULL THEN
    SELECT 1 AS error, 'No existe la orden de entrada.' AS myErrorDesc, 0 AS id_ordenentradadetalle, '' AS TarimaFH;
  ELSEIF vEst = 2 OR vPosted > 0 THEN
    SELECT 1 AS error, 'La orden de entrada ya fue afectada al inventario.' AS myErrorDesc, 0 AS id_ordenentradadetalle, '' AS TarimaFH;
  ELSEIF IFNULL(ID_Producto, 0) <= 0 THEN
    SELECT 1 AS error, 'Falta el producto.' AS myErrorDesc, 0 AS id_ordenentradadetalle, '' AS TarimaFH;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_OrdenEntradaDetalle (ID_OrdenEntrada, ID_Incidencia, ID_Producto) VALUES (vOe, id_incidencia, ID_Producto);
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE FHL_OrdenEntradaDetalle d SET d.ID_Estatus = IFNULL(NULLIF(id_estatus, 0), 1), d.ID_Almacen = ID_Almacen,
      d.ID_Localidad = ID_Localizacion, d.ID_Producto = ID_Producto, d.ID_ProductoKit = ID_ProductoKit,
      d.ID_UnidadMedida = ID_UnidadMedidaAsn, d.ID_Pais = ID_Pais, d.ID_PersonaUsuario = ID_PersonaUsuario,
      d.ID_EntidadNegocioCliente = ID_EntidadNegocioCliente, d.ID_EntidadNegocioProveedor = ID_EntidadNegocioProveedor,
      d.ID_Inconformidad = id_inconformidad, d.ID_Aduana = id_Aduana,
      d.Oed_CantidadAsn = IFNULL(Oed_CantidadAsn, 0), d.Oed_CantidadRecibida = IFNULL(Oed_CantidadRecibida, 0),
      d.Oed_Lote = Oed_Lote, d.Oed_Serie = Oed_Serie, d.Oed_Tarima = Oed_Tarima,
      d.Oed_TarimaFH = IFNULL(NULLIF(Oed_Tarimafh, ''), CONCAT('TFH', LPAD(vId, 8, '0'))),
      d.Oed_Carton = Oed_Carton, d.Oed_PO = Oed_PO, d.Oed_SalesOrder = Oed_SalesOrder, d.Oed_Pedimento = Oed_Pedimento,
      d.Oed_Proyecto = Oed_Proyecto, d.Oed_PrecioUnitarioCompra = Oed_PrecioUnitarioCompra,
      d.Oed_PrecioUnitarioVenta = Oed_PrecioUnitarioVenta, d.Oed_FechaCaducidad = fn_FHL_FechaTexto(Oed_FechaCaducidad)
    WHERE d.ID_OrdenEntradaDetalle = vId;
    UPDATE FHL_OrdenEntrada o SET o.ID_Almacen = IFNULL(o.ID_Almacen, ID_Almacen) WHERE o.ID_OrdenEntrada = vOe;
    SELECT 0 AS error, '' AS myErrorDesc, d.ID_OrdenEntradaDetalle AS id_ordenentradadetalle, d.Oed_TarimaFH AS TarimaFH
    FROM FHL_OrdenEntradaDetalle d WHERE d.ID_OrdenEntradaDetalle = vId;
  END IF;
END //
DELIMITER ;

-- ElminaPartida: deletes an unposted line. Reads Tables[0]: Error (>0 failure), Descripcion.
DROP PROCEDURE IF EXISTS sp_FHL_BorraOrdenEntradaDet;
DELIMITER //
CREATE PROCEDURE sp_FHL_BorraOrdenEntradaDet(IN id_incidencia VARCHAR(30), IN id_producto INT, IN id_ordenentradadetalle INT)
BEGIN
  DELETE d FROM FHL_OrdenEntradaDetalle d
  WHERE d.ID_Incidencia = id_incidencia AND d.ID_OrdenEntradaDetalle = id_ordenentradadetalle
    AND (IFNULL(id_producto, 0) <= 0 OR d.ID_Producto = id_producto) AND d.Oed_FechaAfectacionInventario IS NULL;
  IF ROW_COUNT() > 0 THEN
    SELECT 0 AS Error, 'Partida eliminada.' AS Descripcion;
  ELSE
    SELECT 1 AS Error, 'La partida no existe o ya fue afectada al inventario.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- Afecta_Entrada: posts every unposted line of the receipt to inventory. Reads the last table: error, DescripcionError.
DROP PROCEDURE IF EXISTS sp_FHL_AfectaEntrada;
DELIMITER //
CREATE PROCEDURE sp_FHL_AfectaEntrada(IN ID_Incidencia VARCHAR(30), IN ID_Persona INT)
BEGIN
  DECLARE vId INT DEFAULT NULL;
  DECLARE vEst INT DEFAULT NULL;
  DECLARE vLineas INT DEFAULT 0;
  SELECT o.ID_OrdenEntrada, o.ID_Estatus INTO vId, vEst FROM FHL_OrdenEntrada o WHERE o.ID_Incidencia = ID_Incidencia;
  SELECT COUNT(*) INTO vLineas FROM FHL_OrdenEntradaDetalle d WHERE d.ID_OrdenEntrada = vId AND d.Oed_FechaAfectacionInventario IS NULL;
  IF vId IS NULL THEN
    SELECT 1 AS error, 'No existe la orden de entrada.' AS DescripcionError;
  ELSEIF vEst = 2 THEN
    SELECT 2 AS error, 'La orden de entrada ya fue afectada al inventario.' AS DescripcionError;
  ELSEIF vLineas = 0 THEN
    SELECT 3 AS error, 'La orden de entrada no tiene partidas por afectar.' AS DescripcionError;
  ELSE
    UPDATE FHL_OrdenEntradaDetalle d SET d.Oed_FechaAfectacionInventario = NOW(), d.ID_Estatus = 2
    WHERE d.ID_OrdenEntrada = vId AND d.Oed_FechaAfectacionInventario IS NULL;
    UPDATE FHL_OrdenEntrada o SET o.ID_Estatus = 2, o.Oen_FechaAfectacion = NOW() WHERE o.ID_OrdenEntrada = vId;
    SELECT 0 AS error, CONCAT('Orden de entrada ', ID_Incidencia, ' afectada al inventario (', vLineas, ' partidas).') AS DescripcionError;
  END IF;
END //
DELIMITER ;

-- AfectaPartida: posts one line. Error: one table (ErrorAfectaPartida > 0, Descripcion).
-- Success: that table with ErrorAfectaPartida 0, then a table with TicketAfectado (1 = every line of the ticket is now posted).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenEntradaDetAfectaPartida;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenEntradaDetAfectaPartida(IN ID_OrdenEntradaDetalle INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vOe INT DEFAULT NULL;
  DECLARE vPosted DATETIME DEFAULT NULL;
  DECLARE vPend INT DEFAULT 0;
  SELECT d.ID_OrdenEntrada, d.Oed_FechaAfectacionInventario INTO vOe, vPosted
  FROM FHL_OrdenEntradaDetalle d WHERE d.ID_OrdenEntradaDetalle = ID_OrdenEntradaDetalle;
  IF vOe IS NULL THEN
    SELECT 1 AS ErrorAfectaPartida, 'No existe la partida.' AS Descripcion;
  ELSEIF vPosted IS NOT NULL THEN
    SELECT 2 AS ErrorAfectaPartida, 'La partida ya fue afectada al inventario.' AS Descripcion;
  ELSE
    UPDATE FHL_OrdenEntradaDetalle d SET d.Oed_FechaAfectacionInventario = NOW(), d.ID_Estatus = 2
    WHERE d.ID_OrdenEntradaDetalle = ID_OrdenEntradaDetalle;
    SELECT COUNT(*) INTO vPend FROM FHL_OrdenEntradaDetalle d WHERE d.ID_OrdenEntrada = vOe AND d.Oed_FechaAfectacionInventario IS NULL;
    IF vPend = 0 THEN
      UPDATE FHL_OrdenEntrada o SET o.ID_Estatus = 2, o.Oen_FechaAfectacion = NOW() WHERE o.ID_OrdenEntrada = vOe;
    END IF;
    SELECT 0 AS ErrorAfectaPartida, 'Partida afectada.' AS Descripcion;
    SELECT IF(vPend = 0, 1, 0) AS TicketAfectado;
  END IF;
END //
DELIMITER ;

-- ConsultaOrdenesEntrada(): ID_OrdenEntrada, Oen_Referencia, FechaInicio, FechaTermino, ID_Estatus, '', ID_PersonaUsuario, ID_Roll [, tipo].
-- 0 / '' / -88888 = all; the dates filter the registration date (text as typed: dd/MM/yyyy or yyyyMMdd).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenEntradaCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenEntradaCabConsulta(IN ID_OrdenEntrada INT, IN Oen_Referencia VARCHAR(100), IN FechaInicio VARCHAR(40),
  IN FechaTermino VARCHAR(40), IN ID_Estatus VARCHAR(10), IN Busqueda VARCHAR(100), IN ID_PersonaUsuario INT, IN ID_Roll INT, IN Tipo INT)
BEGIN
  DECLARE vIni DATETIME DEFAULT fn_FHL_FechaTexto(FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_FHL_FechaTexto(FechaTermino);
  SELECT o.ID_OrdenEntrada, o.ID_Incidencia, o.Oen_Referencia, o.ID_Estatus, o.ID_Procedimiento, o.ID_PersonaEntidad,
         o.ID_EntidadNegocioCliente, o.ID_EntidadNegocioProveedor, o.ID_Almacen, o.Oen_Factura, o.Oen_Documento,
         o.Oen_FechaLlegadaAlmacen, o.Oen_FechaAfectacion, o.Oen_FechaRegistro,
         (SELECT COUNT(*) FROM FHL_OrdenEntradaDetalle d WHERE d.ID_OrdenEntrada = o.ID_OrdenEntrada) AS Partidas,
         (SELECT IFNULL(SUM(d.Oed_CantidadRecibida), 0) FROM FHL_OrdenEntradaDetalle d WHERE d.ID_OrdenEntrada = o.ID_OrdenEntrada) AS CantidadRecibida
  FROM FHL_OrdenEntrada o
  WHERE (IFNULL(ID_OrdenEntrada, 0) IN (0, -88888) OR o.ID_OrdenEntrada = ID_OrdenEntrada)
    AND (IFNULL(TRIM(Oen_Referencia), '') = '' OR o.Oen_Referencia LIKE CONCAT('%', TRIM(Oen_Referencia), '%') OR o.ID_Incidencia = TRIM(Oen_Referencia))
    AND (vIni IS NULL OR o.Oen_FechaRegistro >= vIni)
    AND (vFin IS NULL OR o.Oen_FechaRegistro < vFin + INTERVAL 1 DAY)
    AND (IFNULL(TRIM(ID_Estatus), '') IN ('', '0', '-1', '-88888') OR o.ID_Estatus = ID_Estatus)
  ORDER BY o.ID_OrdenEntrada DESC;
END //
DELIMITER ;

-- ConsultaOrdenEntradaDetalle: 'ID_Incidencia', 'ClaveProducto', ''|'Detalle', lang, 'Oed_Tarima', ID_OrdenEntradaDetalle, MostrarSoloCantidadRecibida;
-- the mail sends only the first three. ClaveProducto '0'/'' = all products. ConsultaAgrupamiento sends five, the fifth
-- being the lot (Oed_Lote), not the pallet: a call that stops there (ID_OrdenEntradaDetalle not sent) filters by lot.
DROP PROCEDURE IF EXISTS Sp_FHL_OrdenEntradaDetConsulta;
DELIMITER //
CREATE PROCEDURE Sp_FHL_OrdenEntradaDetConsulta(IN ID_Incidencia VARCHAR(30), IN ClaveProducto VARCHAR(100), IN Tipo VARCHAR(20),
  IN Idioma VARCHAR(10), IN Oed_Tarima VARCHAR(100), IN ID_OrdenEntradaDetalle INT, IN MostrarSoloCantidadRecibida VARCHAR(10))
BEGIN
  SELECT d.ID_OrdenEntradaDetalle, d.ID_OrdenEntrada, d.ID_Incidencia, d.ID_Producto, d.ID_Almacen, d.ID_Localidad,
         d.Oed_CantidadAsn, d.Oed_CantidadRecibida, d.Oed_CantidadApartada, d.Oed_CantidadSalida,
         d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida AS Oed_CantidadDisponible,
         d.Oed_Lote, d.Oed_Serie, d.Oed_Tarima, d.Oed_TarimaFH, d.Oed_Carton, d.Oed_PO, d.Oed_SalesOrder, d.Oed_Pedimento,
         d.Oed_PrecioUnitarioCompra, d.Oed_FechaCaducidad, d.Oed_FechaAfectacionInventario, o.Oen_Referencia,
         p.Prd_ClaveProducto, p.Prd_Descripcion
  FROM FHL_OrdenEntradaDetalle d JOIN FHL_OrdenEntrada o ON o.ID_OrdenEntrada = d.ID_OrdenEntrada
  LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  WHERE d.ID_Incidencia = ID_Incidencia
    AND (IFNULL(TRIM(ClaveProducto), '') IN ('', '0') OR p.Prd_ClaveProducto = TRIM(ClaveProducto) OR CAST(d.ID_Producto AS CHAR) = TRIM(ClaveProducto))
    AND (IFNULL(TRIM(Oed_Tarima), '') = '' OR IF(ID_OrdenEntradaDetalle IS NULL, d.Oed_Lote, d.Oed_Tarima) = TRIM(Oed_Tarima))
    AND (IFNULL(ID_OrdenEntradaDetalle, 0) = 0 OR d.ID_OrdenEntradaDetalle = ID_OrdenEntradaDetalle)
    AND (IFNULL(MostrarSoloCantidadRecibida, 'False') IN ('False', '0') OR d.Oed_CantidadRecibida > 0)
  ORDER BY d.ID_OrdenEntradaDetalle;
END //
DELIMITER ;
