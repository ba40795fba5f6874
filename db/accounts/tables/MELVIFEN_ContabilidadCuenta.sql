-- Accounting accounts catalog of clsMELVIFEN_Contabilidad (ID_Naturaleza 1 deudora, 2 acreedora).
CREATE TABLE IF NOT EXISTS MELVIFEN_ContabilidadCuenta (
  ID_CuentaContable  INT AUTO_INCREMENT PRIMARY KEY,
  NumeroCuenta       VARCHAR(50) NOT NULL,
  DescripcionCuenta  VARCHAR(200) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_Naturaleza      INT NULL,
  ID_PersonaUsuario  INT NULL,
  UNIQUE KEY (NumeroCuenta)
);
