-- Staged detail lines (boxes) of the ELVERIX multi-sheet import: one row a line of sheets 2..n, each sheet one order
-- (B3 Pedido). sp_MELVIFEN_GeneraImpSalida (FH_ELVERIX) turns them into the lines of the order of the same Pedido, or
-- writes why not into ImpSalD_Consumo.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImportacionSalDet (
  ID_ImportacionSalDet   INT AUTO_INCREMENT PRIMARY KEY,
  ID_ImportacionSal      INT NULL,
  ID_Incidencia          VARCHAR(30) NULL,
  ID_PersonaUsuario      VARCHAR(50) NULL,
  ImpSalD_Destino        VARCHAR(255) NULL,
  ImpSalD_Pedido         VARCHAR(255) NULL,
  ImpSalD_FechaSurtido   VARCHAR(50) NULL,
  ImpSalD_FechaEmbarque  VARCHAR(50) NULL,
  ImpSalD_Referencia     VARCHAR(255) NULL,
  ImpSalD_Referencia2    VARCHAR(255) NULL,
  ImpSalD_Cantidad       VARCHAR(50) NULL,
  ImpSalD_NumeroEmpaque  VARCHAR(100) NULL,
  ImpSalD_Peso           VARCHAR(50) NULL,
  ImpSalD_Dimension      VARCHAR(100) NULL,
  ImpSalD_HojaExcel      INT NULL,
  ImpSalD_LineaExcel     INT NULL,
  ImpSalD_Archivo        VARCHAR(255) NULL,
  ImpSalD_Consumo        VARCHAR(1000) NULL,
  ImpSalD_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ImpSalD_Archivo)
);
