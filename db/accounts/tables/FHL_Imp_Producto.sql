-- Staged rows of the ELVERIX product import (clsFHL_Imp_Producto.ImportarProductoExcel), one per sheet line.
CREATE TABLE IF NOT EXISTS FHL_Imp_Producto (
  ID_Imp_Producto       INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaUsuario     INT NULL,
  ID_ProductoEstilo     VARCHAR(50) NULL,
  ImpP_ClaveProducto    VARCHAR(50) NULL,
  ImpP_Descripcion      VARCHAR(250) NULL,
  ImpP_Color            VARCHAR(50) NULL,
  ImpP_Temporada        VARCHAR(100) NULL,
  ImpP_EAN              VARCHAR(50) NULL,
  ImpP_Talla            VARCHAR(50) NULL,
  ImpP_RequiereEtiqueta VARCHAR(10) NULL,
  ImpP_UPC              VARCHAR(50) NULL,
  ImpP_NumFila          INT NULL,
  ImpP_NombreArchivo    VARCHAR(255) NOT NULL,
  ImpP_FechaRegistro    DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ImpP_NombreArchivo)
);
