-- Outbound orders, the other jobs of clsFHL_Prc_OrdenSalida: additional services, pickup and RETA tracking, uniforms order,
-- "Holster" lines, maintenance and tracking grids, filters, labels, SAP file data.

-- GuardaOrdenSalidaServicioAdicional (positional). Reads Tables[0].ID_ERROR (0 = ok).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaServicioAdicional;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaServicioAdicional(IN ID_OrdenSalida INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaEntidad INT,
  IN ID_ServicioAdicional INT, IN ID_PersonaUsuario INT, IN ID_OrdenSalidaServicioAdicional INT, IN ID_Empaque INT, IN Sda_Cantidad INT,
  IN Sda_Monto DECIMAL(18,4), IN Sda_NumerodePersona INT, IN Sda_Observacion VARCHAR(500))
BEGIN
  DECLARE vOs INT DEFAULT NULL;
  SELECT o.ID_OrdenSalida INTO vOs FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
  IF vOs IS NULL OR IFNULL(ID_ServicioAdicional, 0) <= 0 THEN
    SELECT 1 AS ID_ERROR, 'No existe la orden de salida o falta el servicio.' AS Descripcion;
  ELSEIF IFNULL(ID_OrdenSalidaServicioAdicional, 0) = 0 THEN
    INSERT INTO FHL_OrdenSalidaServicioAdicional (ID_OrdenSalida, ID_Incidencia, ID_PersonaEntidad, ID_ServicioAdicional, ID_PersonaUsuario,
      ID_Empaque, Sda_Cantidad, Sda_Monto, Sda_NumerodePersona, Sda_Observacion)
    VALUES (vOs, ID_Incidencia, ID_PersonaEntidad, ID_ServicioAdicional, ID_PersonaUsuario, ID_Empaque, IFNULL(Sda_Cantidad, 0),
      IFNULL(Sda_Monto, 0), Sda_NumerodePersona, Sda_Observacion);
    SELECT 0 AS ID_ERROR, 'Servicio guardado.' AS Descripcion, LAST_INSERT_ID() AS ID_OrdenSalidaServicioAdicional;
  ELSE
    UPDATE FHL_OrdenSalidaServicioAdicional a SET a.ID_ServicioAdicional = ID_ServicioAdicional, a.ID_Empaque = ID_Empaque,
      a.Sda_Cantidad = IFNULL(Sda_Cantidad, 0), a.Sda_Monto = IFNULL(Sda_Monto, 0), a.Sda_NumerodePersona = Sda_NumerodePersona,
      a.Sda_Observacion = Sda_Observacion, a.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE a.ID_OrdenSalidaServicioAdicional = ID_OrdenSalidaServicioAdicional;
    SELECT 0 AS ID_ERROR, 'Servicio guardado.' AS Descripcion, ID_OrdenSalidaServicioAdicional AS ID_OrdenSalidaServicioAdicional;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaServiciosAdicionalesConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaServiciosAdicionalesConsulta(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT a.*, a.Sda_Cantidad * a.Sda_Monto AS Sda_Importe FROM FHL_OrdenSalidaServicioAdicional a
  WHERE a.ID_Incidencia = ID_Incidencia ORDER BY a.ID_OrdenSalidaServicioAdicional;
END //
DELIMITER ;

-- SeguimientoRecolecciones: tipo 1 reads the pickup commitment dates; any other tipo sets them from the text given.
-- Reads Tables[0]: Error, Osa_FechaCompromisoInicio, Osa_FechaCompromisoTermino (text), Descripcion.
DROP PROCEDURE IF EXISTS sp_FHL_SeguimientoRecolecciones;
DELIMITER //
CREATE PROCEDURE sp_FHL_SeguimientoRecolecciones(IN tipo INT, IN id_incidencia VARCHAR(30), IN fechaInicio VARCHAR(40), IN fechaTermino VARCHAR(40))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = id_incidencia) THEN
    SELECT 1 AS Error, 'No existe la orden de salida.' AS Descripcion, '' AS Osa_FechaCompromisoInicio, '' AS Osa_FechaCompromisoTermino;
  ELSEIF tipo <> 1 AND (fn_FHL_FechaTexto(fechaInicio) IS NULL OR fn_FHL_FechaTexto(fechaTermino) IS NULL) THEN
    SELECT 2 AS Error, 'Fechas no válidas.' AS Descripcion, '' AS Osa_FechaCompromisoInicio, '' AS Osa_FechaCompromisoTermino;
  ELSE
    IF tipo <> 1 THEN
      UPDATE FHL_OrdenSalida o SET o.Osa_FechaCompromisoInicio = fn_FHL_FechaTexto(fechaInicio), o.Osa_FechaCompromisoTermino = fn_FHL_FechaTexto(fechaTermino)
      WHERE o.ID_Incidencia = id_incidencia;
    END IF;
    SELECT 0 AS Error, '' AS Descripcion, IFNULL(DATE_FORMAT(o.Osa_FechaCompromisoInicio, '%d/%m/%Y %H:%i'), '') AS Osa_FechaCompromisoInicio,
           IFNULL(DATE_FORMAT(o.Osa_FechaCompromisoTermino, '%d/%m/%Y %H:%i'), '') AS Osa_FechaCompromisoTermino
    FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = id_incidencia;
  END IF;
END //
DELIMITER ;

-- SeguimientoRETA: updates the order's commitment window, priority and status. Reads Tables[0]: Error, Descripcion.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaRETA;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaRETA(IN ID_Incidencia VARCHAR(30), IN ID_Persona INT, IN Osa_FechaInicio VARCHAR(40), IN Osa_FechaTermino VARCHAR(40),
  IN ID_Prioridad INT, IN Inc_Nota VARCHAR(1000), IN ID_Estatus INT, IN ID_Proceso INT)
BEGIN
  UPDATE FHL_OrdenSalida o SET o.Osa_FechaCompromisoInicio = IFNULL(fn_FHL_FechaTexto(Osa_FechaInicio), o.Osa_FechaCompromisoInicio),
    o.Osa_FechaCompromisoTermino = IFNULL(fn_FHL_FechaTexto(Osa_FechaTermino), o.Osa_FechaCompromisoTermino),
    o.ID_Prioridad = IFNULL(NULLIF(ID_Prioridad, 0), o.ID_Prioridad), o.Osa_Observaciones = IFNULL(Inc_Nota, o.Osa_Observaciones)
  WHERE o.ID_Incidencia = ID_Incidencia;
  SELECT IF(EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia), 0, 1) AS Error,
         IF(EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia), 'Seguimiento guardado.', 'No existe la orden de salida.') AS Descripcion;
END //
DELIMITER ;

-- GeneraOrdenSalidaUniforme: a new outbound order for the client with one line of the product. Reads the last table: Error, Descripcion.
DROP PROCEDURE IF EXISTS sp_FHL_prc_OrdensalidaUniformes;
DELIMITER //
CREATE PROCEDURE sp_FHL_prc_OrdensalidaUniformes(IN ID_EntidadNegocioCliente INT, IN id_producto INT, IN Cantidad DECIMAL(18,4), IN id_PersonaUsuario INT)
BEGIN
  DECLARE vOs INT;
  DECLARE vTicket VARCHAR(30);
  IF IFNULL(ID_EntidadNegocioCliente, 0) <= 0 OR IFNULL(id_producto, 0) <= 0 OR IFNULL(Cantidad, 0) <= 0 THEN
    SELECT 1 AS Error, 'Faltan el cliente, el producto o la cantidad.' AS Descripcion, '' AS ID_Incidencia;
  ELSE
    INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_EntidadNegocioClienteDestino, ID_PersonaUsuario, Osa_Referencia)
    VALUES (CONCAT('TMP', UUID_SHORT()), ID_EntidadNegocioCliente, id_PersonaUsuario, 'Uniformes');
    SET vOs = LAST_INSERT_ID(), vTicket = fn_FHL_TicketSalida(NULL, vOs);
    UPDATE FHL_OrdenSalida o SET o.ID_Incidencia = vTicket WHERE o.ID_OrdenSalida = vOs;
    INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad)
    VALUES (vOs, vTicket, id_producto, id_PersonaUsuario, Cantidad);
    SELECT 0 AS Error, CONCAT('Orden de salida ', vTicket, ' generada.') AS Descripcion, vTicket AS ID_Incidencia;
  END IF;
END //
DELIMITER ;

-- GuardaPartidaHolster (Std) and its query.
DROP PROCEDURE IF EXISTS sp_FHL_OrdensalidaDetHolster;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdensalidaDetHolster(IN ID_Incidencia VARCHAR(30), IN Prd_ClaveProducto2 VARCHAR(50), IN CaseSize VARCHAR(30),
  IN Osd_Cantidad VARCHAR(30), IN ID_PersonaUsuario INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia AND o.ID_Estatus = 1) OR IFNULL(Prd_ClaveProducto2, '') = ''
     OR IFNULL(CAST(Osd_Cantidad AS DECIMAL(18,4)), 0) <= 0 THEN
    SELECT 1 AS Error, 'La orden no existe o no está abierta, o faltan la clave o la cantidad.' AS ErrorDesc;
  ELSE
    INSERT INTO FHL_OrdenSalidaDetalleHolster (ID_Incidencia, Prd_ClaveProducto2, CaseSize, Osd_Cantidad, ID_PersonaUsuario)
    VALUES (ID_Incidencia, Prd_ClaveProducto2, CaseSize, CAST(Osd_Cantidad AS DECIMAL(18,4)), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Partida guardada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDetalle_Holster_Consulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDetalle_Holster_Consulta(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT h.* FROM FHL_OrdenSalidaDetalleHolster h WHERE h.ID_Incidencia = ID_Incidencia ORDER BY h.ID_OrdenSalidaDetalleHolster;
END //
DELIMITER ;

-- ConsultaOrdenesSalidaCab(tickets): the orders of a comma-separated ticket list.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaCabConsultaVariosTickets;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaCabConsultaVariosTickets(IN tickets VARCHAR(4000), IN ID_Persona INT)
BEGIN
  SELECT o.* FROM FHL_OrdenSalida o WHERE FIND_IN_SET(o.ID_Incidencia, REPLACE(REPLACE(tickets, ' ', ''), '''', '')) > 0 ORDER BY o.ID_OrdenSalida;
END //
DELIMITER ;

-- ConsultaMntApartarAfectar (and clsFHL_Informes): orders to reserve / post between the dates; Tipo 1 = to reserve (captured),
-- 2 = to post (fully reserved), other = all; @Color and the dock-order filters narrow it.
DROP PROCEDURE IF EXISTS sp_FHL_Mnt_OrdenSalida;
DELIMITER //
CREATE PROCEDURE sp_FHL_Mnt_OrdenSalida(IN Tipo VARCHAR(10), IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40), IN Color VARCHAR(30),
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN ID_IncidenciaEmbarque VARCHAR(30), IN ID_Estatus_Embarque INT)
BEGIN
  SELECT * FROM (
    SELECT o.ID_Incidencia, o.ID_Estatus, o.Osa_Referencia, o.Osa_FechaCompromisoInicio, o.Osa_FechaCompromisoTermino, o.ID_IncidenciaOrdenEmbarque,
           (SELECT IFNULL(SUM(s.Osd_Cantidad), 0) FROM FHL_OrdenSalidaDetalle s WHERE s.ID_OrdenSalida = o.ID_OrdenSalida) AS Cantidad,
           (SELECT IFNULL(SUM(a.Oda_Cantidad), 0) FROM FHL_OrdenSalidaDetalleApartado a JOIN FHL_OrdenSalidaDetalle s
              ON s.ID_OrdenSalidaDetalle = a.ID_OrdenSalidaDetalle WHERE s.ID_OrdenSalida = o.ID_OrdenSalida) AS Apartado,
           o.Osa_FechaRegistro
    FROM FHL_OrdenSalida o
    WHERE (fn_FHL_FechaTexto(FechaInicio) IS NULL OR o.Osa_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
      AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR o.Osa_FechaRegistro <= fn_FHL_FechaTexto(FechaTermino))
      AND (IFNULL(ID_Estatus, 0) <= 0 OR o.ID_Estatus = ID_Estatus)
      AND (IFNULL(ID_IncidenciaEmbarque, '') = '' OR o.ID_IncidenciaOrdenEmbarque = ID_IncidenciaEmbarque)) x
  WHERE IFNULL(Tipo, '0') NOT IN ('1', '2') OR (Tipo = '1' AND x.ID_Estatus = 1 AND x.Apartado < x.Cantidad)
        OR (Tipo = '2' AND x.ID_Estatus = 1 AND x.Cantidad > 0 AND x.Apartado >= x.Cantidad)
  ORDER BY x.Osa_FechaRegistro;
END //
DELIMITER ;

-- CamposFiltro: the fields a grid can be filtered by.
DROP PROCEDURE IF EXISTS sp_fhl_CamposFiltro;
DELIMITER //
CREATE PROCEDURE sp_fhl_CamposFiltro(IN Tipo VARCHAR(30))
BEGIN
  SELECT 'ID_Incidencia' AS Campo, 'Ticket' AS Descripcion UNION ALL SELECT 'Oed_Tarima', 'Tarima' UNION ALL
  SELECT 'Oed_Serie', 'Serie' UNION ALL SELECT 'Oed_Lote', 'Lote' UNION ALL SELECT 'Oed_PO', 'PO';
END //
DELIMITER ;

-- ConsultaOrdensalidaIngresoEgreso: the order's charges (additional services) and their total.
DROP PROCEDURE IF EXISTS sp_FHL_OrdensalidaIngresoEgreso;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdensalidaIngresoEgreso(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT o.ID_Incidencia, IFNULL(SUM(a.Sda_Cantidad * a.Sda_Monto), 0) AS Ingreso
  FROM FHL_OrdenSalida o LEFT JOIN FHL_OrdenSalidaServicioAdicional a ON a.ID_OrdenSalida = o.ID_OrdenSalida
  WHERE o.ID_Incidencia = ID_Incidencia GROUP BY o.ID_Incidencia;
END //
DELIMITER ;

-- GeneraDatosArchivoSAP: what the order shipped, per receipt line.
DROP PROCEDURE IF EXISTS sp_FEHL_GeneraArchivoSap;
DELIMITER //
CREATE PROCEDURE sp_FEHL_GeneraArchivoSap(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT s.ID_Incidencia, s.ID_Producto, d.ID_Incidencia AS ID_IncidenciaEntrada, d.Oed_Lote, d.Oed_Serie, d.Oed_PO, a.Oda_Cantidad
  FROM FHL_OrdenSalidaDetalle s JOIN FHL_OrdenSalidaDetalleApartado a ON a.ID_OrdenSalidaDetalle = s.ID_OrdenSalidaDetalle
  JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntradaDetalle = a.ID_OrdenEntradaDetalle
  WHERE s.ID_Incidencia = ID_Incidencia ORDER BY s.ID_OrdenSalidaDetalle, a.ID_OrdenSalidaDetalleApartado;
END //
DELIMITER ;

-- Pallets of an outbound ticket: Tipo 1 = its pallets, 2 = one reservation's label data, 3 = Parcialidad (lines not fully reserved).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaTarimaxTicketSalida;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaTarimaxTicketSalida(IN Tipo INT, IN Ticket VARCHAR(30), IN ID_OrdenSalidaDetalleApartado VARCHAR(20))
BEGIN
  DECLARE vParc INT DEFAULT 0;
  IF Tipo = 3 THEN
    SELECT COUNT(*) INTO vParc FROM FHL_OrdenSalidaDetalle s WHERE s.ID_Incidencia = Ticket
      AND s.Osd_Cantidad > (SELECT IFNULL(SUM(a.Oda_Cantidad), 0) FROM FHL_OrdenSalidaDetalleApartado a WHERE a.ID_OrdenSalidaDetalle = s.ID_OrdenSalidaDetalle);
    SELECT vParc AS Parcialidad;
  ELSE
    SELECT a.ID_OrdenSalidaDetalleApartado, a.ID_Incidencia, d.Oed_Tarima, d.Oed_TarimaFH, d.ID_Producto, a.Oda_Cantidad, o.Osa_Referencia
    FROM FHL_OrdenSalidaDetalleApartado a JOIN FHL_OrdenEntradaDetalle d ON d.ID_OrdenEntradaDetalle = a.ID_OrdenEntradaDetalle
    JOIN FHL_OrdenSalida o ON o.ID_Incidencia = a.ID_Incidencia
    WHERE a.ID_Incidencia = Ticket AND (Tipo <> 2 OR IFNULL(ID_OrdenSalidaDetalleApartado, '') = '' OR a.ID_OrdenSalidaDetalleApartado = ID_OrdenSalidaDetalleApartado)
    ORDER BY d.Oed_Tarima;
  END IF;
END //
DELIMITER ;

-- SeguimientoSalidas: orders between the dates (text as typed) by status ('' / 0 = all), ticket and reference.
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_SalidasEstaus;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_SalidasEstaus(IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40), IN EstatusSalida VARCHAR(10), IN lang VARCHAR(10),
  IN Id_Persona INT, IN ID_Incidencia VARCHAR(30), IN Referencia VARCHAR(100), IN id_procedimiento INT)
BEGIN
  SELECT o.ID_Incidencia, o.ID_Estatus, CASE o.ID_Estatus WHEN 1 THEN 'Capturada' WHEN 2 THEN 'Afectada' WHEN 3 THEN 'Cancelada' END AS Estatus,
         o.Osa_Referencia, o.Osa_FechaRegistro, o.Osa_FechaAfectacion
  FROM FHL_OrdenSalida o
  WHERE (fn_FHL_FechaTexto(FechaInicio) IS NULL OR o.Osa_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR o.Osa_FechaRegistro < fn_FHL_FechaTexto(FechaTermino) + INTERVAL 1 DAY)
    AND (IFNULL(EstatusSalida, '') IN ('', '0', '-1') OR o.ID_Estatus = EstatusSalida)
    AND (IFNULL(ID_Incidencia, '') = '' OR o.ID_Incidencia = ID_Incidencia)
    AND (IFNULL(Referencia, '') = '' OR o.Osa_Referencia LIKE CONCAT('%', Referencia, '%'))
    AND (IFNULL(id_procedimiento, -1) <= 0 OR o.ID_ProcedimientoDistribucion = id_procedimiento)
  ORDER BY o.ID_OrdenSalida DESC;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_SeguimientoDeSalidas;
DELIMITER //
CREATE PROCEDURE sp_FHL_SeguimientoDeSalidas()
BEGIN
  SELECT o.ID_Incidencia, o.ID_Estatus, o.Osa_Referencia, o.Osa_FechaCompromisoTermino FROM FHL_OrdenSalida o
  WHERE o.ID_Estatus = 1 ORDER BY o.Osa_FechaCompromisoTermino, o.ID_OrdenSalida;
END //
DELIMITER ;

-- BuscaSerie: where a serial number came in and went out.
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_ConsultaSeries;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_ConsultaSeries(IN Serie VARCHAR(100))
BEGIN
  SELECT d.Oed_Serie, d.ID_Incidencia AS ID_IncidenciaEntrada, d.ID_Producto, d.Oed_FechaAfectacionInventario, a.ID_Incidencia AS ID_IncidenciaSalida
  FROM FHL_OrdenEntradaDetalle d LEFT JOIN FHL_OrdenSalidaDetalleApartado a ON a.ID_OrdenEntradaDetalle = d.ID_OrdenEntradaDetalle
  WHERE d.Oed_Serie = Serie ORDER BY d.ID_OrdenEntradaDetalle;
END //
DELIMITER ;

-- CargaGridApartadoDisponible: TipoDoA 1 = the stock still available for the product, other = what the order reserved.
DROP PROCEDURE IF EXISTS sp_FHL_OrdensalidaDetApartadoDisponible;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdensalidaDetApartadoDisponible(IN ID_Incidencia VARCHAR(30), IN ID_Producto INT, IN Filtro VARCHAR(100),
  IN Ordenamiento VARCHAR(100), IN Referencia VARCHAR(100), IN TipoDoA INT, IN ID_Almacen INT)
BEGIN
  IF TipoDoA = 1 THEN
    CALL sp_FHL_OrdenSalidaDetDisponible(ID_Producto, ID_Almacen, '', '');
  ELSE
    CALL sp_FHL_OrdenSalidaDetApartadoConsulta(0, ID_Incidencia, '', '');
  END IF;
END //
DELIMITER ;
