-- Accounting movements by concept (clsMELVIFEN_Contabilidad).
CREATE TABLE IF NOT EXISTS MELVIFEN_ContabilidadMovimiento (
  ID_ContabilidadMovimiento INT AUTO_INCREMENT PRIMARY KEY,
  ID_ConceptosCuentas INT NOT NULL,
  ID_CuentaContable  INT NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  ccc_Cantidad       DECIMAL(18,4) NOT NULL DEFAULT 0,
  ccc_Total          DECIMAL(18,4) NOT NULL DEFAULT 0,
  ccc_FechaAplicacion DATE NULL,
  ID_TipoRegistroConcepto INT NULL,
  ccc_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
