-- Customs offices (clsFHL_Cat_Aduana).
CREATE TABLE IF NOT EXISTS FHL_Aduana (
  ID_Aduana    INT AUTO_INCREMENT PRIMARY KEY,
  Adu_Clave    VARCHAR(10) NOT NULL,
  Adu_Seccion  VARCHAR(10) NOT NULL DEFAULT '0',
  Adu_Nombre   VARCHAR(150) NOT NULL,
  ID_Estatus   INT NOT NULL DEFAULT 1
);
