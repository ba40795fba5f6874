-- Document types (clsMELVIFEN_Cat_DocumentoTipo).
CREATE TABLE IF NOT EXISTS MELVIFEN_DocumentoTipo (
  ID_DocumentoTipo  INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  DocT_Descripcion  VARCHAR(150) NOT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1
);
