-- AX companies (clsMELVIFEN_Cat_Empresa.CargaComboAx, sp_MELVIFEN_Empresa @Tipo = 1 in FH_ADS).
CREATE TABLE IF NOT EXISTS MELVIFEN_Empresa (
  ID_Empresa      INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Emp_Nombre      VARCHAR(150) NOT NULL,
  Emp_ClaveAx     VARCHAR(20) NULL,
  ID_Estatus      INT NOT NULL DEFAULT 1
);
