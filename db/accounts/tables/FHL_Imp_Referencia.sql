-- Staged rows of the reference / arrival-date import (clsFHL_Imp_Referencia), one per sheet line.
CREATE TABLE IF NOT EXISTS FHL_Imp_Referencia (
  ID_Imp_Referencia          INT AUTO_INCREMENT PRIMARY KEY,
  Imr_Referencia             VARCHAR(100) NULL,
  Imr_Factura                VARCHAR(100) NULL,
  Imr_FechaLlegadaAlAlmacen  DATETIME NULL,
  ID_PersonaUsuario          INT NULL,
  Imr_ArchivoExcel           VARCHAR(255) NOT NULL,
  Imr_LineaExcel             INT NULL,
  Imr_Consumo                VARCHAR(500) NULL,
  Imr_FechaRegistro          DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Imr_ArchivoExcel)
);
