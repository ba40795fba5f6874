-- Cartons of the EPL packing files (clsFHL_Imp_EPL, FH_IXROVEL): one row per "70" line, with its order ("30") and
-- order-line ("40") fields.
CREATE TABLE IF NOT EXISTS FHL_Importacion_EPL (
  ID_Importacion_EPL   INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaUsuario    INT NULL,
  ImpEpl_NombreArchivo VARCHAR(255) NOT NULL,
  ImpEpl_LINE_ITEM     VARCHAR(10) NULL,
  ImpEpl_PO            VARCHAR(20) NULL,
  ImpEpl_PO_LINE       VARCHAR(10) NULL,
  ImpEpl_SKU           VARCHAR(20) NULL,
  ImpEpl_BOOKING       VARCHAR(10) NULL,
  ImpEpl_PLANT         VARCHAR(10) NULL,
  ImpEpl_SHIP_TO       VARCHAR(10) NULL,
  ImpEpl_PCS           VARCHAR(20) NULL,
  ImpEpl_UCC           VARCHAR(30) NULL,
  ImpEpl_ArchivoCSV    VARCHAR(255) NULL,
  ImpEpl_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ImpEpl_NombreArchivo),
  KEY (ImpEpl_UCC)
);
