-- Staged rows of the product-kit import (clsMELVIFEN_Imp_ProductoKit), one per sheet line.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImpProductoKit (
  ID_ImpProductoKit   INT AUTO_INCREMENT PRIMARY KEY,
  ImpPk_NombreAlmacen VARCHAR(100) NULL,
  ImpPk_NombreMaleta  VARCHAR(100) NULL,
  ImpPk_NombreBulto   VARCHAR(100) NULL,
  ImpPk_ClaveProducto VARCHAR(50) NULL,
  ImpPk_Cantidad      DOUBLE NULL,
  ID_PersonaUsuario   INT NULL,
  ImpPk_Archivo       VARCHAR(255) NOT NULL,
  ImpPk_LineaExcel    INT NULL,
  ImpPk_Consumo       VARCHAR(500) NULL,
  ImpPk_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ImpPk_Archivo)
);
