-- States of a country (clsMELVIFEN_Cat_Estado, clsMELVIFEN_Cat_Estados).
CREATE TABLE IF NOT EXISTS MELVIFEN_Estado (
  ID_Estado        INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Pais          VARCHAR(10)  NOT NULL,
  Edo_Descripcion  VARCHAR(150) NOT NULL,
  Edo_EnTabulador  INT NOT NULL DEFAULT 0,
  ID_Estatus       INT NOT NULL DEFAULT 1
);
