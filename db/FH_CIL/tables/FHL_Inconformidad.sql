-- FH_CIL's nonconformity catalog (clsFHL_Cat_Inconformidad.CargaCombo always reads FH_CIL).
CREATE TABLE IF NOT EXISTS FHL_Inconformidad (
  ID_Inconformidad  INT AUTO_INCREMENT PRIMARY KEY,
  inco_Descripcion  VARCHAR(250) NOT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1
);
