-- Staged rows of the client/WMS product-code relation import (clsMELVIFEN_Imp_ProductoRelacion), one per sheet line.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImpProductoRelacion (
  ID_ImpProductoRelacion  INT AUTO_INCREMENT PRIMARY KEY,
  Ipr_Cliente_EAN         VARCHAR(50) NULL,
  Ipr_Cliente_SKU         VARCHAR(50) NULL,
  Ipr_Cliente_Talla       VARCHAR(50) NULL,
  Ipr_Cliente_Color       VARCHAR(50) NULL,
  Ipr_Cliente_Estilo      VARCHAR(100) NULL,
  Ipr_Cliente_Concatenado VARCHAR(150) NULL,
  Ipr_WSM_Estilo          VARCHAR(100) NULL,
  Ipr_WSM_EAN             VARCHAR(50) NULL,
  Ipr_WSM_Talla           VARCHAR(50) NULL,
  Ipr_WSM_Color           VARCHAR(50) NULL,
  ID_PersonaUsuario       INT NULL,
  Ipr_ArchivoExcel        VARCHAR(255) NOT NULL,
  Ipr_LineaExcel          INT NULL,
  Ipr_Consumo             VARCHAR(500) NULL,
  Ipr_FechaRegistro       DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Ipr_ArchivoExcel)
);
