-- Regulatory institutions (government agencies) per country (sp_FHL_Dependencia, SP_fhl_ConsultaDependencias).
CREATE TABLE IF NOT EXISTS FHL_Dependencia (
  ID_Dependencia INT AUTO_INCREMENT PRIMARY KEY,
  Dep_Nombre     VARCHAR(250) NOT NULL,
  Dep_Pais       VARCHAR(10) NOT NULL,
  ID_Estatus     INT NOT NULL DEFAULT 1
);
