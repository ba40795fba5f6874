-- 3B3 v11.01 (clsMELVIFEN_B2B_3b3_v11_01.Genera3b3) and the outgoing XML register (clsMELVIFEN_XML_Saliente).

-- The ticket's identifier (the 3B3 order number).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Incidencia_Info;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Incidencia_Info(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT i.ID_Incidencia, IFNULL(NULLIF(i.Inc_Referencia, ''), i.ID_Incidencia) AS Inc_Identificador
  FROM MELVIFEN_Incidencia i WHERE i.ID_Incidencia = ID_Incidencia;
END //
DELIMITER ;

-- A new 3B3 header for the ticket, carrier and status: the document, the two partners and the shipment fields.
DROP PROCEDURE IF EXISTS Sp_B2B3B3_V11_01;
DELIMITER //
CREATE PROCEDURE Sp_B2B3B3_V11_01(IN Id_Entidad INT, IN ID_Incidencia INT, IN ID_Carrier INT, IN ID_B2B_ShipmentStatus INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vId INT;
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Incidencia i WHERE i.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error, 'La incidencia no existe.' AS ErrorDesc, 0 AS ID_B2B_3B3_Cab;
  ELSEIF NOT EXISTS (SELECT 1 FROM B2B_ShipmentStatus s WHERE s.ID_B2B_ShipmentStatus = ID_B2B_ShipmentStatus) THEN
    SELECT 1 AS Error, 'El estatus de embarque no existe.' AS ErrorDesc, 0 AS ID_B2B_3B3_Cab;
  ELSE
    INSERT INTO B2B_3B3CAB (ID_Incidencia, ID_Carrier, ID_B2B_ShipmentStatus, ID_PersonaUsuario,
      C3B3_DocRegId, C3B3_DocPipId, C3B3_DocFunCode, C3B3_DocDateTime, C3B3_DocDocVersion,
      C3B3_F_RRegId, C3B3_F_RClassCode, C3B3_F_RPartnerId, C3B3_F_RPartnerName, C3B3_F_RChainCode, C3B3_F_RPartClassCode,
      C3B3_T_RRegId, C3B3_T_RClassCode, C3B3_T_RPartnerId, C3B3_T_RPartnerName, C3B3_T_RChainCode, C3B3_T_RPartClassCode,
      C3B3_SSHRegId, C3B3_SSHMessageDate, C3B3_SSHOrderNumber, C3B3_SSHSignature, C3B3_SSHScacCode,
      C3B3_SSHDateTimeEvent, C3B3_SSHDateTimeEvent_GMT, C3B3_SSHShipCode, C3B3_SSHShipDescription, C3B3_SSHShipReporting, C3B3_SSHShipType)
    SELECT i.ID_Incidencia, ID_Carrier, s.ID_B2B_ShipmentStatus, ID_PersonaUsuario,
      'DOC', '3B3', 'Request', NOW(), 'V11.01',
      'F_R', 'Shipper', 'MELVIFEN', 'MELVIFEN', 'Logistics', 'Carrier',
      'T_R', 'Shipper', 'CALRANEX', 'CALRANEX', 'Logistics', 'Shipper',
      'SSH', NOW(), IFNULL(NULLIF(i.Inc_Referencia, ''), i.ID_Incidencia), 'MELVIFEN',
      (SELECT c.Car_Descripcion FROM MELVIFEN_Carrier c WHERE c.id_Carrier = ID_Carrier),
      NOW(), UTC_TIMESTAMP(), s.Bsp_Clave, s.Bsp_Descripcion, 'Shipment', 'SRN'
    FROM MELVIFEN_Incidencia i JOIN B2B_ShipmentStatus s ON s.ID_B2B_ShipmentStatus = ID_B2B_ShipmentStatus
    WHERE i.ID_Incidencia = ID_Incidencia;
    SET vId = LAST_INSERT_ID();
    UPDATE B2B_3B3CAB c SET c.C3B3_DocDocId = CONCAT('3B3-', vId) WHERE c.ID_B2B_3B3_Cab = vId;
    SELECT 0 AS Error, '3B3 generado.' AS ErrorDesc, vId AS ID_B2B_3B3_Cab;
  END IF;
END //
DELIMITER ;

-- The status and dates of a 3B3 header; the registered XML when sent.
DROP PROCEDURE IF EXISTS sp_B2B_3B3CAB_Edit;
DELIMITER //
CREATE PROCEDURE sp_B2B_3B3CAB_Edit(IN ID_B2B_3B3_Cab INT, IN C3B3_SSHShipCode VARCHAR(50), IN ID_XML_Saliente INT,
  IN C3B3_SSHShipDescription VARCHAR(250), IN C3B3_SSHDateTimeEvent VARCHAR(40), IN C3B3_DocDateTime VARCHAR(40), IN C3B3_SSHMessageDate VARCHAR(40))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM B2B_3B3CAB c WHERE c.ID_B2B_3B3_Cab = ID_B2B_3B3_Cab) THEN
    SELECT 1 AS Error, 'El 3B3 no existe.' AS ErrorDesc;
  ELSE
    UPDATE B2B_3B3CAB c SET
      c.C3B3_SSHShipCode = IFNULL(C3B3_SSHShipCode, c.C3B3_SSHShipCode),
      c.C3B3_SSHShipDescription = IFNULL(C3B3_SSHShipDescription, c.C3B3_SSHShipDescription),
      c.ID_XML_Saliente = IFNULL(ID_XML_Saliente, c.ID_XML_Saliente),
      c.C3B3_SSHDateTimeEvent = IFNULL(fn_FHL_FechaTexto(C3B3_SSHDateTimeEvent), c.C3B3_SSHDateTimeEvent),
      c.C3B3_DocDateTime = IFNULL(fn_FHL_FechaTexto(C3B3_DocDateTime), c.C3B3_DocDateTime),
      c.C3B3_SSHMessageDate = IFNULL(fn_FHL_FechaTexto(C3B3_SSHMessageDate), c.C3B3_SSHMessageDate)
    WHERE c.ID_B2B_3B3_Cab = ID_B2B_3B3_Cab;
    SELECT 0 AS Error, '3B3 actualizado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Registers (or updates) an outgoing XML: its type (unless it answers an incoming one), file name and text are required. The acknowledgement of an
-- incoming XML (clsMELVIFEN_XML_Entrante.XML_Saliente_Guarda) sends only ID_XML_Entrante, the user and the text:
-- the type and the name come from the incoming row.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_XML_Saliente;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_XML_Saliente(IN ID_XML_Saliente INT, IN ID_XML_Tipo INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN Xsa_XML_ArchivoNombre VARCHAR(260), IN Xsa_XML LONGTEXT, IN Xsa_FechaGeneracionArchivo VARCHAR(40), IN Xsa_FechaEnvio VARCHAR(40),
  IN ID_XML_Entrante INT)
BEGIN
  DECLARE vId INT DEFAULT NULLIF(ID_XML_Saliente, 0);
  IF ID_XML_Entrante IS NOT NULL THEN
    SELECT IFNULL(ID_XML_Tipo, e.ID_XML_Tipo), IFNULL(Xsa_XML_ArchivoNombre, CONCAT('Resp_', e.Xen_XML_ArchivoNombre))
      INTO ID_XML_Tipo, Xsa_XML_ArchivoNombre
    FROM MELVIFEN_XML_Entrante e WHERE e.ID_XML_Entrante = ID_XML_Entrante;
  END IF;
  IF IFNULL(Xsa_XML_ArchivoNombre, '') = '' OR IFNULL(Xsa_XML, '') = '' OR (ID_XML_Tipo IS NULL AND ID_XML_Entrante IS NULL) THEN
    SELECT 1 AS Error, 'Faltan el tipo, el nombre o el contenido del XML.' AS ErrorDesc, 0 AS ID_XML_Saliente;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO MELVIFEN_XML_Saliente (ID_XML_Tipo, Xsa_XML_ArchivoNombre, Xsa_FechaRegistro) VALUES (ID_XML_Tipo, Xsa_XML_ArchivoNombre, NOW());
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE MELVIFEN_XML_Saliente x SET x.ID_XML_Tipo = ID_XML_Tipo, x.ID_PersonaUsuario = ID_PersonaUsuario, x.ID_Estatus = IFNULL(ID_Estatus, 1),
      x.Xsa_XML_ArchivoNombre = Xsa_XML_ArchivoNombre, x.Xsa_XML = Xsa_XML, x.ID_XML_Entrante = ID_XML_Entrante,
      x.Xsa_FechaGeneracionArchivo = IFNULL(fn_FHL_FechaTexto(Xsa_FechaGeneracionArchivo), NOW()),
      x.Xsa_FechaEnvio = fn_FHL_FechaTexto(Xsa_FechaEnvio)
    WHERE x.ID_XML_Saliente = vId;
    SELECT 0 AS Error, 'XML registrado.' AS ErrorDesc, vId AS ID_XML_Saliente;
  END IF;
END //
DELIMITER ;

-- Stores an incoming XML (type by its root name's catalog number when given); returns its id. A reply the partner gateway
-- gave (the FH_BOSTON posting interface sends no file name) is named by the time it arrived.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_XML_Entrante;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_XML_Entrante(IN ID_XML_Tipo INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN Xen_XML_ArchivoNombre VARCHAR(260), IN Xen_XML LONGTEXT)
BEGIN
  SET Xen_XML_ArchivoNombre = IFNULL(NULLIF(Xen_XML_ArchivoNombre, ''), CONCAT('Respuesta_', DATE_FORMAT(NOW(6), '%Y%m%d%H%i%s%f'), '.xml'));
  IF IFNULL(Xen_XML, '') = '' THEN
    SELECT 1 AS Error, 'Falta el contenido del XML.' AS ErrorDesc, 0 AS ID_XML_Entrante;
  ELSE
    INSERT INTO MELVIFEN_XML_Entrante (ID_XML_Tipo, ID_PersonaUsuario, ID_Estatus, Xen_XML_ArchivoNombre, Xen_XML, Xen_FechaRegistro)
    VALUES (ID_XML_Tipo, ID_PersonaUsuario, IFNULL(ID_Estatus, 1), Xen_XML_ArchivoNombre, Xen_XML, NOW());
    SELECT 0 AS Error, 'XML recibido.' AS ErrorDesc, LAST_INSERT_ID() AS ID_XML_Entrante;
  END IF;
END //
DELIMITER ;

-- The partner's UUID (in the incoming XML) must be an active FHL_Wst_Sesion row; returns its user.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_validaUUID;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_validaUUID(IN UUID VARCHAR(64))
BEGIN
  DECLARE vUsuario INT DEFAULT NULL;
  SELECT s.ID_PersonaUsuario INTO vUsuario FROM FHL_Wst_Sesion s WHERE s.Wst_Ses_UUID = TRIM(UUID) AND s.ID_Estatus = 1;
  IF vUsuario IS NULL THEN
    SELECT 1 AS Error, CONCAT('El UUID ', IFNULL(UUID, ''), ' no es valido.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'UUID valido.' AS ErrorDesc, vUsuario AS ID_PersonaUsuario;
  END IF;
END //
DELIMITER ;
