-- Dynamics AX mirrors in the account databases: purchase orders, customers.
-- Dates arrive as the web's short dates (es-MX: dd/MM/yyyy) or 'yyyyMMdd'.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Ax_ExportaOrdenCompra;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Ax_ExportaOrdenCompra(
  IN Tipo INT, IN ID_OrdenCompra INT, IN Oc_ID_Empresa INT, IN Oc_ID_PersonaUsuario INT,
  IN Oc_NuOrdenCompra VARCHAR(50), IN Oc_NuProveedor VARCHAR(50), IN Oc_NombreProveedor VARCHAR(200),
  IN Oc_TipoProveedor INT, IN Oc_Archivos INT, IN Oc_FechaEntrega VARCHAR(30), IN Oc_FechaAlta VARCHAR(30),
  IN Oc_MontoTotal DECIMAL(18,2), IN Oc_Cuenta VARCHAR(50), IN Oc_deServicio INT, IN Oc_RFC_Proveedor VARCHAR(20),
  IN Oc_Importe DECIMAL(18,2), IN Oc_Solicitante VARCHAR(200), IN Oc_Concepto VARCHAR(200),
  IN Oc_CuentaContable VARCHAR(50), IN Oc_ID_Estatus INT, IN ID_Persona INT)
BEGIN
  IF Tipo = 2 THEN
    -- one AX purchase order: insert it, or refresh it when the account already has it
    IF NULLIF(TRIM(Oc_NuOrdenCompra), '') IS NULL THEN
      SELECT 1 AS Error, 'El número de orden de compra es requerido' AS ErrorDesc;
    ELSE
      INSERT INTO MELVIFEN_Ax_OrdenCompra (Oc_ID_Empresa, Oc_ID_PersonaUsuario, Oc_NuOrdenCompra, Oc_NuProveedor,
          Oc_NombreProveedor, Oc_TipoProveedor, Oc_Archivos, Oc_FechaEntrega, Oc_FechaAlta, Oc_MontoTotal, Oc_Cuenta,
          Oc_deServicio, Oc_RFC_Proveedor, Oc_Importe, Oc_Solicitante, Oc_Concepto, Oc_CuentaContable, Oc_ID_Estatus, Oc_FechaRegistro)
        VALUES (NULLIF(Oc_ID_Empresa, 0), Oc_ID_PersonaUsuario, TRIM(Oc_NuOrdenCompra), Oc_NuProveedor,
          Oc_NombreProveedor, Oc_TipoProveedor, Oc_Archivos,
          COALESCE(STR_TO_DATE(Oc_FechaEntrega, '%d/%m/%Y'), STR_TO_DATE(Oc_FechaEntrega, '%Y%m%d')),
          COALESCE(STR_TO_DATE(Oc_FechaAlta, '%d/%m/%Y'), STR_TO_DATE(Oc_FechaAlta, '%Y%m%d')),
          Oc_MontoTotal, IFNULL(Oc_Cuenta, ''), Oc_deServicio, Oc_RFC_Proveedor, Oc_Importe, Oc_Solicitante, Oc_Concepto,
          Oc_CuentaContable, Oc_ID_Estatus, NOW())
        ON DUPLICATE KEY UPDATE
          MELVIFEN_Ax_OrdenCompra.Oc_NuProveedor = Oc_NuProveedor,
          MELVIFEN_Ax_OrdenCompra.Oc_NombreProveedor = Oc_NombreProveedor,
          MELVIFEN_Ax_OrdenCompra.Oc_FechaEntrega = COALESCE(STR_TO_DATE(Oc_FechaEntrega, '%d/%m/%Y'), STR_TO_DATE(Oc_FechaEntrega, '%Y%m%d')),
          MELVIFEN_Ax_OrdenCompra.Oc_FechaAlta = COALESCE(STR_TO_DATE(Oc_FechaAlta, '%d/%m/%Y'), STR_TO_DATE(Oc_FechaAlta, '%Y%m%d')),
          MELVIFEN_Ax_OrdenCompra.Oc_ID_Estatus = Oc_ID_Estatus;
      SELECT 0 AS Error, '' AS ErrorDesc;
    END IF;
  ELSE
    -- the exported purchase orders, filtered by what was sent (0 / NULL = all)
    SELECT o.ID_OrdenCompra, o.Oc_ID_Empresa, o.Oc_NuOrdenCompra, o.Oc_NuProveedor, o.Oc_NombreProveedor,
           o.Oc_TipoProveedor, o.Oc_Archivos, o.Oc_FechaEntrega, o.Oc_FechaAlta, o.Oc_MontoTotal, o.Oc_Cuenta,
           o.Oc_deServicio, o.Oc_RFC_Proveedor, o.Oc_Importe, o.Oc_Solicitante, o.Oc_Concepto, o.Oc_CuentaContable, o.Oc_ID_Estatus
      FROM MELVIFEN_Ax_OrdenCompra o
     WHERE (IFNULL(ID_OrdenCompra, 0) = 0 OR o.ID_OrdenCompra = ID_OrdenCompra)
       AND (IFNULL(Oc_ID_Empresa, 0) = 0 OR o.Oc_ID_Empresa = Oc_ID_Empresa)
       AND (NULLIF(Oc_NuOrdenCompra, '') IS NULL OR o.Oc_NuOrdenCompra = Oc_NuOrdenCompra)
       AND (NULLIF(Oc_NuProveedor, '') IS NULL OR o.Oc_NuProveedor = Oc_NuProveedor)
       AND (NULLIF(Oc_NombreProveedor, '') IS NULL OR o.Oc_NombreProveedor LIKE CONCAT('%', Oc_NombreProveedor, '%'))
       AND (IFNULL(Oc_Archivos, 0) = 0 OR o.Oc_Archivos = Oc_Archivos)
       AND (IFNULL(Oc_deServicio, 0) = 0 OR o.Oc_deServicio = Oc_deServicio)
     ORDER BY o.Oc_FechaAlta DESC, o.Oc_NuOrdenCompra;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Ax_CustomerTableConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Ax_CustomerTableConsulta(IN Descripcion VARCHAR(200))
BEGIN
  SELECT c.AccountNum, c.Name, c.ID_PersonaEntidad FROM MELVIFEN_Ax_CustomerTable c
   WHERE NULLIF(Descripcion, '') IS NULL OR c.Name LIKE CONCAT('%', Descripcion, '%') OR c.AccountNum = Descripcion
   ORDER BY c.Name;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Ax_OrdenCompra;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Ax_OrdenCompra(
  IN Tipo INT, IN ID_Incidencia VARCHAR(50), IN ID_OrdenCompra INT, IN ID_OrdenCompra_Factura INT,
  IN ID_PersonaUsuario INT, IN ID_Estatus INT, IN Fac_NoFactura VARCHAR(50), IN Fac_MontoFactura DECIMAL(18,2),
  IN Fac_RutaPDF VARCHAR(500), IN Fac_RutaXML VARCHAR(500), IN Fac_FechaFactura VARCHAR(30),
  IN Fac_NuOrdenCompra VARCHAR(50), IN Fac_NombreProveedor VARCHAR(200),
  IN Fac_FechaRegistroOrdenCompra VARCHAR(30), IN Fac_FechaEntregaOrdenCompra VARCHAR(30), IN Fac_Folio VARCHAR(50))
BEGIN
  IF Tipo = 1 THEN
    -- register an invoice document for a purchase order (refused twice for the same order)
    IF NULLIF(TRIM(Fac_NoFactura), '') IS NULL OR NULLIF(TRIM(Fac_NuOrdenCompra), '') IS NULL THEN
      SELECT 1 AS Error, 'La factura y la orden de compra son requeridas' AS ErrorDesc;
    ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_Ax_OrdenCompra_Factura f WHERE f.Fac_NuOrdenCompra = TRIM(Fac_NuOrdenCompra) AND f.Fac_NoFactura = TRIM(Fac_NoFactura)) THEN
      SELECT 1 AS Error, CONCAT('La factura ', TRIM(Fac_NoFactura), ' ya está registrada para la orden de compra ', TRIM(Fac_NuOrdenCompra)) AS ErrorDesc;
    ELSE
      INSERT INTO MELVIFEN_Ax_OrdenCompra_Factura (ID_Incidencia, ID_OrdenCompra, ID_PersonaUsuario, ID_Estatus, Fac_NoFactura,
          Fac_MontoFactura, Fac_RutaPDF, Fac_RutaXML, Fac_FechaFactura, Fac_NuOrdenCompra, Fac_NombreProveedor,
          Fac_FechaRegistroOrdenCompra, Fac_FechaEntregaOrdenCompra, Fac_Folio, Fac_FechaRegistro)
        VALUES (ID_Incidencia, NULLIF(ID_OrdenCompra, 0), ID_PersonaUsuario, IFNULL(ID_Estatus, 1), TRIM(Fac_NoFactura),
          Fac_MontoFactura, Fac_RutaPDF, Fac_RutaXML, STR_TO_DATE(Fac_FechaFactura, '%d/%m/%Y'), TRIM(Fac_NuOrdenCompra), Fac_NombreProveedor,
          STR_TO_DATE(Fac_FechaRegistroOrdenCompra, '%d/%m/%Y'), STR_TO_DATE(Fac_FechaEntregaOrdenCompra, '%d/%m/%Y'), Fac_Folio, NOW());
      SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_OrdenCompra_Factura;
    END IF;
  ELSE
    -- the documents of a purchase order (0 / NULL = all)
    SELECT f.ID_OrdenCompra_Factura, f.ID_Incidencia, f.ID_OrdenCompra, f.ID_Estatus, f.Fac_NoFactura, f.Fac_MontoFactura,
           f.Fac_RutaPDF, f.Fac_RutaXML, f.Fac_FechaFactura, f.Fac_Folio, f.Fac_NombreProveedor
      FROM MELVIFEN_Ax_OrdenCompra_Factura f
     WHERE (NULLIF(ID_Incidencia, '') IS NULL OR f.ID_Incidencia = ID_Incidencia)
       AND (IFNULL(ID_OrdenCompra, 0) = 0 OR f.ID_OrdenCompra = ID_OrdenCompra)
       AND (IFNULL(ID_OrdenCompra_Factura, 0) = 0 OR f.ID_OrdenCompra_Factura = ID_OrdenCompra_Factura)
       AND (NULLIF(Fac_NoFactura, '') IS NULL OR f.Fac_NoFactura = Fac_NoFactura)
       AND (NULLIF(Fac_NuOrdenCompra, '') IS NULL OR f.Fac_NuOrdenCompra = Fac_NuOrdenCompra)
     ORDER BY f.ID_OrdenCompra_Factura;
  END IF;
END //
DELIMITER ;

-- Expenses of a ticket to send to AX: one row a MELVIFEN_IngresoEgreso line with the trip's header data;
-- the AX item is the concept synced from AX (FH_DISTRIBUCION.FHL_Contabilidad_Cat_Cuenta).
DROP PROCEDURE IF EXISTS sp_FHL_GastosConsulaPorTicket;
DELIMITER //
CREATE PROCEDURE sp_FHL_GastosConsulaPorTicket(IN ID_Incidencia VARCHAR(30))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_GastoViaje v WHERE v.ID_Incidencia = TRIM(ID_Incidencia)) THEN
    SELECT 1 AS Error, CONCAT('El ticket ', IFNULL(ID_Incidencia, ''), ' no tiene datos de viaje.') AS ErrorDesc;
  ELSEIF NOT EXISTS (SELECT 1 FROM MELVIFEN_IngresoEgreso e WHERE e.ID_Incidencia = TRIM(ID_Incidencia)) THEN
    SELECT 1 AS Error, CONCAT('El ticket ', ID_Incidencia, ' no tiene gastos.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc,
           v.ID_Incidencia AS Folio, v.Gav_FechaLlegada AS Fecha_Doc, v.Gav_FechaSalida AS Fecha_Salida, v.Gav_FechaLlegada AS Fecha_Llegada,
           v.VendAccount, v.CustAccount, v.Ciudad_Origen, v.Ciudad_Destino, v.Unidad, v.KMInicial, v.KMFinal,
           v.KMFinal - v.KMInicial AS KMRecorrido, v.Observaciones,
           (SELECT SUM(t.Ieg_Importe) FROM MELVIFEN_IngresoEgreso t WHERE t.ID_Incidencia = v.ID_Incidencia) AS Total,
           MONTH(v.Gav_FechaSalida) AS Monthsofyear,
           e.Ieg_Importe AS Importe, IFNULL(c.Ctc_Descripcion, '') AS AxConceptoGasto,
           IF(e.Ieg_Iva > 0, 'IVA16', 'IVA0') AS AxTaxGroup,
           IFNULL(e.Ieg_AxRecID, 0) AS RecID,
           IFNULL((SELECT MAX(t.Ieg_AxRecIDPadre) FROM MELVIFEN_IngresoEgreso t WHERE t.ID_Incidencia = v.ID_Incidencia), 0) AS RecIDPadre,
           e.ID_IngresoEgreso, IFNULL(e.ID_EstatusRegistro, 302) AS ID_EstatusRegistro
      FROM FHL_GastoViaje v
      JOIN MELVIFEN_IngresoEgreso e ON e.ID_Incidencia = v.ID_Incidencia
      LEFT JOIN FH_DISTRIBUCION.FHL_Contabilidad_Cat_Cuenta c ON c.ID_Cuenta = e.ID_Concepto
     WHERE v.ID_Incidencia = TRIM(ID_Incidencia)
     ORDER BY e.ID_IngresoEgreso;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_GastosSolicitudDeposito;
DELIMITER //
CREATE PROCEDURE sp_FHL_GastosSolicitudDeposito(IN ID_Incidencia VARCHAR(30))
BEGIN
  -- the trip's request, or an empty one (the caller reports "not an active manifest")
  SELECT s.ID_Incidencia, s.ID_PersonaOperador, s.CuentaContable, s.TotalSolicitudDeposito, s.EcoUnidad, s.ID_SolicitudDepositoSistemaContable
    FROM FHL_Gastos_SolicitudDeposito s WHERE s.ID_Incidencia = TRIM(ID_Incidencia)
  UNION ALL
  SELECT '', 0, '', 0, '', 0 FROM DUAL
   WHERE NOT EXISTS (SELECT 1 FROM FHL_Gastos_SolicitudDeposito s WHERE s.ID_Incidencia = TRIM(ID_Incidencia));
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_IngresoEgresoSolicitudDeposito;
DELIMITER //
CREATE PROCEDURE sp_FHL_IngresoEgresoSolicitudDeposito(IN ID_Incidencia VARCHAR(30), IN ID_SolicitudDepositoSistemaContable INT)
BEGIN
  IF IFNULL(ID_SolicitudDepositoSistemaContable, 0) <= 0 THEN
    SELECT 1 AS Error, 'Falta el número de solicitud del sistema contable.' AS ErrorDesc;
  ELSE
    UPDATE FHL_Gastos_SolicitudDeposito s SET s.ID_SolicitudDepositoSistemaContable = ID_SolicitudDepositoSistemaContable, s.Sds_FechaEnvio = NOW()
     WHERE s.ID_Incidencia = TRIM(ID_Incidencia);
    IF ROW_COUNT() = 0 THEN
      SELECT 1 AS Error, 'La solicitud de depósito no existe.' AS ErrorDesc;
    ELSE
      SELECT 0 AS Error, '' AS ErrorDesc;
    END IF;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Gastos_SolicitudDeposito;
DELIMITER //
CREATE PROCEDURE sp_FHL_Gastos_SolicitudDeposito(IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN ID_SolicitudDepositoSistemaContable INT)
BEGIN
  UPDATE FHL_Gastos_SolicitudDeposito s
     SET s.ID_Estatus = IFNULL(ID_Estatus, s.ID_Estatus), s.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, s.ID_PersonaUsuario),
         s.ID_SolicitudDepositoSistemaContable = IFNULL(ID_SolicitudDepositoSistemaContable, s.ID_SolicitudDepositoSistemaContable)
   WHERE s.ID_Incidencia = TRIM(ID_Incidencia);
  IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM FHL_Gastos_SolicitudDeposito s WHERE s.ID_Incidencia = TRIM(ID_Incidencia)) THEN
    SELECT 1 AS Error, 'La solicitud de depósito no existe.' AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Gastos_SolicitudDepositoConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_Gastos_SolicitudDepositoConsulta(IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT, IN ID_PersonaOperador INT, IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30))
BEGIN
  SELECT s.ID_Incidencia, s.ID_PersonaOperador, s.CuentaContable, s.TotalSolicitudDeposito, s.EcoUnidad,
         s.ID_SolicitudDepositoSistemaContable, s.ID_Estatus, s.Sds_FechaRegistro, s.Sds_FechaEnvio
    FROM FHL_Gastos_SolicitudDeposito s
   WHERE (NULLIF(ID_Incidencia, '') IS NULL OR s.ID_Incidencia = TRIM(ID_Incidencia))
     AND (ID_Estatus IS NULL OR s.ID_Estatus = ID_Estatus)
     AND (ID_PersonaOperador IS NULL OR s.ID_PersonaOperador = ID_PersonaOperador)
     AND (FechaInicio IS NULL OR s.Sds_FechaRegistro >= STR_TO_DATE(FechaInicio, '%Y%m%d'))
     AND (FechaTermino IS NULL OR s.Sds_FechaRegistro < STR_TO_DATE(FechaTermino, '%Y%m%d') + INTERVAL 1 DAY)
   ORDER BY s.Sds_FechaRegistro DESC;
END //
DELIMITER ;

-- The entities whose tickets the AX jobs send, as each account sees them (see db/FH_ADS/800_ax.sql).
INSERT IGNORE INTO MELVIFEN_PersonaEntidad (ID_PersonaEntidad, Pem_Nombre, Pem_RazonSocial, Pem_Alias, Pem_BaseDatos, Pem_Servidor)
VALUES (2899, 'Ocurre', 'Ocurre', 'OCURRE', 'FH_TALRANO', '127.0.0.1'),
       (2921, 'Entidad 2921', 'Entidad 2921', 'E2921', 'FH_TALRANO', '127.0.0.1');

-- A ticket's guide to send to AX: header columns repeated on each control (detail) row, values as text.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IncidenciaGUIACabConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IncidenciaGUIACabConsulta(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT g.Factura, g.ClaveCliente, g.Destino, DATE_FORMAT(g.Gui_Fecha, '%Y-%m-%d') AS FechaGUIA, DATE_FORMAT(g.Gui_Fecha, '%H:%i') AS HoraGUIA,
         g.Gui_AxRecID AS RecIDPadre, g.No_Guia, c.Referencia, IFNULL(CAST(c.Pedimento AS CHAR), '') AS Pedimento, IFNULL(c.Aduana, '') AS Aduana,
         IFNULL(CAST(c.Peso AS CHAR), '') AS Peso, IFNULL(CAST(c.Bultos AS CHAR), '') AS Bultos, IFNULL(CAST(c.Alto AS CHAR), '') AS Alto,
         IFNULL(CAST(c.Largo AS CHAR), '') AS Largo, IFNULL(CAST(c.Ancho AS CHAR), '') AS Ancho, CAST(c.Osc_AxRecID AS CHAR) AS RecID,
         c.ID_OrdenSalidaRelacionControles
    FROM MELVIFEN_OrdenSalidaGuia g
    JOIN MELVIFEN_OrdenSalidaRelacionControles c ON c.ID_Incidencia = g.ID_Incidencia
   WHERE g.ID_Incidencia = TRIM(ID_Incidencia)
   ORDER BY c.ID_OrdenSalidaRelacionControles;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidaRegistraFechaEnvioAx;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidaRegistraFechaEnvioAx(IN ID_Incidencia VARCHAR(30), IN RecID INT)
BEGIN
  DECLARE n INT;
  UPDATE MELVIFEN_OrdenSalidaGuia g SET g.Gui_FechaEnvioAx = NOW(), g.Gui_AxRecID = IFNULL(RecID, g.Gui_AxRecID)
   WHERE g.ID_Incidencia = TRIM(ID_Incidencia);
  SET n = ROW_COUNT();
  SELECT IF(n > 0, 0, 1) AS Error, IF(n > 0, '', 'La guía no existe.') AS ErrorDesc;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidaRegistraFechaEnvioControlAx;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidaRegistraFechaEnvioControlAx(IN ID_OrdenSalidaRelacionControles INT, IN RecID INT)
BEGIN
  DECLARE n INT;
  UPDATE MELVIFEN_OrdenSalidaRelacionControles c SET c.Osc_FechaEnvioAx = NOW(), c.Osc_AxRecID = IFNULL(RecID, c.Osc_AxRecID)
   WHERE c.ID_OrdenSalidaRelacionControles = ID_OrdenSalidaRelacionControles;
  SET n = ROW_COUNT();
  SELECT IF(n > 0, 0, 1) AS Error, IF(n > 0, '', 'El control no existe.') AS ErrorDesc;
END //
DELIMITER ;

-- Whether a ticket still has controls not sent to AX (1) or not (0).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Controles_DebeEnviar;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Controles_DebeEnviar(IN ID_Incidencia VARCHAR(30), IN DevuelveSet INT)
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM MELVIFEN_OrdenSalidaRelacionControles c WHERE c.ID_Incidencia = TRIM(ID_Incidencia) AND c.Osc_FechaEnvioAx IS NULL), 1, 0) AS DebeEnviar;
END //
DELIMITER ;

-- The controls of a ticket (@TIPO = 3), for clsMELVIFEN_Ax_Controles.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidarelacioncontroles;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidarelacioncontroles(IN TIPO INT, IN TICKET VARCHAR(30))
BEGIN
  SELECT c.ID_OrdenSalidaRelacionControles, c.Referencia, c.Pedimento, IFNULL(c.Aduana, '') AS Aduana, IFNULL(CAST(c.Peso AS CHAR), '') AS Peso, c.Bultos,
         IFNULL(CAST(c.Alto AS CHAR), '') AS Alto, IFNULL(CAST(c.Largo AS CHAR), '') AS Largo, IFNULL(CAST(c.Ancho AS CHAR), '') AS Ancho
    FROM MELVIFEN_OrdenSalidaRelacionControles c
   WHERE c.ID_Incidencia = TRIM(TICKET)
   ORDER BY c.ID_OrdenSalidaRelacionControles;
END //
DELIMITER ;
