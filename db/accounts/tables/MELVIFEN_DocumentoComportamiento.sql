-- Document behaviours (clsMELVIFEN_Cat_DocumentoComportamiento).
CREATE TABLE IF NOT EXISTS MELVIFEN_DocumentoComportamiento (
  ID_DocumentoComportamiento INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  DocC_Descripcion           VARCHAR(150) NOT NULL,
  ID_Estatus                 INT NOT NULL DEFAULT 1
);
