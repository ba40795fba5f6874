-- Reports and file output: appointment (cita) files, BCD files, EDI 944/945 and their
-- registration, Docufy documents of a ticket.

-- EXEC sp_MELVIFEN_OrdenSalida_Cita_Secciones_Consulta @Ocd_ClaveEntrega: the sections (E850_REF_REF02) of a delivery key.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_Cita_Secciones_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_Cita_Secciones_Consulta(IN Ocd_ClaveEntrega VARCHAR(50))
BEGIN
  SELECT DISTINCT c.E850_REF_REF02 FROM MELVIFEN_OrdenSalidaCitaDetalle c
   WHERE c.Ocd_ClaveEntrega = Ocd_ClaveEntrega ORDER BY c.E850_REF_REF02;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_RPT_OrdenSalida_Cita @Ocd_ClaveEntrega, @E850_REF_REF02: the lines of one section's file (column 0).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RPT_OrdenSalida_Cita;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RPT_OrdenSalida_Cita(IN Ocd_ClaveEntrega VARCHAR(50), IN E850_REF_REF02 VARCHAR(50))
BEGIN
  SELECT c.Ocd_Texto FROM MELVIFEN_OrdenSalidaCitaDetalle c
   WHERE c.Ocd_ClaveEntrega = Ocd_ClaveEntrega
     AND (c.E850_REF_REF02 = E850_REF_REF02 OR (E850_REF_REF02 IS NULL AND IFNULL(c.E850_REF_REF02, '') = ''))
   ORDER BY c.Ocd_Renglon, c.ID_OrdenSalidaCitaDetalle;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_RPT_OrdenEntrada_BCD @ID_Incidencia: the BCD file of a receipt, a header line then one line a product.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RPT_OrdenEntrada_BCD;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RPT_OrdenEntrada_BCD(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT CONCAT('H|', e.ID_Incidencia, '|', IFNULL(e.Oen_Referencia, ''), '|', DATE_FORMAT(IFNULL(e.Oen_FechaAfectacion, e.Oen_FechaRegistro), '%Y%m%d')) AS Linea
    FROM FHL_OrdenEntrada e WHERE e.ID_Incidencia = ID_Incidencia;
  SELECT CONCAT('D|', IFNULL(p.Prd_ClaveProducto, d.ID_Producto), '|', IFNULL(d.Oed_Lote, ''), '|',
                TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(IFNULL(d.Oed_CantidadRecibida, 0) AS CHAR)))) AS Linea
    FROM FHL_OrdenEntradaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
   WHERE d.ID_Incidencia = ID_Incidencia ORDER BY d.ID_OrdenEntradaDetalle;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_RPT_OrdenSalida_BCD @ID_Incidencia: the BCD file of an outbound order.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RPT_OrdenSalida_BCD;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RPT_OrdenSalida_BCD(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT CONCAT('H|', s.ID_Incidencia, '|', IFNULL(s.Osa_Referencia, ''), '|', DATE_FORMAT(IFNULL(s.Osa_FechaAfectacion, s.Osa_FechaRegistro), '%Y%m%d')) AS Linea
    FROM FHL_OrdenSalida s WHERE s.ID_Incidencia = ID_Incidencia;
  SELECT CONCAT('D|', IFNULL(p.Prd_ClaveProducto, d.ID_Producto), '|',
                TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(IFNULL(d.Osd_Cantidad, 0) AS CHAR)))) AS Linea
    FROM FHL_OrdenSalidaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
   WHERE d.ID_Incidencia = ID_Incidencia ORDER BY d.ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_OrdenEntrada_EDI_944_DebeGenerar @ID_Incidencia: Error 0 when the receipt is posted and has no 944 yet.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenEntrada_EDI_944_DebeGenerar;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenEntrada_EDI_944_DebeGenerar(IN ID_Incidencia VARCHAR(30))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenEntrada e WHERE e.ID_Incidencia = ID_Incidencia AND e.ID_Estatus = 2) THEN
    SELECT 1 AS Error, 'La orden de entrada no está afectada; no se genera 944.' AS ErrorDesc;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_EDI_Saliente x WHERE x.ID_Incidencia = ID_Incidencia AND x.ID_Edi_GrupoSegmento = 10) THEN
    SELECT 1 AS Error, 'El 944 de la orden de entrada ya fue generado.' AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_OrdenSalida_EDI_945_DebeGenerar @ID_Incidencia: Error 0 when the outbound order is posted and has no 945 yet.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_EDI_945_DebeGenerar;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_EDI_945_DebeGenerar(IN ID_Incidencia VARCHAR(30))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalida s WHERE s.ID_Incidencia = ID_Incidencia AND s.ID_Estatus = 2) THEN
    SELECT 1 AS Error, 'La orden de salida no está afectada; no se genera 945.' AS ErrorDesc;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_EDI_Saliente x WHERE x.ID_Incidencia = ID_Incidencia AND x.ID_Edi_GrupoSegmento = 11) THEN
    SELECT 1 AS Error, 'El 945 de la orden de salida ya fue generado.' AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_OrdenEntrada_EDI_944 @ID_Incidencia: the 944 (warehouse stock transfer receipt advice) segments, one a row.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenEntrada_EDI_944;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenEntrada_EDI_944(IN ID_Incidencia VARCHAR(30))
BEGIN
  DECLARE vLineas INT;
  DECLARE vTotal DECIMAL(18,4);
  SELECT COUNT(*), IFNULL(SUM(d.Oed_CantidadRecibida), 0) INTO vLineas, vTotal FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Incidencia = ID_Incidencia;
  SELECT 'ST*944*0001' AS Segmento
  UNION ALL SELECT CONCAT('W17*F*', DATE_FORMAT(IFNULL(e.Oen_FechaAfectacion, e.Oen_FechaRegistro), '%Y%m%d'), '*', e.ID_Incidencia, '*', IFNULL(e.Oen_Referencia, ''))
    FROM FHL_OrdenEntrada e WHERE e.ID_Incidencia = ID_Incidencia;
  SELECT CONCAT('W07*', TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(IFNULL(d.Oed_CantidadRecibida, 0) AS CHAR))), '*EA**VN*', IFNULL(p.Prd_ClaveProducto, d.ID_Producto)) AS Segmento
    FROM FHL_OrdenEntradaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
   WHERE d.ID_Incidencia = ID_Incidencia ORDER BY d.ID_OrdenEntradaDetalle;
  SELECT CONCAT('W14*', TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(vTotal AS CHAR)))) AS Segmento
  UNION ALL SELECT CONCAT('SE*', vLineas + 4, '*0001');
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_OrdenSalida_EDI_945 @ID_Incidencia: the 945 (warehouse shipping advice) segments, one a row.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_EDI_945;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_EDI_945(IN ID_Incidencia VARCHAR(30))
BEGIN
  DECLARE vLineas INT;
  DECLARE vTotal DECIMAL(18,4);
  SELECT COUNT(*), IFNULL(SUM(d.Osd_Cantidad), 0) INTO vLineas, vTotal FROM FHL_OrdenSalidaDetalle d WHERE d.ID_Incidencia = ID_Incidencia;
  SELECT 'ST*945*0001' AS Segmento
  UNION ALL SELECT CONCAT('W06*N*', s.ID_Incidencia, '*', DATE_FORMAT(IFNULL(s.Osa_FechaAfectacion, s.Osa_FechaRegistro), '%Y%m%d'), '*', IFNULL(s.Osa_Referencia, ''))
    FROM FHL_OrdenSalida s WHERE s.ID_Incidencia = ID_Incidencia;
  SELECT CONCAT('W12*CC*', q, '*', q, '*0*EA**VN*', clave) AS Segmento
    FROM (SELECT TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(IFNULL(d.Osd_Cantidad, 0) AS CHAR))) AS q,
                 IFNULL(p.Prd_ClaveProducto, d.ID_Producto) AS clave, d.ID_OrdenSalidaDetalle AS id
            FROM FHL_OrdenSalidaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
           WHERE d.ID_Incidencia = ID_Incidencia) x ORDER BY x.id;
  SELECT CONCAT('W03*', TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(vTotal AS CHAR)))) AS Segmento
  UNION ALL SELECT CONCAT('SE*', vLineas + 4, '*0001');
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_EDI_Saliente @ID_EDI_Saliente, @ID_Edi_GrupoSegmento, ...: registers (or updates) an outgoing EDI file.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EDI_Saliente;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EDI_Saliente(IN ID_EDI_Saliente INT, IN ID_Edi_GrupoSegmento INT, IN ID_Incidencia VARCHAR(30),
  IN ID_Estatus INT, IN ID_PersonaUsuario INT,
  IN Eds_ISA01 VARCHAR(50), IN Eds_ISA02 VARCHAR(50), IN Eds_ISA03 VARCHAR(50), IN Eds_ISA04 VARCHAR(50),
  IN Eds_ISA05 VARCHAR(50), IN Eds_ISA06 VARCHAR(50), IN Eds_ISA07 VARCHAR(50), IN Eds_ISA08 VARCHAR(50),
  IN Eds_ISA09 VARCHAR(50), IN Eds_ISA10 VARCHAR(50), IN Eds_ISA11 VARCHAR(50), IN Eds_ISA12 VARCHAR(50),
  IN Eds_ISA13 VARCHAR(50), IN Eds_ISA14 VARCHAR(50), IN Eds_ISA15 VARCHAR(50), IN Eds_ISA16 VARCHAR(50),
  IN Eds_GS01 VARCHAR(50), IN Eds_GS02 VARCHAR(50), IN Eds_GS03 VARCHAR(50), IN Eds_GS04 VARCHAR(50),
  IN Eds_GS05 VARCHAR(50), IN Eds_GS06 VARCHAR(50), IN Eds_GS07 VARCHAR(50), IN Eds_GS08 VARCHAR(50),
  IN Eds_ST01 VARCHAR(50), IN Eds_ST02 VARCHAR(50), IN Eds_SE01 VARCHAR(50), IN Eds_SE02 VARCHAR(50),
  IN Eds_GE01 VARCHAR(50), IN Eds_GE02 VARCHAR(50), IN Eds_IEA01 VARCHAR(50), IN Eds_IEA02 VARCHAR(50),
  IN Eds_NombreArchivoEdi VARCHAR(260), IN Eds_NombreArchivoXml VARCHAR(260))
proc: BEGIN
  DECLARE vId INT;
  IF IFNULL(ID_Incidencia, '') = '' OR ID_Edi_GrupoSegmento IS NULL THEN
    SELECT 1 AS Error, 'Falta el ticket o el grupo de segmentos del EDI saliente.' AS ErrorDesc, 0 AS ID_EDI_Saliente;
    LEAVE proc;
  END IF;
  IF ID_EDI_Saliente IS NULL THEN
    INSERT INTO MELVIFEN_EDI_Saliente (ID_Edi_GrupoSegmento, ID_Incidencia, ID_Estatus, ID_PersonaUsuario,
      Eds_ISA01, Eds_ISA02, Eds_ISA03, Eds_ISA04, Eds_ISA05, Eds_ISA06, Eds_ISA07, Eds_ISA08, Eds_ISA09, Eds_ISA10, Eds_ISA11, Eds_ISA12,
      Eds_ISA13, Eds_ISA14, Eds_ISA15, Eds_ISA16, Eds_GS01, Eds_GS02, Eds_GS03, Eds_GS04, Eds_GS05, Eds_GS06, Eds_GS07, Eds_GS08,
      Eds_ST01, Eds_ST02, Eds_SE01, Eds_SE02, Eds_GE01, Eds_GE02, Eds_IEA01, Eds_IEA02, Eds_NombreArchivoEdi, Eds_NombreArchivoXml)
    VALUES (ID_Edi_GrupoSegmento, ID_Incidencia, IFNULL(ID_Estatus, 1), ID_PersonaUsuario,
      Eds_ISA01, Eds_ISA02, Eds_ISA03, Eds_ISA04, Eds_ISA05, Eds_ISA06, Eds_ISA07, Eds_ISA08, Eds_ISA09, Eds_ISA10, Eds_ISA11, Eds_ISA12,
      Eds_ISA13, Eds_ISA14, Eds_ISA15, Eds_ISA16, Eds_GS01, Eds_GS02, Eds_GS03, Eds_GS04, Eds_GS05, Eds_GS06, Eds_GS07, Eds_GS08,
      Eds_ST01, Eds_ST02, Eds_SE01, Eds_SE02, Eds_GE01, Eds_GE02, Eds_IEA01, Eds_IEA02, Eds_NombreArchivoEdi, Eds_NombreArchivoXml);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_EDI_Saliente x SET x.ID_Estatus = IFNULL(ID_Estatus, x.ID_Estatus),
      x.Eds_NombreArchivoEdi = IFNULL(Eds_NombreArchivoEdi, x.Eds_NombreArchivoEdi),
      x.Eds_NombreArchivoXml = IFNULL(Eds_NombreArchivoXml, x.Eds_NombreArchivoXml)
     WHERE x.ID_EDI_Saliente = ID_EDI_Saliente;
    SET vId = ID_EDI_Saliente;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_EDI_Saliente;
END //
DELIMITER ;

-- execute sp_MELVIFEN_DocufyDocumento 0, '<ID_incidencia>', '<ID_incidenciaDocumento>': the ticket's documents in Docufy
-- (keywords ending with "|<ticket>|"), one document when the second value names its Docufy ID.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_DocufyDocumento;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_DocufyDocumento(IN Tipo INT, IN ID_Incidencia VARCHAR(30), IN ID_IncidenciaDocumento VARCHAR(30))
BEGIN
  SELECT d.keywords AS Doc, CONCAT(RTRIM(REPLACE(IFNULL(d.VirtualPath, ''), './', '')), IFNULL(d.path, '')) AS Ruta, d.Creation_date,
         REPLACE(d.title, 'Dictamen ', '') AS doctype, '' AS Dummy, d.doctype AS TipoDoc, d.format, ID_Incidencia AS Ticket, d.ID
    FROM docufy.DOCUMENTS d
   WHERE RTRIM(d.keywords) LIKE CONCAT('%|', ID_Incidencia, '|')
     AND (IFNULL(ID_IncidenciaDocumento, '') IN ('', '0') OR d.ID = ID_IncidenciaDocumento)
   ORDER BY d.Creation_date DESC;
END //
DELIMITER ;
