-- Menu entries allowed to a person or a role in an organisation (sp_MELVIFEN_PersonaPermisoGlobal, clsMELVIFEN_Cat_PersonaPermiso).
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaPermiso (
  ID_PersonaEntidad INT NOT NULL,
  ID_Persona        INT NOT NULL DEFAULT 0,
  ID_Roll           INT NOT NULL DEFAULT 0,
  ID_Menu           INT NOT NULL,
  Permitido         TINYINT NOT NULL DEFAULT 0,
  ID_PersonaUsuario INT NULL,
  PRIMARY KEY (ID_PersonaEntidad, ID_Persona, ID_Roll, ID_Menu)
);
