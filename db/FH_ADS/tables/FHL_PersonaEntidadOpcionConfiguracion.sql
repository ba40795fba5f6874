-- Configuration options switched on per organisation and CEDIS (7 billing panel, 8 address panel, 9 tariff edit, ...).
CREATE TABLE IF NOT EXISTS FHL_PersonaEntidadOpcionConfiguracion (
  ID_PersonaEntidadOpcionConfiguracion INT AUTO_INCREMENT PRIMARY KEY,
  ID_OpcionConfiguracion INT NOT NULL,
  ID_PersonaEntidad      INT NOT NULL,
  ID_Cedis               INT NOT NULL DEFAULT 0,
  ID_Estatus             INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario      INT NULL,
  UNIQUE KEY (ID_OpcionConfiguracion, ID_PersonaEntidad, ID_Cedis)
);
