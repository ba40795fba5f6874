-- Documents catalog (clsMELVIFEN_Cat_Documento, sp_MELVIFEN_Documento). Doc_ASubir = 1: offered for upload.
CREATE TABLE IF NOT EXISTS MELVIFEN_Documento (
  ID_Documento               INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Doc_Descripcion            VARCHAR(150) NOT NULL,
  ID_DocumentoTipo           INT NULL,
  ID_DocumentoComportamiento INT NULL,
  Doc_ASubir                 INT NOT NULL DEFAULT 0,
  ID_Estatus                 INT NOT NULL DEFAULT 1
);
