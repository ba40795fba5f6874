-- Lines of the system-to-system stock import (clsMELVIFEN_Imp_Tabulador.importaTST_FH_BOSTON), one per sheet line: the
-- client's stock of a product in a warehouse, compared later by the report (sp_FHL_ComparacionSystemToSystem).
CREATE TABLE IF NOT EXISTS MELVIFEN_ImportacionSTS (
  ID_ImportacionSTS     INT AUTO_INCREMENT PRIMARY KEY,
  ImpSTS_ClaveProducto  VARCHAR(50) NULL,
  ImpSTS_Almacen        VARCHAR(100) NULL,
  ImpSTS_Cantidad       DECIMAL(18,4) NULL,
  ID_Producto           INT NULL,
  ID_PersonaUsuario     INT NULL,
  ImpSTS_Archivo        VARCHAR(255) NOT NULL,
  ImpSTS_LineaExcel     INT NULL,
  ImpSTS_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ImpSTS_Archivo)
);
