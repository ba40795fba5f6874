-- Product <-> warehouse links (clsFHL_Cat_ProductoAlmacen).
CREATE TABLE IF NOT EXISTS FHL_ProductoAlmacen (
  ID_ProductoAlmacen INT AUTO_INCREMENT PRIMARY KEY,
  ID_Producto        INT NOT NULL,
  ID_Almacen         INT NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Pra_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
