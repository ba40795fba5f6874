-- Job positions. sp_MELVIFEN_Puesto (clsMELVIFEN_Cat_Puesto).
CREATE TABLE IF NOT EXISTS MELVIFEN_Puesto (
  ID_Puesto       INT AUTO_INCREMENT PRIMARY KEY,
  Pue_Descripcion VARCHAR(100) NOT NULL
);
