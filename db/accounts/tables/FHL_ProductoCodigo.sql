-- Product codes: EAN, SKU, serial prefixes (clsFHL_Cat_ProductoCodigo).
CREATE TABLE IF NOT EXISTS FHL_ProductoCodigo (
  ID_ProductoCodigo        INT AUTO_INCREMENT PRIMARY KEY,
  ID_Producto              INT NULL,
  ID_Almacen               INT NULL,
  ID_EntidadNegocioGrupo   INT NULL,
  ID_ValorGrupo            INT NULL,
  ID_Estatus               INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario        INT NULL,
  Prcd_Descripcion         VARCHAR(150) NOT NULL,
  Prcd_EAN                 VARCHAR(50) NULL,
  Prcd_SKU                 VARCHAR(50) NULL,
  Prcd_PrefijoSerie        VARCHAR(30) NULL,
  Prcd_PrefijoSerieKit     VARCHAR(30) NULL,
  Prcd_PrefijoSerieFabrica VARCHAR(30) NULL,
  Prcd_FechaRegistro       DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
