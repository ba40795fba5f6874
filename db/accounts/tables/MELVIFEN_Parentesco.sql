-- Kinships. sp_MELVIFEN_Parentesco (clsMELVIFEN_Cat_Parentesco).
CREATE TABLE IF NOT EXISTS MELVIFEN_Parentesco (
  ID_Parentesco   INT AUTO_INCREMENT PRIMARY KEY,
  Par_Descripcion VARCHAR(100) NOT NULL
);
