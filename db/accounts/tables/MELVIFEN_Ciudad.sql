-- Cities of a state (clsMELVIFEN_Cat_Estado: Ciu_Descripcion, Ciu_Ciudad). Ciu_OnTransit = 1: served by
-- the OnTransit carrier (sp_MELVIFEN_Estado_ConsultaOnTransit).
CREATE TABLE IF NOT EXISTS MELVIFEN_Ciudad (
  ID_Ciudad        INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Estado        INT NOT NULL,
  Ciu_Ciudad       VARCHAR(150) NOT NULL,
  Ciu_Descripcion  VARCHAR(250) NULL,
  Ciu_OnTransit    INT NOT NULL DEFAULT 0,
  KEY IX_Ciu_Estado (ID_Estado)
);
