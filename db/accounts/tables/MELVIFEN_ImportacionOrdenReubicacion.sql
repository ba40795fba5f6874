-- Staged rows of the relocation (RMA) import (clsMELVIFEN_Imp_OrdenReubicacion, Recepcion.cs), one per sheet line.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImportacionOrdenReubicacion (
  ID_ImportacionOrdenReubicacion INT AUTO_INCREMENT PRIMARY KEY,
  Imp_Referencia     VARCHAR(100) NULL,
  ID_PersonaUsuario  INT NULL,
  Imp_ClaveProducto  VARCHAR(50) NULL,
  Imp_Serie          VARCHAR(100) NULL,
  Imp_PaisOrigen     VARCHAR(50) NULL,
  Imp_CantidadPedida DECIMAL(18,4) NULL,
  Imp_Valor          DECIMAL(18,4) NULL,
  Imp_LineaExcel     INT NULL,
  Imp_Archivo        VARCHAR(255) NOT NULL,
  ID_Almacen         INT NULL,
  ID_Localidad       VARCHAR(50) NULL,
  Imp_RMA            VARCHAR(100) NULL,
  ID_Incidencia      VARCHAR(30) NULL,
  Imp_Consumo        VARCHAR(500) NULL,
  Imp_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Imp_Archivo)
);
