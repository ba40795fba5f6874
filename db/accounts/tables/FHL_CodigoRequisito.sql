-- Requirement codes of the tariff classification (sp_FHL_Cat_CodigoRequisito).
CREATE TABLE IF NOT EXISTS FHL_CodigoRequisito (
  ID_CodigoRequisito INT AUTO_INCREMENT PRIMARY KEY,
  CodR_Descripcion   VARCHAR(250) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1
);
