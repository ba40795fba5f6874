-- Scanned lines of an inventory count: one row a location/product/serial/lot, Icd_Cantidad = times scanned.
CREATE TABLE IF NOT EXISTS MELVIFEN_InventarioConteoDetalle (
  ID_InventarioConteoDetalle INT AUTO_INCREMENT PRIMARY KEY,
  ID_InventarioConteo INT NOT NULL,
  ID_InventarioConteoDetalleWMS INT NULL,
  ID_Almacen         INT NULL,
  ID_Localidad       VARCHAR(50) NULL,
  ID_Producto        INT NOT NULL,
  Inv_Serie          VARCHAR(100) NULL,
  Inv_Lote           VARCHAR(100) NULL,
  Icd_Cantidad       DECIMAL(18,4) NOT NULL DEFAULT 0,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Icd_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_InventarioConteo)
);
