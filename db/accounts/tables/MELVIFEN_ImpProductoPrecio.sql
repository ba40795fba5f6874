-- Staged rows of the product-price import (clsMELVIFEN_Imp_ProductoPrecio), one per sheet line.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImpProductoPrecio (
  ID_ImpProductoPrecio INT AUTO_INCREMENT PRIMARY KEY,
  Ipp_ID_Producto_WMS  INT NULL,
  Ipp_Descripcion      VARCHAR(250) NULL,
  Ipp_Estilo           VARCHAR(100) NULL,
  Ipp_EAN              VARCHAR(50) NULL,
  Ipp_Talla            VARCHAR(50) NULL,
  Ipp_Color            VARCHAR(50) NULL,
  Ipp_Precio           DECIMAL(18,4) NULL,
  ID_PersonaUsuario    INT NULL,
  Ipp_ArchivoExcel     VARCHAR(255) NOT NULL,
  Ipp_LineaExcel       INT NULL,
  Ipp_Consumo          VARCHAR(500) NULL,
  Ipp_FechaRegistro    DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Ipp_ArchivoExcel)
);
