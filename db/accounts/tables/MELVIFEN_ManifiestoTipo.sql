-- Manifest types. sp_MELVIFEN_ManifiestoTipo_Consulta (clsMELVIFEN_Cat_ManifiestoTipo).
CREATE TABLE IF NOT EXISTS MELVIFEN_ManifiestoTipo (
  ID_ManifiestoTipo INT AUTO_INCREMENT PRIMARY KEY,
  Mat_Nombre        VARCHAR(100) NOT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1
);
