-- Staged rows of the production-order import (clsMELVIFEN_Imp_OrdenProduccion, Recepcion.cs), one per sheet line.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImpOrdenProduccion (
  ID_ImpOrdenProduccion       INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaUsuario           INT NULL,
  ImpPro_Procedimiento        VARCHAR(50) NULL,
  ImpPro_Referencia           VARCHAR(100) NULL,
  ImpPro_FechaInicio          DATETIME NULL,
  ImpPro_FechaTermino         DATETIME NULL,
  ImpPro_FechaEjecucion       DATETIME NULL,
  ImpPro_Observaciones        VARCHAR(1000) NULL,
  ImpPro_Producto             VARCHAR(50) NULL,
  ImpPro_Lote                 VARCHAR(100) NULL,
  ImpPro_Cantidad             DECIMAL(18,4) NULL,
  ImpPro_CantidadPresentacion DECIMAL(18,4) NULL,
  ImpPro_CantidadCajas        INT NULL,
  ImpPro_FechaCaducidad       VARCHAR(40) NULL,
  ImpPro_LineaExcel           INT NULL,
  ImpPro_Archivo              VARCHAR(255) NOT NULL,
  ID_Incidencia               VARCHAR(30) NULL,
  ImpPro_EstatusConsumo       VARCHAR(500) NULL,
  ImpPro_FechaRegistro        DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ImpPro_Archivo)
);
