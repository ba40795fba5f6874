-- Documents an individual may hand in (clsMELVIFEN_Cat_DocumentosPersonaFisica).
CREATE TABLE IF NOT EXISTS MELVIFEN_CatDocumentosPersonaFisica (
  ID_Documento     INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Documento        VARCHAR(150) NOT NULL,
  docPF_Requerido  TINYINT(1) NOT NULL DEFAULT 0,
  ID_Estatus       INT NOT NULL DEFAULT 1
);
