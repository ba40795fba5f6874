-- The restriction types of a product's agency and when they apply (sp_FHL_ProductoFraccionDependenciaRestriccion,
-- sp_FHL_GuardaProductoFraccionAplicaRestriccion).
CREATE TABLE IF NOT EXISTS FHL_ProductoDependenciaRestriccion (
  Pdr_ClaveProducto VARCHAR(50) NOT NULL,
  ID_Dependencia    INT NOT NULL,
  ID_TipoRestriccion INT NOT NULL,
  FechaAplicaRestriccion VARCHAR(50) NULL,
  PRIMARY KEY (Pdr_ClaveProducto, ID_Dependencia, ID_TipoRestriccion)
);
