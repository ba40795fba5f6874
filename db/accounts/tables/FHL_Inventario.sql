-- Stock on hand per warehouse, product, lot and serial (the shop's stock is summed from it:
-- sp_MELVIFEN_Wst_Consulta_Stock / _StockPicture).
CREATE TABLE IF NOT EXISTS FHL_Inventario (
  ID_Inventario INT           NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Almacen    INT           NULL,
  ID_Producto   INT           NOT NULL,
  Inv_Lote      VARCHAR(100)  NULL,
  Inv_Serie     VARCHAR(100)  NULL,
  Inv_Cantidad  DECIMAL(18,4) NOT NULL DEFAULT 0,
  KEY (ID_Producto)
);
