-- Chart of accounts (clsMELVIFEN_Cat_CuentaContable).
CREATE TABLE IF NOT EXISTS MELVIFEN_CuentaContable (
  ID_CuentaContable  INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Ctc_NumeroCuenta   VARCHAR(50)  NOT NULL,
  Ctc_Descripcion    VARCHAR(250) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Ctc_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_Ctc_NumeroCuenta (Ctc_NumeroCuenta)
);
