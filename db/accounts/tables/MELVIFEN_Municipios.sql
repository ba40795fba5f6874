-- Municipalities of a state. sp_MELVIFEN_Municipios (clsMELVIFEN_Cat_Municipio).
CREATE TABLE IF NOT EXISTS MELVIFEN_Municipios (
  ID_Municipios   INT AUTO_INCREMENT PRIMARY KEY,
  ID_Pais         VARCHAR(10)  NOT NULL,
  ID_Estados      INT NOT NULL,
  Mun_Descripcion VARCHAR(150) NOT NULL
);
