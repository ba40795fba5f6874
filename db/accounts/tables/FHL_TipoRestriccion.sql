-- Restriction types (sp_FHL_TipoRestriccion, SP_fhl_ConsultaCatFraccionTipoRestriccion).
CREATE TABLE IF NOT EXISTS FHL_TipoRestriccion (
  ID_TipoRestriccion INT AUTO_INCREMENT PRIMARY KEY,
  TipoRestriccion    VARCHAR(250) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1
);
