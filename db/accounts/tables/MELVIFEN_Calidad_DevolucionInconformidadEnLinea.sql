-- In-line nonconformity returns (clsMELVIFEN_Prc_Calidad). ID_Estatus 1 = captured, 2 = executed.
CREATE TABLE IF NOT EXISTS MELVIFEN_Calidad_DevolucionInconformidadEnLinea (
  ID_Calidad_DevolucionInconformidadEnLinea INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenProduccionTarima INT NULL,
  Opt_Clave               VARCHAR(50) NULL,
  ID_Estatus              INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario       INT NULL,
  Cdl_Observaciones       VARCHAR(1000) NULL,
  Cdl_FechaEjecucion      DATETIME NULL,
  Cdl_FechaRegistro       DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
