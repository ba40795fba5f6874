-- Marital status (clsMELVIFEN_Cat_EstadoCivil).
CREATE TABLE IF NOT EXISTS MELVIFEN_EstadoCivil (
  ID_EstadoCivil    INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Escv_Descripcion  VARCHAR(100) NOT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1
);
