-- Companies (clsMELVIFEN_Cat_Empresa.CargaCombo, sp_MELVIFEN_Empresa @tipo = 0).
CREATE TABLE IF NOT EXISTS MELVIFEN_Empresa (
  ID_Empresa      INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Emp_Nombre      VARCHAR(150) NOT NULL,
  Emp_ClaveAx     VARCHAR(20) NULL,
  ID_Estatus      INT NOT NULL DEFAULT 1
);
