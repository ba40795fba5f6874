-- Staged rows of the "outbound order without purchase order" import (clsFHL_Imp_OrdenSalidaNoOrdenCompra), one per line.
CREATE TABLE IF NOT EXISTS FHL_ImpOrdSalNoOrdCo (
  ID_ImpOrdSalNoOrdCo             INT AUTO_INCREMENT PRIMARY KEY,
  ImpOrdSalNoOrdCo_Ticket         VARCHAR(50) NULL,
  ImpOrdSalNoOrdCo_Referencia     VARCHAR(100) NULL,
  ImpOrdSalNoOrdCo_ClaveDestino   VARCHAR(50) NULL,
  ImpOrdSalNoOrdCo_Destino        VARCHAR(250) NULL,
  ImpOrdSalNoOrdCo_FechaEntrega   DATETIME NULL,
  ImpOrdSalNoOrdCo_NoDeCaja       VARCHAR(50) NULL,
  ImpOrdSalNoOrdCo_SkuEstilo      VARCHAR(50) NULL,
  ImpOrdSalNoOrdCo_EANNordaza     VARCHAR(50) NULL,
  ImpOrdSalNoOrdCo_NumeroDePiezas DECIMAL(18,4) NULL,
  ImpOrdSalNoOrdCo_OrdenCompra    VARCHAR(100) NULL,
  ID_PersonaUsuario               INT NULL,
  ImpOrdSalNoOrdCo_ArchivoExcel   VARCHAR(255) NOT NULL,
  ImpOrdSalNoOrdCo_LineaExcel     INT NULL,
  ID_Incidencia                   VARCHAR(30) NULL,
  ImpOrdSalNoOrdCo_Consumo        VARCHAR(500) NULL,
  ImpOrdSalNoOrdCo_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ImpOrdSalNoOrdCo_ArchivoExcel)
);
