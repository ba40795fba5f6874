-- Distribution centres (clsMELVIFEN_Cat_Cedis, sp_MELVIFEN_ConsultaCedis). Cedis_Default = 1 marks
-- the one the order page preselects.
CREATE TABLE IF NOT EXISTS MELVIFEN_Cedis (
  ID_Cedis          INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Cedis_Descripcion VARCHAR(150) NOT NULL,
  Cedis_Default     INT NOT NULL DEFAULT 0,
  ID_Estatus        INT NOT NULL DEFAULT 1
);
