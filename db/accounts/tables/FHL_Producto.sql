-- Products: the key (Prd_ClaveProducto) outside systems send and the EAN the shop knows them by.
CREATE TABLE IF NOT EXISTS FHL_Producto (
  ID_Producto       INT          NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Prd_ClaveProducto VARCHAR(100) NOT NULL UNIQUE,
  Prd_EAN           VARCHAR(50)  NULL,
  Prd_Descripcion   VARCHAR(250) NULL,
  ID_Estatus        INT          NOT NULL DEFAULT 1
);
