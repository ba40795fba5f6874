-- 3B3 v12 shipment status reports (clsMELVIFEN_B2B_3B3_V12.Guarda; sp_B2B_3B3_V12).
CREATE TABLE IF NOT EXISTS B2B_3B3_V12 (
  ID_B2B_3B3_V12 INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaUsuario INT NULL, ID_Incidencia INT NOT NULL, ID_B2B_ProcessRoleIdentifier INT NULL,
  ID_B2B_PortType INT NULL, ID_B2B_ShipmentMode INT NULL, ID_B2B_ShipmentStatus INT NOT NULL,
  ID_B2B_MeasureType_Volume INT NULL, ID_B2B_MeasureType_Weight INT NULL,
  ID_B2B_MeasureUOM_Volume INT NULL, ID_B2B_MeasureUOM_Weight INT NULL, ID_Carrier INT NULL,
  B3B3_StatusEvent_DateTime_DT DATETIME NULL, B3B3_ShipInfo_ProcessRoleIdentifier VARCHAR(100) NULL,
  B3B3_Customs_Country VARCHAR(50) NULL, B3B3_Customs_CustomsType VARCHAR(50) NULL,
  B3B3_Customs_EntryNumber VARCHAR(50) NULL, B3B3_Customs_Identifier VARCHAR(50) NULL,
  B3B3_Customs_PortType VARCHAR(50) NULL, B3B3_POD_Contact VARCHAR(150) NULL, B3B3_ShipInfo_SCAC VARCHAR(50) NULL,
  B3B3_StatusEvent_Description VARCHAR(250) NULL, B3B3_StatusEvent_ShipmentStatus VARCHAR(50) NULL,
  ID_Estado INT NULL, B3B3_ShipVia_CityName VARCHAR(100) NULL, B3B3_ShipVia_Country VARCHAR(50) NULL,
  B3B3_ShipVia_StateName VARCHAR(100) NULL, B3B3_SpecialHandlingInstruction_Text VARCHAR(250) NULL,
  B3B3_TransportInformation_Description VARCHAR(250) NULL, B3B3_TransportInformation_ShipmentMode VARCHAR(50) NULL,
  B3B3_Volume_Unit VARCHAR(20) NULL, B3B3_Volume_Value VARCHAR(20) NULL, B3B3_Volume_Type VARCHAR(20) NULL,
  B3B3_Weight_Unit VARCHAR(20) NULL, B3B3_Weight_Value VARCHAR(20) NULL, B3B3_Weight_Type VARCHAR(20) NULL,
  B3B3_TrackingReference_ShipmentTrackingIdentifier VARCHAR(100) NULL, B3B3_Customs_PortInfo_Identifier VARCHAR(50) NULL,
  B3B3_ShipInfo_Authority VARCHAR(50) NULL, B3B3_ShipInfo_Identifier_Location VARCHAR(100) NULL,
  B3B3_RequestingDocumentReference_ID VARCHAR(100) NULL,
  B3B3_RETA_Begin_DT DATETIME NULL, B3B3_RETA_End_DT DATETIME NULL, B3B3_ETA_Begin_DT DATETIME NULL,
  B3B3_ETA_End_DT DATETIME NULL, B3B3_DocInf_Creation_DT DATETIME NULL, B3B3_FechaRegistro DATETIME NULL
);
