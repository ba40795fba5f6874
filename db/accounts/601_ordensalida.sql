-- Outbound orders ("órdenes de salida"): clsFHL_Prc_OrdenSalida. Tables FHL_OrdenSalida, FHL_OrdenSalidaDetalle,
-- FHL_OrdenSalidaDetalleApartado; stock is the posted receipt lines (FHL_OrdenEntradaDetalle).
-- Header ID_Estatus 1 = captured, 2 = posted, 3 = cancelled; Osa_Bloqueada 1 = locked.

-- GuardaOrdenSalida: every parameter the page may send (values as text). New order when @ID_Incidencia is ''
-- (ticket <ID_PersonaEntidad>-<id>); a posted, cancelled or locked order is refused. Reads the last table: Error, ErrorDes,
-- id_incidencia, Osa_FechaCompromisoInicio, Osa_FechaCompromisoTermino, MontoFacturarDist, AplicaValidacionFacturacionDist.
DROP PROCEDURE IF EXISTS sp_fhl_OrdenSalidaCab;
DELIMITER //
CREATE PROCEDURE sp_fhl_OrdenSalidaCab(
  IN ID_Incidencia VARCHAR(1000),
  IN ID_IncidenciaPadre VARCHAR(1000),
  IN ID_PersonaEntidad VARCHAR(1000),
  IN ID_PersonaUsuario VARCHAR(1000),
  IN ID_PersonaContactoCallCenter VARCHAR(1000),
  IN ID_EntidadNegocioClienteOrigen VARCHAR(1000),
  IN ID_EntidadNegocioClienteDestino VARCHAR(1000),
  IN ID_EntidadNegocioDireccionOrigen VARCHAR(1000),
  IN ID_EntidadNegocioDireccionDestino VARCHAR(1000),
  IN ID_EntidadNegocioDireccionConfirmado VARCHAR(1000),
  IN ID_Vehiculo VARCHAR(1000),
  IN ID_ZonaEntrega VARCHAR(1000),
  IN ID_ProcedimientoAlmacen VARCHAR(1000),
  IN ID_ProcedimientoDistribucion VARCHAR(1000),
  IN ID_UnidadMedida VARCHAR(1000),
  IN ID_Carrier VARCHAR(1000),
  IN ID_Estatus VARCHAR(1000),
  IN ID_Almacen VARCHAR(1000),
  IN ID_AlmacenLDD VARCHAR(1000),
  IN ID_TipoServicioDistribucion VARCHAR(1000),
  IN ID_TipoEnvio VARCHAR(1000),
  IN ID_Ingeniero VARCHAR(1000),
  IN ID_EntidadNegocioClientePartner VARCHAR(1000),
  IN ID_FormaPago VARCHAR(1000),
  IN ID_Prioridad VARCHAR(1000),
  IN Osa_Orden VARCHAR(1000),
  IN Osa_FechaEmbarque VARCHAR(1000),
  IN Osa_FechaCompromisoInicio VARCHAR(1000),
  IN Osa_FechaCompromisoTermino VARCHAR(1000),
  IN Osa_FechaRecoleccion VARCHAR(1000),
  IN Osa_Guia VARCHAR(1000),
  IN Osa_Cantidad VARCHAR(1000),
  IN Osa_Peso VARCHAR(1000),
  IN Osa_RestriccionTracCam VARCHAR(1000),
  IN Osa_MaterialPeligroso VARCHAR(1000),
  IN Osa_Observaciones VARCHAR(1000),
  IN Osa_MayoristaMinorista VARCHAR(1000),
  IN Osa_ImportaExporta VARCHAR(1000),
  IN Osa_MontoImportaExporta VARCHAR(1000),
  IN Osa_Referencia VARCHAR(1000),
  IN Osa_FacturarBultos VARCHAR(1000),
  IN Osa_FacturarFH VARCHAR(1000),
  IN Osa_LDD_Kilometraje VARCHAR(1000),
  IN Osa_LDD_Autorizacion VARCHAR(1000),
  IN Osa_LDD_FechaAutoriza VARCHAR(1000),
  IN Osa_TarimaDoc VARCHAR(1000),
  IN ID_TipoServicioDistribucionFtl VARCHAR(1000),
  IN Osa_TipoMaterialPeligroso VARCHAR(1000),
  IN Osa_EquipoSeguridad VARCHAR(1000),
  IN Osa_EntregaADetalle VARCHAR(1000),
  IN Osa_EntregaCajaCerrada VARCHAR(1000),
  IN Osa_Entregar_FACTURAS VARCHAR(1000),
  IN Osa_Entregar_OrdenesDeCompra VARCHAR(1000),
  IN Osa_Entregar_Remision VARCHAR(1000),
  IN Osa_Entregar_HojDeSeguridad VARCHAR(1000),
  IN Osa_Entregar_Pedimentos VARCHAR(1000),
  IN Osa_Entregar_PackingList VARCHAR(1000),
  IN Osa_Entregar_Otros VARCHAR(1000),
  IN Osa_Recolectar_IMR VARCHAR(1000),
  IN Osa_Recolectar_Folios VARCHAR(1000),
  IN Osa_Recolectar_GR VARCHAR(1000),
  IN Osa_Recolectar_FacturaConFirma VARCHAR(1000),
  IN Osa_Recolectar_FacturaConSello VARCHAR(1000),
  IN Osa_Recolectar_TalonDeEmbarque VARCHAR(1000),
  IN Osa_Recolectar_GuiaDeEmbarque VARCHAR(1000),
  IN Osa_Recolectar_NotaDentrega VARCHAR(1000),
  IN Osa_Recolectar_Pedimentos VARCHAR(1000),
  IN Osa_InstruccionesEspecialesEntrega VARCHAR(1000),
  IN Osa_Control VARCHAR(1000),
  IN Osa_SalesOrder VARCHAR(1000),
  IN Osa_Pedido VARCHAR(1000),
  IN Osa_Pedimento VARCHAR(1000),
  IN Osa_Volumen VARCHAR(1000),
  IN osa_Piezas VARCHAR(1000),
  IN Osa_Bultos VARCHAR(1000),
  IN Osa_Tarimas VARCHAR(1000),
  IN Osa_Longitud VARCHAR(1000),
  IN Osa_Ancho VARCHAR(1000),
  IN Osa_Alto VARCHAR(1000),
  IN Osa_Entregar_CertificadoAnalisis VARCHAR(1000),
  IN FechaCreacion3B11 VARCHAR(1000),
  IN Premium VARCHAR(1000),
  IN ImpSal_Contacto VARCHAR(1000),
  IN ID_VehiculoFamilia VARCHAR(1000),
  IN ID_ValorGrupo VARCHAR(1000),
  IN ID_EntidadNegocioResponsable VARCHAR(1000),
  IN ID_EstadoOrigen VARCHAR(1000),
  IN ID_EstadoDestino VARCHAR(1000),
  IN ID_TipoServicioFacturacion VARCHAR(1000),
  IN ID_Zona VARCHAR(1000),
  IN ID_Cedis VARCHAR(1000),
  IN osa_Flejado VARCHAR(1000),
  IN ID_EntidadNegocioFacturar VARCHAR(1000),
  IN ID_EntidadNegocioRelacionada VARCHAR(1000),
  IN Osa_Area VARCHAR(1000),
  IN Osa_AreaContacto VARCHAR(1000),
  IN Osa_Responsable VARCHAR(1000),
  IN Osa_Asignado VARCHAR(1000),
  IN ID_IncidenciaOrdenEmbarque VARCHAR(1000)
)
BEGIN
  DECLARE vId INT DEFAULT NULL;
  DECLARE vEst INT DEFAULT NULL;
  DECLARE vBlo INT DEFAULT 0;
  DECLARE vTicket VARCHAR(30) DEFAULT NULLIF(TRIM(ID_Incidencia), '');
  IF vTicket IS NOT NULL THEN
    SELECT o.ID_OrdenSalida, o.ID_Estatus, o.Osa_Bloqueada INTO vId, vEst, vBlo FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = vTicket;
  END IF;
  IF vEst IN (2, 3) OR vBlo = 1 THEN
    SELECT 1 AS Error, IF(vBlo = 1, 'La orden de salida está bloqueada.', 'La orden de salida ya fue afectada o cancelada; no se puede modificar.') AS ErrorDes,
           vTicket AS id_incidencia, NULL AS Osa_FechaCompromisoInicio, NULL AS Osa_FechaCompromisoTermino,
           0 AS MontoFacturarDist, '' AS AplicaValidacionFacturacionDist;
  ELSEIF IFNULL(NULLIF(ID_EntidadNegocioClienteDestino, ''), '0') IN ('0', '-1') THEN
    SELECT 2 AS Error, 'Falta el cliente destino.' AS ErrorDes, vTicket AS id_incidencia, NULL AS Osa_FechaCompromisoInicio,
           NULL AS Osa_FechaCompromisoTermino, 0 AS MontoFacturarDist, '' AS AplicaValidacionFacturacionDist;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_OrdenSalida (ID_Incidencia) VALUES (IFNULL(vTicket, CONCAT('TMP', UUID_SHORT())));
      SET vId = LAST_INSERT_ID();
      IF vTicket IS NULL THEN
        SET vTicket = fn_FHL_TicketSalida(ID_PersonaEntidad, vId);
        UPDATE FHL_OrdenSalida o SET o.ID_Incidencia = vTicket WHERE o.ID_OrdenSalida = vId;
      END IF;
    END IF;
    UPDATE FHL_OrdenSalida o SET
      o.ID_PersonaEntidad = ID_PersonaEntidad, o.ID_PersonaUsuario = ID_PersonaUsuario,
      o.ID_EntidadNegocioClienteOrigen = ID_EntidadNegocioClienteOrigen, o.ID_EntidadNegocioClienteDestino = ID_EntidadNegocioClienteDestino,
      o.ID_EntidadNegocioDireccionOrigen = ID_EntidadNegocioDireccionOrigen, o.ID_EntidadNegocioDireccionDestino = ID_EntidadNegocioDireccionDestino,
      o.ID_Vehiculo = ID_Vehiculo, o.ID_ZonaEntrega = ID_ZonaEntrega, o.ID_ProcedimientoAlmacen = ID_ProcedimientoAlmacen,
      o.ID_ProcedimientoDistribucion = ID_ProcedimientoDistribucion, o.ID_Carrier = ID_Carrier,
      o.ID_Estatus = IF(IFNULL(NULLIF(ID_Estatus, ''), '0') IN ('0', '2', '3'), 1, ID_Estatus),
      o.ID_Almacen = ID_Almacen, o.ID_Prioridad = ID_Prioridad, o.ID_IncidenciaOrdenEmbarque = ID_IncidenciaOrdenEmbarque,
      o.Osa_Orden = Osa_Orden, o.Osa_FechaEmbarque = fn_FHL_FechaTexto(Osa_FechaEmbarque),
      o.Osa_FechaCompromisoInicio = fn_FHL_FechaTexto(Osa_FechaCompromisoInicio),
      o.Osa_FechaCompromisoTermino = fn_FHL_FechaTexto(Osa_FechaCompromisoTermino),
      o.Osa_FechaRecoleccion = fn_FHL_FechaTexto(Osa_FechaRecoleccion), o.Osa_Guia = Osa_Guia,
      o.Osa_Cantidad = Osa_Cantidad, o.Osa_Peso = Osa_Peso, o.Osa_Observaciones = Osa_Observaciones,
      o.Osa_Referencia = Osa_Referencia, o.Osa_TarimaDoc = Osa_TarimaDoc, o.Osa_Area = Osa_Area, o.Osa_AreaContacto = Osa_AreaContacto
    WHERE o.ID_OrdenSalida = vId;
    SELECT 0 AS Error, 'Orden de salida guardada.' AS ErrorDes, o.ID_Incidencia AS id_incidencia, o.ID_OrdenSalida,
           o.Osa_FechaCompromisoInicio, o.Osa_FechaCompromisoTermino, 0 AS MontoFacturarDist, '' AS AplicaValidacionFacturacionDist
    FROM FHL_OrdenSalida o WHERE o.ID_OrdenSalida = vId;
  END IF;
END //
DELIMITER ;

-- Reserves vCant of product vProd for outbound line vOsd: from receipt line vOed when given, otherwise from the
-- posted receipt lines of the product (oldest first, pallet vTarima when given). Refuses more than the stock.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaApartaInterno;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaApartaInterno(IN vOsd INT, IN vTicket VARCHAR(30), IN vProd INT, IN vOed INT,
  IN vCant DECIMAL(18,4), IN vTarima VARCHAR(100), IN vUser INT, OUT vErr INT, OUT vDesc VARCHAR(250))
BEGIN
  DECLARE vDisp DECIMAL(18,4) DEFAULT 0;
  DECLARE vToma DECIMAL(18,4);
  DECLARE vLinea INT;
  DECLARE vLibre DECIMAL(18,4);
  DECLARE fin INT DEFAULT 0;
  DECLARE cur CURSOR FOR
    SELECT d.ID_OrdenEntradaDetalle, d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida
    FROM FHL_OrdenEntradaDetalle d
    WHERE d.Oed_FechaAfectacionInventario IS NOT NULL AND d.ID_Producto = vProd
      AND (IFNULL(vOed, 0) = 0 OR d.ID_OrdenEntradaDetalle = vOed)
      AND (IFNULL(vTarima, '') = '' OR d.Oed_Tarima = vTarima)
      AND d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida > 0
    ORDER BY d.Oed_FechaAfectacionInventario, d.ID_OrdenEntradaDetalle;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET fin = 1;
  SET vErr = 0, vDesc = 'Apartado realizado.';
  SELECT IFNULL(SUM(d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida), 0) INTO vDisp
  FROM FHL_OrdenEntradaDetalle d
  WHERE d.Oed_FechaAfectacionInventario IS NOT NULL AND d.ID_Producto = vProd
    AND (IFNULL(vOed, 0) = 0 OR d.ID_OrdenEntradaDetalle = vOed) AND (IFNULL(vTarima, '') = '' OR d.Oed_Tarima = vTarima);
  IF IFNULL(vCant, 0) <= 0 THEN
    SET vErr = 5, vDesc = 'La cantidad a apartar debe ser mayor a cero.';
  ELSEIF vCant > vDisp THEN
    SET vErr = 6, vDesc = CONCAT('La cantidad a apartar (', vCant + 0, ') es mayor a la existencia disponible (', vDisp + 0, ').');
  ELSE
    OPEN cur;
    lee: LOOP
      FETCH cur INTO vLinea, vLibre;
      IF fin = 1 OR vCant <= 0 THEN LEAVE lee; END IF;
      SET vToma = LEAST(vLibre, vCant);
      UPDATE FHL_OrdenEntradaDetalle d SET d.Oed_CantidadApartada = d.Oed_CantidadApartada + vToma WHERE d.ID_OrdenEntradaDetalle = vLinea;
      INSERT INTO FHL_OrdenSalidaDetalleApartado (ID_OrdenSalidaDetalle, ID_Incidencia, ID_OrdenEntradaDetalle, ID_PersonaUsuario, Oda_Cantidad, Osl_Tarima)
      VALUES (vOsd, vTicket, vLinea, vUser, vToma, NULLIF(vTarima, ''));
      SET vCant = vCant - vToma;
    END LOOP;
    CLOSE cur;
  END IF;
END //
DELIMITER ;

-- Releases what outbound line vOsd has reserved (only from receipt line vOed when given).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDesapartaInterno;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDesapartaInterno(IN vOsd INT, IN vOed INT)
BEGIN
  UPDATE FHL_OrdenEntradaDetalle d
    JOIN (SELECT a.ID_OrdenEntradaDetalle, SUM(a.Oda_Cantidad) q FROM FHL_OrdenSalidaDetalleApartado a
          WHERE a.ID_OrdenSalidaDetalle = vOsd AND (IFNULL(vOed, 0) = 0 OR a.ID_OrdenEntradaDetalle = vOed)
          GROUP BY a.ID_OrdenEntradaDetalle) x ON x.ID_OrdenEntradaDetalle = d.ID_OrdenEntradaDetalle
  SET d.Oed_CantidadApartada = d.Oed_CantidadApartada - x.q;
  DELETE a FROM FHL_OrdenSalidaDetalleApartado a WHERE a.ID_OrdenSalidaDetalle = vOsd AND (IFNULL(vOed, 0) = 0 OR a.ID_OrdenEntradaDetalle = vOed);
END //
DELIMITER ;

-- GuardaOrdenSalidaDetalle (positional): saves the line (new when ID_OrdenSalidaDetalle = 0) and, when a receipt line and
-- Oda_Cantidad are given, reserves that much from it. Reads Tables[0].error.
DROP PROCEDURE IF EXISTS sp_FHL_ordensalidaDet;
DELIMITER //
CREATE PROCEDURE sp_FHL_ordensalidaDet(IN ID_OrdenSalidaDetalle INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT,
  IN ID_Producto INT, IN Osd_Cantidad DECIMAL(18,4), IN ID_OrdenEntradaDetalle INT, IN Oda_Cantidad DECIMAL(18,4))
BEGIN
  DECLARE vOs INT DEFAULT NULL;
  DECLARE vEst INT;
  DECLARE vBlo INT;
  DECLARE vOsd INT DEFAULT NULLIF(ID_OrdenSalidaDetalle, 0);
  DECLARE vErr INT DEFAULT 0;
  DECLARE vDesc VARCHAR(250) DEFAULT 'Partida guardada.';
  SELECT o.ID_OrdenSalida, o.ID_Estatus, o.Osa_Bloqueada INTO vOs, vEst, vBlo FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
  IF vOs IS NULL THEN
    SET vErr = 1, vDesc = 'No existe la orden de salida.';
  ELSEIF vEst IN (2, 3) OR vBlo = 1 THEN
    SET vErr = 2, vDesc = 'La orden de salida está afectada, cancelada o bloqueada.';
  ELSEIF IFNULL(ID_Producto, 0) <= 0 OR IFNULL(Osd_Cantidad, 0) <= 0 THEN
    SET vErr = 3, vDesc = 'Faltan el producto o la cantidad.';
  ELSE
    START TRANSACTION;
    IF vOsd IS NULL THEN
      INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad)
      VALUES (vOs, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad);
      SET vOsd = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_OrdenSalidaDetalle s SET s.ID_Producto = ID_Producto, s.Osd_Cantidad = Osd_Cantidad, s.ID_PersonaUsuario = ID_PersonaUsuario
      WHERE s.ID_OrdenSalidaDetalle = vOsd AND s.ID_OrdenSalida = vOs;
    END IF;
    IF IFNULL(ID_OrdenEntradaDetalle, 0) > 0 AND IFNULL(Oda_Cantidad, 0) > 0 THEN
      CALL sp_FHL_OrdenSalidaApartaInterno(vOsd, ID_Incidencia, ID_Producto, ID_OrdenEntradaDetalle, Oda_Cantidad, NULL, ID_PersonaUsuario, vErr, vDesc);
    END IF;
    IF vErr = 0 THEN COMMIT; ELSE ROLLBACK; SET vOsd = 0; END IF;
  END IF;
  SELECT vErr AS error, vDesc AS Descripcion, IFNULL(vOsd, 0) AS ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- GuardaOrdenSalidaDetalleAparta: reserves Oda_Cantidad for the outbound line (from the receipt line when given, else
-- the oldest stock of the product, pallet Osl_Tarima when given); lsProceso 'D' / 'Desapartar' releases it instead.
-- Reads the last table's error.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDetApartado2;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDetApartado2(IN ID_OrdenSalidaDetalle INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT,
  IN ID_Producto INT, IN ID_OrdenEntradaDetalle INT, IN Oda_Cantidad DECIMAL(18,4), IN Osl_Tarima VARCHAR(100), IN lsProceso VARCHAR(30))
BEGIN
  DECLARE vOs INT DEFAULT NULL;
  DECLARE vEst INT;
  DECLARE vBlo INT;
  DECLARE vProd INT DEFAULT NULL;
  DECLARE vPedido DECIMAL(18,4) DEFAULT 0;
  DECLARE vYa DECIMAL(18,4) DEFAULT 0;
  DECLARE vErr INT DEFAULT 0;
  DECLARE vDesc VARCHAR(250) DEFAULT '';
  SELECT o.ID_OrdenSalida, o.ID_Estatus, o.Osa_Bloqueada INTO vOs, vEst, vBlo FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
  SELECT s.ID_Producto, s.Osd_Cantidad INTO vProd, vPedido FROM FHL_OrdenSalidaDetalle s
  WHERE s.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalle AND s.ID_OrdenSalida = vOs;
  SELECT IFNULL(SUM(a.Oda_Cantidad), 0) INTO vYa FROM FHL_OrdenSalidaDetalleApartado a WHERE a.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalle;
  IF vOs IS NULL OR vProd IS NULL THEN
    SET vErr = 1, vDesc = 'No existe la orden de salida o la partida.';
  ELSEIF vEst IN (2, 3) OR vBlo = 1 THEN
    SET vErr = 2, vDesc = 'La orden de salida está afectada, cancelada o bloqueada.';
  ELSEIF UPPER(IFNULL(lsProceso, '')) IN ('D', 'DESAPARTAR', 'DESAPARTA') THEN
    CALL sp_FHL_OrdenSalidaDesapartaInterno(ID_OrdenSalidaDetalle, ID_OrdenEntradaDetalle);
    SET vDesc = 'Apartado liberado.';
  ELSEIF vYa + IFNULL(Oda_Cantidad, 0) > vPedido THEN
    SET vErr = 4, vDesc = CONCAT('La cantidad a apartar excede lo solicitado en la partida (', vPedido + 0, ').');
  ELSE
    START TRANSACTION;
    CALL sp_FHL_OrdenSalidaApartaInterno(ID_OrdenSalidaDetalle, ID_Incidencia, vProd, ID_OrdenEntradaDetalle, Oda_Cantidad, Osl_Tarima, ID_PersonaUsuario, vErr, vDesc);
    IF vErr = 0 THEN COMMIT; ELSE ROLLBACK; END IF;
  END IF;
  SELECT vErr AS error, vDesc AS Descripcion;
END //
DELIMITER ;

-- Afecta_Salida: ships what is reserved. Refuses an order that is posted, cancelled, locked, empty or not fully reserved.
-- Reads the last table's error.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaAfecta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaAfecta(IN ID_Incidencia VARCHAR(30), IN ID_Persona INT)
BEGIN
  DECLARE vOs INT DEFAULT NULL;
  DECLARE vEst INT;
  DECLARE vBlo INT;
  DECLARE vLineas INT DEFAULT 0;
  DECLARE vFaltan INT DEFAULT 0;
  DECLARE vPropia INT DEFAULT (@@in_transaction = 0);
  SELECT o.ID_OrdenSalida, o.ID_Estatus, o.Osa_Bloqueada INTO vOs, vEst, vBlo FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
  SELECT COUNT(*) INTO vLineas FROM FHL_OrdenSalidaDetalle s WHERE s.ID_OrdenSalida = vOs;
  SELECT COUNT(*) INTO vFaltan FROM FHL_OrdenSalidaDetalle s
  WHERE s.ID_OrdenSalida = vOs
    AND s.Osd_Cantidad > (SELECT IFNULL(SUM(a.Oda_Cantidad), 0) FROM FHL_OrdenSalidaDetalleApartado a WHERE a.ID_OrdenSalidaDetalle = s.ID_OrdenSalidaDetalle);
  IF vOs IS NULL THEN
    SELECT 1 AS error, 'No existe la orden de salida.' AS Descripcion;
  ELSEIF vEst = 2 THEN
    SELECT 2 AS error, 'La orden de salida ya fue afectada.' AS Descripcion;
  ELSEIF vEst = 3 THEN
    SELECT 3 AS error, 'La orden de salida está cancelada.' AS Descripcion;
  ELSEIF vBlo = 1 THEN
    SELECT 4 AS error, 'La orden de salida está bloqueada.' AS Descripcion;
  ELSEIF vLineas = 0 OR vFaltan > 0 THEN
    SELECT 5 AS error, CONCAT('La orden de salida tiene ', IF(vLineas = 0, 'sin partidas', CONCAT(vFaltan, ' partida(s) sin apartar completas')), '.') AS Descripcion;
  ELSE
    IF vPropia THEN START TRANSACTION; END IF;   -- inside the caller's transaction (FH_BOSTON) the caller settles it
    UPDATE FHL_OrdenEntradaDetalle d
      JOIN (SELECT a.ID_OrdenEntradaDetalle, SUM(a.Oda_Cantidad) q FROM FHL_OrdenSalidaDetalleApartado a
            JOIN FHL_OrdenSalidaDetalle s ON s.ID_OrdenSalidaDetalle = a.ID_OrdenSalidaDetalle
            WHERE s.ID_OrdenSalida = vOs GROUP BY a.ID_OrdenEntradaDetalle) x ON x.ID_OrdenEntradaDetalle = d.ID_OrdenEntradaDetalle
    SET d.Oed_CantidadApartada = d.Oed_CantidadApartada - x.q, d.Oed_CantidadSalida = d.Oed_CantidadSalida + x.q;
    UPDATE FHL_OrdenSalida o SET o.ID_Estatus = 2, o.Osa_FechaAfectacion = NOW() WHERE o.ID_OrdenSalida = vOs;
    IF vPropia THEN COMMIT; END IF;
    SELECT 0 AS error, CONCAT('Orden de salida ', ID_Incidencia, ' afectada.') AS Descripcion;
  END IF;
END //
DELIMITER ;

-- Cancela_Salida (positional): releases the reservations and cancels; a posted or cancelled order is refused. Reads Tables[0].error.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaCancela;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaCancela(IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vOs INT DEFAULT NULL;
  DECLARE vEst INT;
  SELECT o.ID_OrdenSalida, o.ID_Estatus INTO vOs, vEst FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
  IF vOs IS NULL THEN
    SELECT 1 AS error, 'No existe la orden de salida.' AS Descripcion;
  ELSEIF vEst IN (2, 3) THEN
    SELECT 2 AS error, 'La orden de salida ya fue afectada o cancelada.' AS Descripcion;
  ELSE
    START TRANSACTION;
    UPDATE FHL_OrdenEntradaDetalle d
      JOIN (SELECT a.ID_OrdenEntradaDetalle, SUM(a.Oda_Cantidad) q FROM FHL_OrdenSalidaDetalleApartado a
            JOIN FHL_OrdenSalidaDetalle s ON s.ID_OrdenSalidaDetalle = a.ID_OrdenSalidaDetalle
            WHERE s.ID_OrdenSalida = vOs GROUP BY a.ID_OrdenEntradaDetalle) x ON x.ID_OrdenEntradaDetalle = d.ID_OrdenEntradaDetalle
    SET d.Oed_CantidadApartada = d.Oed_CantidadApartada - x.q;
    DELETE a FROM FHL_OrdenSalidaDetalleApartado a JOIN FHL_OrdenSalidaDetalle s ON s.ID_OrdenSalidaDetalle = a.ID_OrdenSalidaDetalle
    WHERE s.ID_OrdenSalida = vOs;
    UPDATE FHL_OrdenSalida o SET o.ID_Estatus = 3, o.Osa_FechaCancelacion = NOW() WHERE o.ID_OrdenSalida = vOs;
    COMMIT;
    SELECT 0 AS error, CONCAT('Orden de salida ', ID_Incidencia, ' cancelada.') AS Descripcion;
  END IF;
END //
DELIMITER ;

-- BloquearOrden / DesBloquearOrden: TipoBlo '1' or 'B' locks, anything else unlocks. Reads Tables[0].error.
DROP PROCEDURE IF EXISTS sp_FHL_BloquearOrdenSalida;
DELIMITER //
CREATE PROCEDURE sp_FHL_BloquearOrdenSalida(IN ID_Incidencia VARCHAR(30), IN TipoBlo VARCHAR(10), IN ID_PersonaUsuario INT)
BEGIN
  UPDATE FHL_OrdenSalida o SET o.Osa_Bloqueada = IF(UPPER(TRIM(TipoBlo)) IN ('1', 'B'), 1, 0) WHERE o.ID_Incidencia = ID_Incidencia;
  IF EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia) THEN
    SELECT 0 AS error, IF(UPPER(TRIM(TipoBlo)) IN ('1', 'B'), 'Orden bloqueada.', 'Orden desbloqueada.') AS Descripcion;
  ELSE
    SELECT 1 AS error, 'No existe la orden de salida.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- actualizaQR: stores the QR path of the order. Std.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaQRActualiza;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaQRActualiza(IN ID_Incidencia VARCHAR(30), IN Osa_QrCode VARCHAR(1000))
BEGIN
  UPDATE FHL_OrdenSalida o SET o.Osa_QrCode = Osa_QrCode WHERE o.ID_Incidencia = ID_Incidencia;
  IF EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia) THEN
    SELECT 0 AS Error, '' AS ErrorDesc;
  ELSE
    SELECT 1 AS Error, 'No existe la orden de salida.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Existencia: the available stock of a product (ID_Almacen 0 / -1 = every warehouse).
DROP PROCEDURE IF EXISTS sp_FHL_ExistenciaSalidaDetalle;
DELIMITER //
CREATE PROCEDURE sp_FHL_ExistenciaSalidaDetalle(IN ID_Producto INT, IN ID_Almacen INT)
BEGIN
  SELECT ID_Producto AS ID_Producto, ID_Almacen AS ID_Almacen,
         IFNULL(SUM(d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida), 0) AS Existencia,
         IFNULL(SUM(d.Oed_CantidadApartada), 0) AS Apartado
  FROM FHL_OrdenEntradaDetalle d
  WHERE d.Oed_FechaAfectacionInventario IS NOT NULL AND d.ID_Producto = ID_Producto
    AND (IFNULL(ID_Almacen, 0) IN (0, -1) OR d.ID_Almacen = ID_Almacen);
END //
DELIMITER ;

-- ConsultaOrdenSalidaDetalleDisponible / CargaComboPallet / CargaComboCajaDiponible: the receipt lines with stock.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDetDisponible;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDetDisponible(IN ID_Producto INT, IN ID_Almacen INT, IN Osl_Tarima VARCHAR(100), IN Oed_Serie VARCHAR(100))
BEGIN
  SELECT d.ID_OrdenEntradaDetalle, d.ID_Incidencia, d.ID_Producto, d.ID_Almacen, d.ID_Localidad, d.Oed_Tarima, d.Oed_Serie,
         d.Oed_Lote, d.Oed_Carton, d.Oed_FechaAfectacionInventario,
         d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida AS Disponible
  FROM FHL_OrdenEntradaDetalle d
  WHERE d.Oed_FechaAfectacionInventario IS NOT NULL AND d.ID_Producto = ID_Producto
    AND (IFNULL(ID_Almacen, 0) IN (0, -1) OR d.ID_Almacen = ID_Almacen)
    AND (IFNULL(Osl_Tarima, '') = '' OR d.Oed_Tarima = Osl_Tarima)
    AND (IFNULL(Oed_Serie, '') = '' OR d.Oed_Serie = Oed_Serie)
    AND d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida > 0
  ORDER BY d.Oed_FechaAfectacionInventario, d.ID_OrdenEntradaDetalle;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDetDisponiblePallet;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDetDisponiblePallet(IN ID_Producto INT, IN ID_Almacen INT, IN Osl_Tarima VARCHAR(100))
BEGIN
  SELECT d.Oed_Tarima, SUM(d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida) AS Disponible
  FROM FHL_OrdenEntradaDetalle d
  WHERE d.Oed_FechaAfectacionInventario IS NOT NULL AND d.ID_Producto = ID_Producto
    AND (IFNULL(ID_Almacen, 0) IN (0, -1) OR d.ID_Almacen = ID_Almacen) AND (IFNULL(Osl_Tarima, '') = '' OR d.Oed_Tarima = Osl_Tarima)
  GROUP BY d.Oed_Tarima HAVING Disponible > 0 ORDER BY d.Oed_Tarima;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCajaDisponible;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCajaDisponible(IN ID_Producto INT, IN ID_Almacen INT, IN Oed_Serie VARCHAR(100))
BEGIN
  SELECT d.Oed_Serie, SUM(d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida) AS Disponible
  FROM FHL_OrdenEntradaDetalle d
  WHERE d.Oed_FechaAfectacionInventario IS NOT NULL AND d.ID_Producto = ID_Producto
    AND (IFNULL(ID_Almacen, 0) IN (0, -1) OR d.ID_Almacen = ID_Almacen) AND (IFNULL(Oed_Serie, '') = '' OR d.Oed_Serie = Oed_Serie)
  GROUP BY d.Oed_Serie HAVING Disponible > 0 ORDER BY d.Oed_Serie;
END //
DELIMITER ;

-- ConsultaOrdenSalidaDetalleApartado / CargaComboPalletApartado / CargaComboCajaApartado: what a line has reserved.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDetApartadoConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDetApartadoConsulta(IN ID_OrdenSalidaDetalle INT, IN ID_Incidencia VARCHAR(30), IN Osl_Tarima VARCHAR(100), IN Oed_Serie VARCHAR(100))
BEGIN
  SELECT a.ID_OrdenSalidaDetalleApartado, a.ID_OrdenSalidaDetalle, a.ID_OrdenEntradaDetalle, a.Oda_Cantidad,
         d.ID_Incidencia AS ID_IncidenciaEntrada, d.ID_Producto, d.Oed_Tarima, d.Oed_Serie, d.Oed_Lote, d.ID_Localidad
  FROM FHL_OrdenSalidaDetalleApartado a JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntradaDetalle = a.ID_OrdenEntradaDetalle
  WHERE a.ID_Incidencia = ID_Incidencia AND (IFNULL(ID_OrdenSalidaDetalle, 0) = 0 OR a.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalle)
    AND (IFNULL(Osl_Tarima, '') = '' OR d.Oed_Tarima = Osl_Tarima) AND (IFNULL(Oed_Serie, '') = '' OR d.Oed_Serie = Oed_Serie)
  ORDER BY a.ID_OrdenSalidaDetalleApartado;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDetApartadoConsultaPallet;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDetApartadoConsultaPallet(IN ID_OrdenSalidaDetalle INT, IN ID_Incidencia VARCHAR(30), IN Osl_Tarima VARCHAR(100))
BEGIN
  SELECT d.Oed_Tarima, SUM(a.Oda_Cantidad) AS Oda_Cantidad
  FROM FHL_OrdenSalidaDetalleApartado a JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntradaDetalle = a.ID_OrdenEntradaDetalle
  WHERE a.ID_Incidencia = ID_Incidencia AND (IFNULL(ID_OrdenSalidaDetalle, 0) = 0 OR a.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalle)
    AND (IFNULL(Osl_Tarima, '') = '' OR d.Oed_Tarima = Osl_Tarima)
  GROUP BY d.Oed_Tarima ORDER BY d.Oed_Tarima;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCajaApartado;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCajaApartado(IN ID_OrdenSalidaDetalle INT, IN ID_Incidencia VARCHAR(30), IN Oed_Serie VARCHAR(100))
BEGIN
  SELECT d.Oed_Serie, SUM(a.Oda_Cantidad) AS Oda_Cantidad
  FROM FHL_OrdenSalidaDetalleApartado a JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntradaDetalle = a.ID_OrdenEntradaDetalle
  WHERE a.ID_Incidencia = ID_Incidencia AND (IFNULL(ID_OrdenSalidaDetalle, 0) = 0 OR a.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalle)
    AND (IFNULL(Oed_Serie, '') = '' OR d.Oed_Serie = Oed_Serie)
  GROUP BY d.Oed_Serie ORDER BY d.Oed_Serie;
END //
DELIMITER ;

-- ObtienePartidasDetalle: the order's lines with what each has reserved ('' = every product).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDetGrid;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDetGrid(IN ID_Incidencia VARCHAR(30), IN Osa_ProductoDet VARCHAR(100))
BEGIN
  SELECT s.ID_OrdenSalidaDetalle, s.ID_OrdenSalida, s.ID_Incidencia, s.ID_Producto, s.Osd_Cantidad,
         (SELECT IFNULL(SUM(a.Oda_Cantidad), 0) FROM FHL_OrdenSalidaDetalleApartado a WHERE a.ID_OrdenSalidaDetalle = s.ID_OrdenSalidaDetalle) AS Oda_Cantidad
  FROM FHL_OrdenSalidaDetalle s
  WHERE s.ID_Incidencia = ID_Incidencia AND (IFNULL(TRIM(Osa_ProductoDet), '') = '' OR CAST(s.ID_Producto AS CHAR) = TRIM(Osa_ProductoDet))
  ORDER BY s.ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- ConsultaOrdenesSalidaCab: 'Busqueda' (ticket or part of the reference/order), 'yyyyMMdd' from/to (registration date;
-- 00010101 = no limit), 'Estatus' ('' / 0 / -1 = all), ID_PersonaUsuario, ID_Roll.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaCabConsulta(IN Busqueda VARCHAR(100), IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40),
  IN Estatus VARCHAR(10), IN ID_PersonaUsuario INT, IN ID_Roll INT)
BEGIN
  DECLARE vIni DATETIME DEFAULT fn_FHL_FechaTexto(FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_FHL_FechaTexto(FechaTermino);
  SELECT o.ID_OrdenSalida, o.ID_Incidencia, o.ID_Estatus, o.Osa_Bloqueada, o.Osa_Referencia, o.Osa_Orden, o.ID_PersonaEntidad,
         o.ID_EntidadNegocioClienteOrigen, o.ID_EntidadNegocioClienteDestino, o.ID_Almacen, o.Osa_FechaCompromisoInicio,
         o.Osa_FechaCompromisoTermino, o.Osa_FechaAfectacion, o.Osa_FechaRegistro,
         (SELECT COUNT(*) FROM FHL_OrdenSalidaDetalle s WHERE s.ID_OrdenSalida = o.ID_OrdenSalida) AS Partidas
  FROM FHL_OrdenSalida o
  WHERE (IFNULL(TRIM(Busqueda), '') = '' OR o.ID_Incidencia = TRIM(Busqueda) OR o.Osa_Referencia LIKE CONCAT('%', TRIM(Busqueda), '%')
         OR o.Osa_Orden LIKE CONCAT('%', TRIM(Busqueda), '%'))
    AND (vIni IS NULL OR o.Osa_FechaRegistro >= vIni) AND (vFin IS NULL OR o.Osa_FechaRegistro < vFin + INTERVAL 1 DAY)
    AND (IFNULL(TRIM(Estatus), '') IN ('', '0', '-1', '-88888') OR o.ID_Estatus = Estatus)
  ORDER BY o.ID_OrdenSalida DESC;
END //
DELIMITER ;

-- EditaXTicket: the header to edit (1 = plain, 2 = standard form; same columns).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaEditaXTicket;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaEditaXTicket(IN Tipo INT, IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT o.* FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
END //
DELIMITER ;

-- ValidaSalida: per line, what was requested and what is reserved (Completa 1 = ready to ship).
DROP PROCEDURE IF EXISTS sp_fhl_ValidaScaneado;
DELIMITER //
CREATE PROCEDURE sp_fhl_ValidaScaneado(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT s.ID_OrdenSalidaDetalle, s.ID_Producto, s.Osd_Cantidad, x.Oda_Cantidad, IF(x.Oda_Cantidad >= s.Osd_Cantidad, 1, 0) AS Completa
  FROM FHL_OrdenSalidaDetalle s
  JOIN (SELECT s2.ID_OrdenSalidaDetalle, (SELECT IFNULL(SUM(a.Oda_Cantidad), 0) FROM FHL_OrdenSalidaDetalleApartado a
        WHERE a.ID_OrdenSalidaDetalle = s2.ID_OrdenSalidaDetalle) AS Oda_Cantidad FROM FHL_OrdenSalidaDetalle s2) x
    ON x.ID_OrdenSalidaDetalle = s.ID_OrdenSalidaDetalle
  WHERE s.ID_Incidencia = ID_Incidencia ORDER BY s.ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- GuardaOrdenSalidaDetalleDesdeTicketEntrada: one outbound line per product of the receipt's available stock, reserved
-- from that receipt. Reads the last table: error, Descripcion.
DROP PROCEDURE IF EXISTS sp_FHL_GeneraDetSalidaxTicketEntrada;
DELIMITER //
CREATE PROCEDURE sp_FHL_GeneraDetSalidaxTicketEntrada(IN id_IncidenciaEntrada VARCHAR(30), IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vOs INT DEFAULT NULL;
  DECLARE vEst INT;
  DECLARE vN INT DEFAULT 0;
  SELECT o.ID_OrdenSalida, o.ID_Estatus INTO vOs, vEst FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
  SELECT COUNT(*) INTO vN FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Incidencia = id_IncidenciaEntrada
    AND d.Oed_FechaAfectacionInventario IS NOT NULL AND d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida > 0;
  IF vOs IS NULL OR vEst IN (2, 3) THEN
    SELECT 1 AS error, 'La orden de salida no existe o ya fue afectada o cancelada.' AS Descripcion;
  ELSEIF vN = 0 THEN
    SELECT 2 AS error, 'La orden de entrada no tiene existencia disponible.' AS Descripcion;
  ELSE
    START TRANSACTION;
    INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad)
    SELECT vOs, ID_Incidencia, d.ID_Producto, ID_PersonaUsuario, SUM(d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida)
    FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Incidencia = id_IncidenciaEntrada AND d.Oed_FechaAfectacionInventario IS NOT NULL
      AND d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida > 0
    GROUP BY d.ID_Producto;
    INSERT INTO FHL_OrdenSalidaDetalleApartado (ID_OrdenSalidaDetalle, ID_Incidencia, ID_OrdenEntradaDetalle, ID_PersonaUsuario, Oda_Cantidad)
    SELECT s.ID_OrdenSalidaDetalle, ID_Incidencia, d.ID_OrdenEntradaDetalle, ID_PersonaUsuario, d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida
    FROM FHL_OrdenEntradaDetalle d
    JOIN FHL_OrdenSalidaDetalle s ON s.ID_OrdenSalida = vOs AND s.ID_Producto = d.ID_Producto
      AND NOT EXISTS (SELECT 1 FROM FHL_OrdenSalidaDetalleApartado a WHERE a.ID_OrdenSalidaDetalle = s.ID_OrdenSalidaDetalle)
    WHERE d.ID_Incidencia = id_IncidenciaEntrada AND d.Oed_FechaAfectacionInventario IS NOT NULL
      AND d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida > 0;
    UPDATE FHL_OrdenEntradaDetalle d SET d.Oed_CantidadApartada = d.Oed_CantidadRecibida - d.Oed_CantidadSalida
    WHERE d.ID_Incidencia = id_IncidenciaEntrada AND d.Oed_FechaAfectacionInventario IS NOT NULL;
    COMMIT;
    SELECT 0 AS error, CONCAT(vN, ' partida(s) de la entrada ', id_IncidenciaEntrada, ' apartadas.') AS Descripcion;
  END IF;
END //
DELIMITER ;
