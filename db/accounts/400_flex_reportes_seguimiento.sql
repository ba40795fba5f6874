-- WMSm Excel reports (MELVIFEN_Prc_GeneraExcel fed by the homes), the e-mail of a report
-- (ClsUtilities.EnviaReporte) and the ticket / suitcase tracking pages (clsFHL_Prc_Seguimiento)
-- in every account database.

-- Tables. Each belongs to its catalog's or process's own file in db/accounts/tables/, which the
-- loader runs first; the CREATEs here only stand in when this script runs without them, and the
-- ALTERs add the columns these procedures read.
CREATE TABLE IF NOT EXISTS FHL_Producto (ID_Producto INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE FHL_Producto
  ADD COLUMN IF NOT EXISTS ID_Estatus        INT NOT NULL DEFAULT 1,
  ADD COLUMN IF NOT EXISTS Prd_ClaveProducto VARCHAR(50) NULL,
  ADD COLUMN IF NOT EXISTS Prd_Descripcion   VARCHAR(250) NULL;
CREATE TABLE IF NOT EXISTS FHL_Inventario (ID_Inventario INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE FHL_Inventario
  ADD COLUMN IF NOT EXISTS ID_Almacen         INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Producto        INT NULL,
  ADD COLUMN IF NOT EXISTS Inv_Lote           VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Inv_Cantidad       DECIMAL(18,4) NOT NULL DEFAULT 0,
  ADD COLUMN IF NOT EXISTS Inv_FechaCaducidad DATETIME NULL;           -- the lot's expiry date
CREATE TABLE IF NOT EXISTS FHL_OrdenSalida (ID_Incidencia VARCHAR(30) NOT NULL PRIMARY KEY);
ALTER TABLE FHL_OrdenSalida
  ADD COLUMN IF NOT EXISTS ID_PersonaUsuario                 INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Estatus                        INT NULL,
  ADD COLUMN IF NOT EXISTS ID_ProcedimientoAlmacen           INT NULL,
  ADD COLUMN IF NOT EXISTS ID_ProcedimientoDistribucion      INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioClienteDestino   INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioDireccionDestino INT NULL,
  ADD COLUMN IF NOT EXISTS Osa_Referencia                    VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_ContactoEntrega               VARCHAR(150) NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaCompromisoInicio         DATETIME NULL,
  ADD COLUMN IF NOT EXISTS Osa_Bultos                        INT NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaRegistro                 DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP;
CREATE TABLE IF NOT EXISTS FHL_OrdenSalidaDetalle (ID_OrdenSalidaDetalle INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE FHL_OrdenSalidaDetalle
  ADD COLUMN IF NOT EXISTS ID_Incidencia     VARCHAR(30) NULL,
  ADD COLUMN IF NOT EXISTS ID_Producto       INT NULL,
  ADD COLUMN IF NOT EXISTS Osd_Cantidad      DECIMAL(18,4) NOT NULL DEFAULT 0,
  ADD COLUMN IF NOT EXISTS Osd_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP;
-- a ticket's status history: one row per process it went through
CREATE TABLE IF NOT EXISTS MELVIFEN_IncidenciaDetalle (ID_IncidenciaDetalle INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE MELVIFEN_IncidenciaDetalle
  ADD COLUMN IF NOT EXISTS ID_Incidencia     VARCHAR(30) NULL,
  ADD COLUMN IF NOT EXISTS ID_Proceso        INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Estatus        INT NOT NULL DEFAULT 1,
  ADD COLUMN IF NOT EXISTS Ide_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP;
CREATE TABLE IF NOT EXISTS MELVIFEN_EntidadNegocio (ID_EntidadNegocio INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE MELVIFEN_EntidadNegocio ADD COLUMN IF NOT EXISTS Ene_RazonSocial VARCHAR(250) NULL;
CREATE TABLE IF NOT EXISTS MELVIFEN_EntidadNegocioDireccion (ID_EntidadNegocioDireccion INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE MELVIFEN_EntidadNegocioDireccion
  ADD COLUMN IF NOT EXISTS End_Calle VARCHAR(250) NULL,
  ADD COLUMN IF NOT EXISTS End_CP    VARCHAR(10) NULL;
CREATE TABLE IF NOT EXISTS FHL_Estatus (ID_Estatus INT NOT NULL PRIMARY KEY, Est_Nombre VARCHAR(100) NOT NULL);
CREATE TABLE IF NOT EXISTS FHL_GestionParametro (ID_GestionParametro INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE FHL_GestionParametro
  ADD COLUMN IF NOT EXISTS Pag_Parametro VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Pag_Valor     VARCHAR(500) NULL;

-- T-SQL's LEN(text) (length without trailing blanks), which ClsUtilities.EnviaNotificacion sends
-- as given: select pag_valor from fhl_gestionparametro where ... len(rtrim(pag_valor))>0
DROP FUNCTION IF EXISTS len;
CREATE FUNCTION len(s LONGTEXT) RETURNS INT DETERMINISTIC RETURN CHAR_LENGTH(RTRIM(s));

-- EXEC sp_MELVIFEN_Rpt_CaducidadProductos (MELVIFEN_InicioWMS "Caducidades" → GeneraExcel,
-- template informes/<account>/MELVIFEN_Rpt_Caducidades.xls, table DIS): the stock that has an
-- expiry date, soonest first.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Rpt_CaducidadProductos;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Rpt_CaducidadProductos()
BEGIN
  SELECT p.Prd_ClaveProducto AS ClaveProducto, p.Prd_Descripcion AS Descripcion, i.Inv_Lote AS Lote,
         i.Inv_Cantidad AS Cantidad, i.Inv_FechaCaducidad AS FechaCaducidad,
         DATEDIFF(i.Inv_FechaCaducidad, CURDATE()) AS DiasParaCaducar
  FROM FHL_Inventario i
  JOIN FHL_Producto p ON p.ID_Producto = i.ID_Producto
  WHERE i.Inv_FechaCaducidad IS NOT NULL AND i.Inv_Cantidad > 0
  ORDER BY i.Inv_FechaCaducidad, p.Prd_ClaveProducto;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_ReporteTicketsMobil @ID_PersonaUsuario = n (MELVIFEN_InicioWMSTalraNo →
-- GeneraExcel, template informes/<account>/TicketsGenerados.xls, table OSDM): the tickets the
-- user generated, newest first (NULL = every user's).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ReporteTicketsMobil;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ReporteTicketsMobil(IN ID_PersonaUsuario INT)
BEGIN
  SELECT o.ID_Incidencia AS Ticket, o.Osa_Referencia AS Referencia, o.Osa_FechaRegistro AS FechaRegistro,
         e.Est_Nombre AS Estatus, en.Ene_RazonSocial AS Destino, o.Osa_ContactoEntrega AS Contacto,
         o.Osa_FechaCompromisoInicio AS FechaEntrega, o.Osa_Bultos AS Bultos
  FROM FHL_OrdenSalida o
  LEFT JOIN FHL_Estatus e ON e.ID_Estatus = o.ID_Estatus
  LEFT JOIN MELVIFEN_EntidadNegocio en ON en.ID_EntidadNegocio = o.ID_EntidadNegocioClienteDestino
  WHERE ID_PersonaUsuario IS NULL OR o.ID_PersonaUsuario = ID_PersonaUsuario
  ORDER BY o.Osa_FechaRegistro DESC, o.ID_Incidencia;
END //
DELIMITER ;

-- EXec sp_FHL_ParametrosCorreo (ClsUtilities.EnviaNotificacion): the mail server settings. The
-- server is the account's ID_ServidorCorreo parameter (127.0.0.1), the port the SMTP stand-in's
-- (stubs/Smtp, which writes each message to a folder: Mono's SmtpClient ignores Web.config's
-- pickup folder); no login.
DROP PROCEDURE IF EXISTS sp_FHL_ParametrosCorreo;
DELIMITER //
CREATE PROCEDURE sp_FHL_ParametrosCorreo()
BEGIN
  SELECT 'notificaciones@localhost' AS UsuarioMensaje,
         IFNULL((SELECT TRIM(g.Pag_Valor) FROM FHL_GestionParametro g
                 WHERE g.Pag_Parametro = 'ID_ServidorCorreo' LIMIT 1), '127.0.0.1') AS Servidor,
         '' AS Usuario, '' AS Password, 2525 AS PuertoSMTP;
END //
DELIMITER ;

-- exec sp_FHL_ConsultaTicket '<ID_Incidencia>' (MELVIFEN_PrcSeguimientoGuias): the ticket's
-- header columns (read from the first row) with its status history, one row per process, oldest
-- first. No row when the ticket does not exist.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaTicket;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaTicket(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT o.ID_Incidencia, o.Osa_Referencia AS inc_identificador, o.Osa_ContactoEntrega AS osa_contactoEntrega,
         o.Osa_FechaCompromisoInicio AS osa_fechacompromisoinicio, en.Ene_RazonSocial,
         pa.Pro_Nombre, pd.Pro_Nombre AS ServicioD,
         CONCAT_WS(', ', d.End_Calle, d.End_CP) AS Direccion,
         pr.Prc_Nombre AS Proceso, e.Est_Nombre AS Estatus,
         IFNULL(h.Ide_FechaRegistro, o.Osa_FechaRegistro) AS Fecha
  FROM FHL_OrdenSalida o
  LEFT JOIN MELVIFEN_EntidadNegocio en ON en.ID_EntidadNegocio = o.ID_EntidadNegocioClienteDestino
  LEFT JOIN MELVIFEN_EntidadNegocioDireccion d ON d.ID_EntidadNegocioDireccion = o.ID_EntidadNegocioDireccionDestino
  LEFT JOIN FH_ADS.FHL_Procedimiento pa ON pa.ID_Procedimiento = o.ID_ProcedimientoAlmacen
  LEFT JOIN FH_ADS.FHL_Procedimiento pd ON pd.ID_Procedimiento = o.ID_ProcedimientoDistribucion
  LEFT JOIN MELVIFEN_IncidenciaDetalle h ON h.ID_Incidencia = o.ID_Incidencia
  LEFT JOIN FH_ADS.FHL_Proceso pr ON pr.ID_Proceso = h.ID_Proceso
  LEFT JOIN FHL_Estatus e ON e.ID_Estatus = IFNULL(h.ID_Estatus, o.ID_Estatus)
  WHERE o.ID_Incidencia = TRIM(ID_Incidencia)
  ORDER BY Fecha, h.ID_IncidenciaDetalle;
END //
DELIMITER ;

-- exec sp_FHL_CargaMaletasDisponibles (MELVIFEN_SeguimientoMaletas' list): the active products
-- (the suitcases), text Maleta, value ID_Producto.
DROP PROCEDURE IF EXISTS sp_FHL_CargaMaletasDisponibles;
DELIMITER //
CREATE PROCEDURE sp_FHL_CargaMaletasDisponibles()
BEGIN
  SELECT p.ID_Producto, CONCAT_WS(' - ', p.Prd_ClaveProducto, p.Prd_Descripcion) AS Maleta
  FROM FHL_Producto p
  WHERE p.ID_Estatus = 1
  ORDER BY p.Prd_ClaveProducto;
END //
DELIMITER ;

-- exec sp_FHL_SegumientoMobilTicketMaleta '<ID_Incidencia>' ,'<ID_Producto>'
-- (MELVIFEN_SeguimientoMaletas): the suitcase on the ticket, with the ticket's header columns and
-- status history as sp_FHL_ConsultaTicket, plus Error 0; or one row with Error 1 and DesError
-- when the ticket does not exist or does not carry that suitcase.
DROP PROCEDURE IF EXISTS sp_FHL_SegumientoMobilTicketMaleta;
DELIMITER //
CREATE PROCEDURE sp_FHL_SegumientoMobilTicketMaleta(IN ID_Incidencia VARCHAR(30), IN Maleta VARCHAR(30))
BEGIN
  DECLARE vTicket VARCHAR(30) DEFAULT TRIM(ID_Incidencia);
  DECLARE vMaleta INT DEFAULT CAST(NULLIF(TRIM(Maleta), '') AS INT);
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = vTicket) THEN
    SELECT 1 AS Error, CONCAT('No existe el ticket ', vTicket) AS DesError;
  ELSEIF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalidaDetalle od WHERE od.ID_Incidencia = vTicket AND od.ID_Producto = vMaleta) THEN
    SELECT 1 AS Error, CONCAT('La maleta seleccionada no viene en el ticket ', vTicket) AS DesError;
  ELSE
    SELECT 0 AS Error, '' AS DesError, o.ID_Incidencia, o.Osa_Referencia AS inc_identificador,
           o.Osa_ContactoEntrega AS osa_contactoEntrega, o.Osa_FechaCompromisoInicio AS osa_fechacompromisoinicio,
           en.Ene_RazonSocial, pa.Pro_Nombre, pd.Pro_Nombre AS ServicioD,
           CONCAT_WS(', ', d.End_Calle, d.End_CP) AS Direccion,
           CONCAT_WS(' - ', p.Prd_ClaveProducto, p.Prd_Descripcion) AS Maleta, m.Cantidad,
           pr.Prc_Nombre AS Proceso, e.Est_Nombre AS Estatus,
           IFNULL(h.Ide_FechaRegistro, o.Osa_FechaRegistro) AS Fecha
    FROM FHL_OrdenSalida o
    JOIN (SELECT od.ID_Producto, SUM(od.Osd_Cantidad) AS Cantidad FROM FHL_OrdenSalidaDetalle od
          WHERE od.ID_Incidencia = vTicket AND od.ID_Producto = vMaleta GROUP BY od.ID_Producto) m
    LEFT JOIN FHL_Producto p ON p.ID_Producto = m.ID_Producto
    LEFT JOIN MELVIFEN_EntidadNegocio en ON en.ID_EntidadNegocio = o.ID_EntidadNegocioClienteDestino
    LEFT JOIN MELVIFEN_EntidadNegocioDireccion d ON d.ID_EntidadNegocioDireccion = o.ID_EntidadNegocioDireccionDestino
    LEFT JOIN FH_ADS.FHL_Procedimiento pa ON pa.ID_Procedimiento = o.ID_ProcedimientoAlmacen
    LEFT JOIN FH_ADS.FHL_Procedimiento pd ON pd.ID_Procedimiento = o.ID_ProcedimientoDistribucion
    LEFT JOIN MELVIFEN_IncidenciaDetalle h ON h.ID_Incidencia = o.ID_Incidencia
    LEFT JOIN FH_ADS.FHL_Proceso pr ON pr.ID_Proceso = h.ID_Proceso
    LEFT JOIN FHL_Estatus e ON e.ID_Estatus = IFNULL(h.ID_Estatus, o.ID_Estatus)
    WHERE o.ID_Incidencia = vTicket
    ORDER BY Fecha, h.ID_IncidenciaDetalle;
  END IF;
END //
DELIMITER ;
