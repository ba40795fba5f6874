-- Certificate types (clsMELVIFEN_Cat_CertificadoTipo, sp_MELVIFEN_ConsultaCertificadosTipo).
CREATE TABLE IF NOT EXISTS MELVIFEN_CertificadoTipo (
  ID_CertificadoTipo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Crt_Descripcion    VARCHAR(150) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1
);
