-- Kit components: product ID_ProductoKit is made of Prk_Cantidad of ID_ProductoComponente (FHL_Producto ids). clsMELVIFEN_Cat_ProductoKit.
CREATE TABLE IF NOT EXISTS MELVIFEN_ProductoKit (
  ID_ProductoKit        INT NOT NULL,
  ID_ProductoComponente INT NOT NULL,
  Prk_Cantidad          DOUBLE NOT NULL,
  ID_PersonaUsuario     INT NULL,
  Prk_FechaRegistro     DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID_ProductoKit, ID_ProductoComponente)
);
