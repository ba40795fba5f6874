-- B2B catalogs and messages: clsMELVIFEN_B2B_PortType, clsMELVIFEN_B2B_ShipmentStatus (and their combos),
-- clsB2B_3B18_Imp_Aduana_Estatus, clsMELVIFEN_B2B_3B3_V12. Saves return Error, ErrorDesc as their last set.

DROP PROCEDURE IF EXISTS sp_B2B_PortType;
DELIMITER //
CREATE PROCEDURE sp_B2B_PortType(IN ID_B2B_PortType INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN BPT_FechaRegistro VARCHAR(40), IN BPT_Clave VARCHAR(50), IN BPT_Descripcion VARCHAR(250))
BEGIN
  DECLARE vId INT DEFAULT NULLIF(ID_B2B_PortType, 0);
  IF IFNULL(TRIM(BPT_Clave), '') = '' THEN
    SELECT 1 AS Error, 'Falta la clave del tipo de puerto.' AS ErrorDesc, 0 AS ID_B2B_PortType;
  ELSEIF EXISTS (SELECT 1 FROM B2B_PortType p WHERE p.BPT_Clave = TRIM(BPT_Clave) AND p.ID_B2B_PortType <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('La clave ', TRIM(BPT_Clave), ' ya existe.') AS ErrorDesc, 0 AS ID_B2B_PortType;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO B2B_PortType (BPT_Clave, BPT_FechaRegistro) VALUES (TRIM(BPT_Clave), IFNULL(fn_FHL_FechaTexto(BPT_FechaRegistro), NOW()));
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE B2B_PortType p SET p.BPT_Clave = TRIM(BPT_Clave), p.BPT_Descripcion = BPT_Descripcion,
      p.ID_PersonaUsuario = ID_PersonaUsuario, p.ID_Estatus = IFNULL(ID_Estatus, 1)
    WHERE p.ID_B2B_PortType = vId;
    SELECT 0 AS Error, 'Tipo de puerto guardado.' AS ErrorDesc, vId AS ID_B2B_PortType;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_B2B_PortType_Consulta;
DELIMITER //
CREATE PROCEDURE sp_B2B_PortType_Consulta(IN ID_B2B_PortType INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN BPT_FechaRegistro VARCHAR(40), IN BPT_Clave VARCHAR(50), IN BPT_Descripcion VARCHAR(250))
BEGIN
  SELECT p.ID_B2B_PortType, p.BPT_Clave, p.BPT_Descripcion, CONCAT(p.BPT_Clave, ' - ', IFNULL(p.BPT_Descripcion, '')) AS ClaveDescripcion,
         p.ID_Estatus, p.BPT_FechaRegistro
  FROM B2B_PortType p
  WHERE (ID_B2B_PortType IS NULL OR p.ID_B2B_PortType = ID_B2B_PortType)
    AND (ID_Estatus IS NULL OR p.ID_Estatus = ID_Estatus)
    AND (IFNULL(BPT_Clave, '') = '' OR p.BPT_Clave = BPT_Clave)
  ORDER BY p.BPT_Clave;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_B2B_ShipmentStatus;
DELIMITER //
CREATE PROCEDURE sp_B2B_ShipmentStatus(IN ID_B2B_ShipmentStatus INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN Bsp_FechaRegistro VARCHAR(40), IN Bsp_Clave VARCHAR(50), IN Bsp_Descripcion VARCHAR(250))
BEGIN
  DECLARE vId INT DEFAULT NULLIF(ID_B2B_ShipmentStatus, 0);
  IF IFNULL(TRIM(Bsp_Clave), '') = '' THEN
    SELECT 1 AS Error, 'Falta la clave del estatus de embarque.' AS ErrorDesc, 0 AS ID_B2B_ShipmentStatus;
  ELSEIF EXISTS (SELECT 1 FROM B2B_ShipmentStatus s WHERE s.Bsp_Clave = TRIM(Bsp_Clave) AND s.ID_B2B_ShipmentStatus <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('La clave ', TRIM(Bsp_Clave), ' ya existe.') AS ErrorDesc, 0 AS ID_B2B_ShipmentStatus;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO B2B_ShipmentStatus (Bsp_Clave, Bsp_FechaRegistro) VALUES (TRIM(Bsp_Clave), IFNULL(fn_FHL_FechaTexto(Bsp_FechaRegistro), NOW()));
      SET vId = LAST_INSERT_ID();
      UPDATE B2B_ShipmentStatus s SET s.Bsp_Orden = vId WHERE s.ID_B2B_ShipmentStatus = vId;
    END IF;
    UPDATE B2B_ShipmentStatus s SET s.Bsp_Clave = TRIM(Bsp_Clave), s.Bsp_Descripcion = Bsp_Descripcion,
      s.ID_PersonaUsuario = ID_PersonaUsuario, s.ID_Estatus = IFNULL(ID_Estatus, 1)
    WHERE s.ID_B2B_ShipmentStatus = vId;
    SELECT 0 AS Error, 'Estatus de embarque guardado.' AS ErrorDesc, vId AS ID_B2B_ShipmentStatus;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_B2B_ShipmentStatus_Consulta;
DELIMITER //
CREATE PROCEDURE sp_B2B_ShipmentStatus_Consulta(IN ID_B2B_ShipmentStatus INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN Bsp_FechaRegistro VARCHAR(40), IN Bsp_Clave VARCHAR(50), IN Bsp_Descripcion VARCHAR(250))
BEGIN
  SELECT s.ID_B2B_ShipmentStatus, s.Bsp_Clave, s.Bsp_Descripcion, CONCAT(s.Bsp_Clave, ' - ', IFNULL(s.Bsp_Descripcion, '')) AS ClaveDescripcion,
         s.ID_Estatus, s.Bsp_FechaRegistro
  FROM B2B_ShipmentStatus s
  WHERE (ID_B2B_ShipmentStatus IS NULL OR s.ID_B2B_ShipmentStatus = ID_B2B_ShipmentStatus)
    AND (ID_Estatus IS NULL OR s.ID_Estatus = ID_Estatus)
    AND (IFNULL(Bsp_Clave, '') = '' OR s.Bsp_Clave = Bsp_Clave)
  ORDER BY s.Bsp_Clave;
END //
DELIMITER ;

-- The statuses in their order; then the one to preselect: the one after the incident's last 3B3 report (else the first).
DROP PROCEDURE IF EXISTS sp_B2B_ShipmentStatus_Consulta_OnTransit_Ordenado;
DELIMITER //
CREATE PROCEDURE sp_B2B_ShipmentStatus_Consulta_OnTransit_Ordenado(IN ID_B2B_ShipmentStatus INT, IN ID_Estatus INT, IN ID_Incidencia INT)
BEGIN
  DECLARE vOrden INT DEFAULT NULL;
  DECLARE vSig INT DEFAULT NULL;
  SELECT s.Bsp_Orden INTO vOrden FROM B2B_3B3_V12 v JOIN B2B_ShipmentStatus s ON s.ID_B2B_ShipmentStatus = v.ID_B2B_ShipmentStatus
  WHERE v.ID_Incidencia = ID_Incidencia ORDER BY v.ID_B2B_3B3_V12 DESC LIMIT 1;
  SELECT s.ID_B2B_ShipmentStatus, s.Bsp_Clave, s.Bsp_Descripcion, CONCAT(s.Bsp_Clave, ' - ', IFNULL(s.Bsp_Descripcion, '')) AS ClaveDescripcion
  FROM B2B_ShipmentStatus s
  WHERE (ID_Estatus IS NULL OR s.ID_Estatus = ID_Estatus)
  ORDER BY s.Bsp_Orden, s.ID_B2B_ShipmentStatus;
  SELECT s.ID_B2B_ShipmentStatus INTO vSig FROM B2B_ShipmentStatus s
  WHERE (ID_Estatus IS NULL OR s.ID_Estatus = ID_Estatus) AND s.Bsp_Orden > IFNULL(vOrden, -2147483647)
  ORDER BY s.Bsp_Orden, s.ID_B2B_ShipmentStatus LIMIT 1;
  IF vSig IS NULL THEN
    SELECT s.ID_B2B_ShipmentStatus INTO vSig FROM B2B_ShipmentStatus s
    WHERE (ID_Estatus IS NULL OR s.ID_Estatus = ID_Estatus) ORDER BY s.Bsp_Orden DESC, s.ID_B2B_ShipmentStatus DESC LIMIT 1;
  END IF;
  SELECT IFNULL(vSig, -1) AS ID_B2B_ShipmentStatus_Combo_Posiciona;
END //
DELIMITER ;

-- The XML type a status is reported with (3B3 v12).
DROP PROCEDURE IF EXISTS sp_B2B_ShipmentStatus_ID_XML_Tipo;
DELIMITER //
CREATE PROCEDURE sp_B2B_ShipmentStatus_ID_XML_Tipo(IN ID_B2B_ShipmentStatus INT)
BEGIN
  DECLARE vTipo INT DEFAULT NULL;
  IF NOT EXISTS (SELECT 1 FROM B2B_ShipmentStatus s WHERE s.ID_B2B_ShipmentStatus = ID_B2B_ShipmentStatus) THEN
    SELECT 1 AS Error, 'El estatus de embarque no existe.' AS ErrorDesc, 0 AS ID_XML_Tipo;
  ELSE
    SELECT IFNULL(s.ID_XML_Tipo, 4) INTO vTipo FROM B2B_ShipmentStatus s WHERE s.ID_B2B_ShipmentStatus = ID_B2B_ShipmentStatus;
    SELECT 0 AS Error, 'OK' AS ErrorDesc, vTipo AS ID_XML_Tipo;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_B2B_3b18_Imp_Aduana_Estatus;
DELIMITER //
CREATE PROCEDURE sp_B2B_3b18_Imp_Aduana_Estatus(IN ID_B2B_3B18_Cab INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT, IN ID_Incidencia INT,
  IN IAE_Pedimento VARCHAR(50), IN IAE_AduanaClave VARCHAR(20), IN IAE_AduanaNombre VARCHAR(150),
  IN IAE_FechaAduanaLlegada VARCHAR(40), IN IAE_FechaAduanaLibera VARCHAR(40), IN IAE_FechaAduanaRetiene VARCHAR(40), IN IAE_Retenido VARCHAR(5))
BEGIN
  IF ID_B2B_3B18_Cab IS NULL OR IFNULL(TRIM(IAE_Pedimento), '') = '' THEN
    SELECT 1 AS Error, 'Faltan el 3B18 o el pedimento.' AS ErrorDesc;
  ELSE
    INSERT INTO B2B_3B18_Imp_Aduana_Estatus (ID_B2B_3B18_Cab, ID_PersonaUsuario, ID_Estatus, ID_Incidencia, IAE_Pedimento, IAE_AduanaClave,
      IAE_AduanaNombre, IAE_FechaAduanaLlegada, IAE_FechaAduanaLibera, IAE_FechaAduanaRetiene, IAE_Retenido, IAE_FechaRegistro)
    VALUES (ID_B2B_3B18_Cab, ID_PersonaUsuario, IFNULL(ID_Estatus, 1), ID_Incidencia, TRIM(IAE_Pedimento), IAE_AduanaClave,
      IAE_AduanaNombre, fn_FHL_FechaTexto(IAE_FechaAduanaLlegada), fn_FHL_FechaTexto(IAE_FechaAduanaLibera),
      fn_FHL_FechaTexto(IAE_FechaAduanaRetiene), IFNULL(IAE_Retenido, '0') IN ('1', 'True'), NOW());
    SELECT 0 AS Error, 'Estatus aduanal guardado.' AS ErrorDesc, LAST_INSERT_ID() AS ID_B2B_3b18_Imp_Aduana_Estatus;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_B2B_3b18CAB_ActulizaGuia;
DELIMITER //
CREATE PROCEDURE sp_B2B_3b18CAB_ActulizaGuia(IN ID_B2B_3B18_Cab INT, IN C3b18_GUIAConfirmada VARCHAR(50))
BEGIN
  UPDATE B2B_3B18CAB c SET c.C3b18_GUIAConfirmada = C3b18_GUIAConfirmada WHERE c.ID_B2B_3B18_Cab = ID_B2B_3B18_Cab;
  IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM B2B_3B18CAB c WHERE c.ID_B2B_3B18_Cab = ID_B2B_3B18_Cab) THEN
    SELECT 1 AS Error, 'El 3B18 no existe.' AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Guia confirmada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- 3B3 v12 status report (clsMELVIFEN_B2B_3B3_V12.Guarda): one row a report; the incident and the status are required.
DROP PROCEDURE IF EXISTS sp_B2B_3B3_V12;
DELIMITER //
CREATE PROCEDURE sp_B2B_3B3_V12(
  IN ID_PersonaUsuario INT,
  IN ID_Incidencia INT,
  IN ID_B2B_ProcessRoleIdentifier INT,
  IN ID_B2B_PortType INT,
  IN ID_B2B_ShipmentMode INT,
  IN ID_B2B_ShipmentStatus INT,
  IN ID_B2B_MeasureType_Volume INT,
  IN ID_B2B_MeasureType_Weight INT,
  IN ID_B2B_MeasureUOM_Volume INT,
  IN ID_B2B_MeasureUOM_Weight INT,
  IN ID_Carrier INT,
  IN B3B3_StatusEvent_DateTime_DT VARCHAR(40),
  IN B3B3_ShipInfo_ProcessRoleIdentifier VARCHAR(250),
  IN B3B3_Customs_Country VARCHAR(250),
  IN B3B3_Customs_CustomsType VARCHAR(250),
  IN B3B3_Customs_EntryNumber VARCHAR(250),
  IN B3B3_Customs_Identifier VARCHAR(250),
  IN B3B3_Customs_PortType VARCHAR(250),
  IN B3B3_POD_Contact VARCHAR(250),
  IN B3B3_ShipInfo_SCAC VARCHAR(250),
  IN B3B3_StatusEvent_Description VARCHAR(250),
  IN B3B3_StatusEvent_ShipmentStatus VARCHAR(250),
  IN ID_Estado INT,
  IN B3B3_ShipVia_CityName VARCHAR(250),
  IN B3B3_ShipVia_Country VARCHAR(250),
  IN B3B3_ShipVia_StateName VARCHAR(250),
  IN B3B3_SpecialHandlingInstruction_Text VARCHAR(250),
  IN B3B3_TransportInformation_Description VARCHAR(250),
  IN B3B3_TransportInformation_ShipmentMode VARCHAR(250),
  IN B3B3_Volume_Unit VARCHAR(250),
  IN B3B3_Volume_Value VARCHAR(250),
  IN B3B3_Volume_Type VARCHAR(250),
  IN B3B3_Weight_Unit VARCHAR(250),
  IN B3B3_Weight_Value VARCHAR(250),
  IN B3B3_Weight_Type VARCHAR(250),
  IN B3B3_TrackingReference_ShipmentTrackingIdentifier VARCHAR(250),
  IN B3B3_Customs_PortInfo_Identifier VARCHAR(250),
  IN B3B3_ShipInfo_Authority VARCHAR(250),
  IN B3B3_ShipInfo_Identifier_Location VARCHAR(250),
  IN B3B3_RequestingDocumentReference_ID VARCHAR(250),
  IN B3B3_RETA_Begin_DT VARCHAR(40),
  IN B3B3_RETA_End_DT VARCHAR(40),
  IN B3B3_ETA_Begin_DT VARCHAR(40),
  IN B3B3_ETA_End_DT VARCHAR(40),
  IN B3B3_DocInf_Creation_DT VARCHAR(40))
BEGIN
  IF ID_Incidencia IS NULL OR NOT EXISTS (SELECT 1 FROM B2B_ShipmentStatus s WHERE s.ID_B2B_ShipmentStatus = ID_B2B_ShipmentStatus) THEN
    SELECT 1 AS Error, 'Faltan la incidencia o un estatus de embarque valido.' AS ErrorDesc, 0 AS ID_B2B_3B3_V12;
  ELSE
    INSERT INTO B2B_3B3_V12 (ID_PersonaUsuario, ID_Incidencia, ID_B2B_ProcessRoleIdentifier, ID_B2B_PortType, ID_B2B_ShipmentMode, ID_B2B_ShipmentStatus, ID_B2B_MeasureType_Volume, ID_B2B_MeasureType_Weight, ID_B2B_MeasureUOM_Volume, ID_B2B_MeasureUOM_Weight, ID_Carrier, B3B3_StatusEvent_DateTime_DT, B3B3_ShipInfo_ProcessRoleIdentifier, B3B3_Customs_Country, B3B3_Customs_CustomsType, B3B3_Customs_EntryNumber, B3B3_Customs_Identifier, B3B3_Customs_PortType, B3B3_POD_Contact, B3B3_ShipInfo_SCAC, B3B3_StatusEvent_Description, B3B3_StatusEvent_ShipmentStatus, ID_Estado, B3B3_ShipVia_CityName, B3B3_ShipVia_Country, B3B3_ShipVia_StateName, B3B3_SpecialHandlingInstruction_Text, B3B3_TransportInformation_Description, B3B3_TransportInformation_ShipmentMode, B3B3_Volume_Unit, B3B3_Volume_Value, B3B3_Volume_Type, B3B3_Weight_Unit, B3B3_Weight_Value, B3B3_Weight_Type, B3B3_TrackingReference_ShipmentTrackingIdentifier, B3B3_Customs_PortInfo_Identifier, B3B3_ShipInfo_Authority, B3B3_ShipInfo_Identifier_Location, B3B3_RequestingDocumentReference_ID, B3B3_RETA_Begin_DT, B3B3_RETA_End_DT, B3B3_ETA_Begin_DT, B3B3_ETA_End_DT, B3B3_DocInf_Creation_DT, B3B3_FechaRegistro)
    VALUES (ID_PersonaUsuario, ID_Incidencia, ID_B2B_ProcessRoleIdentifier, ID_B2B_PortType, ID_B2B_ShipmentMode, ID_B2B_ShipmentStatus, ID_B2B_MeasureType_Volume, ID_B2B_MeasureType_Weight, ID_B2B_MeasureUOM_Volume, ID_B2B_MeasureUOM_Weight, ID_Carrier, fn_FHL_FechaTexto(B3B3_StatusEvent_DateTime_DT), B3B3_ShipInfo_ProcessRoleIdentifier, B3B3_Customs_Country, B3B3_Customs_CustomsType, B3B3_Customs_EntryNumber, B3B3_Customs_Identifier, B3B3_Customs_PortType, B3B3_POD_Contact, B3B3_ShipInfo_SCAC, B3B3_StatusEvent_Description, B3B3_StatusEvent_ShipmentStatus, ID_Estado, B3B3_ShipVia_CityName, B3B3_ShipVia_Country, B3B3_ShipVia_StateName, B3B3_SpecialHandlingInstruction_Text, B3B3_TransportInformation_Description, B3B3_TransportInformation_ShipmentMode, B3B3_Volume_Unit, B3B3_Volume_Value, B3B3_Volume_Type, B3B3_Weight_Unit, B3B3_Weight_Value, B3B3_Weight_Type, B3B3_TrackingReference_ShipmentTrackingIdentifier, B3B3_Customs_PortInfo_Identifier, B3B3_ShipInfo_Authority, B3B3_ShipInfo_Identifier_Location, B3B3_RequestingDocumentReference_ID, fn_FHL_FechaTexto(B3B3_RETA_Begin_DT), fn_FHL_FechaTexto(B3B3_RETA_End_DT), fn_FHL_FechaTexto(B3B3_ETA_Begin_DT), fn_FHL_FechaTexto(B3B3_ETA_End_DT), fn_FHL_FechaTexto(B3B3_DocInf_Creation_DT), NOW());
    SELECT 0 AS Error, 'Reporte 3B3 guardado.' AS ErrorDesc, LAST_INSERT_ID() AS ID_B2B_3B3_V12;
  END IF;
END //
DELIMITER ;

-- The incident's 3B3 v12 reports, newest first, with their status.
DROP PROCEDURE IF EXISTS sp_B2B_3B3_V12_Consulta_Seguimiento;
DELIMITER //
CREATE PROCEDURE sp_B2B_3B3_V12_Consulta_Seguimiento(IN ID_Incidencia INT)
BEGIN
  SELECT v.ID_B2B_3B3_V12, v.ID_Incidencia, v.ID_B2B_ShipmentStatus, s.Bsp_Clave, s.Bsp_Descripcion, v.B3B3_StatusEvent_DateTime_DT,
         v.B3B3_StatusEvent_Description, v.B3B3_TrackingReference_ShipmentTrackingIdentifier, v.B3B3_ShipVia_CityName, v.B3B3_FechaRegistro
  FROM B2B_3B3_V12 v LEFT JOIN B2B_ShipmentStatus s ON s.ID_B2B_ShipmentStatus = v.ID_B2B_ShipmentStatus
  WHERE v.ID_Incidencia = ID_Incidencia
  ORDER BY v.ID_B2B_3B3_V12 DESC;
END //
DELIMITER ;
