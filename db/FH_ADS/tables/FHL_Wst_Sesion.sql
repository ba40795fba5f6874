-- The web-service sessions the group checks (clsMELVIFEN_Wst_ClaseBase.validaSesion; sp_MELVIFEN_WST_ValidaSesion):
-- the UUID an outside system sends and the user it stands for. Same shape as the accounts' FHL_Wst_Sesion.
CREATE TABLE IF NOT EXISTS FHL_Wst_Sesion (
  Wst_Ses_UUID      VARCHAR(64) NOT NULL PRIMARY KEY,
  ID_PersonaUsuario INT         NOT NULL,
  ID_Estatus        INT         NOT NULL DEFAULT 1   -- 1 = active
);
