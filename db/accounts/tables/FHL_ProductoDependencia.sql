-- The regulatory institutions (agencies) a product answers to, per country (sp_FHL_ProductoAgenciaGubernamental).
CREATE TABLE IF NOT EXISTS FHL_ProductoDependencia (
  Pde_ClaveProducto VARCHAR(50) NOT NULL,
  ID_Dependencia    INT NOT NULL,
  Pde_Pais          VARCHAR(10) NOT NULL DEFAULT '',
  PRIMARY KEY (Pde_ClaveProducto, ID_Dependencia)
);
