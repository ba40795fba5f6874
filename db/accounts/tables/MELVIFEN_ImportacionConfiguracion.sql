-- Configurable spreadsheet imports (clsMELVIFEN_ClaseBase_Importacion.estableceParametrosDeImportacion): one row per
-- import name with its first data line.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImportacionConfiguracion (
  ID_ImportacionConfiguracion INT AUTO_INCREMENT PRIMARY KEY,
  Ico_Nombre                  VARCHAR(100) NOT NULL UNIQUE,
  Ico_LineaInicial            INT NOT NULL DEFAULT 2
);
