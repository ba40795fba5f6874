-- The web-service callers: the UUID each outside system sends and the user it stands for (sp_FHL_validaUUID).
CREATE TABLE IF NOT EXISTS FHL_Wst_Sesion (
  Wst_Ses_UUID      VARCHAR(64) NOT NULL PRIMARY KEY,
  ID_PersonaUsuario INT         NOT NULL,
  ID_Estatus        INT         NOT NULL DEFAULT 1   -- 1 = active
);
