-- Expense-concept accounts mirrored from Dynamics AX (clsFHL_Ax_Gasto.actualizaConceptos).
CREATE TABLE IF NOT EXISTS FHL_Contabilidad_Cat_Cuenta (
  ID_Cuenta INT AUTO_INCREMENT PRIMARY KEY,
  Ctc_NumeroCuenta VARCHAR(50) NOT NULL,
  Ctc_Descripcion VARCHAR(200) NOT NULL,
  ID_PersonaUsuario INT NULL,
  Ctc_FechaRegistro DATETIME NULL,
  UNIQUE KEY uq_Ctc (Ctc_NumeroCuenta, Ctc_Descripcion)
);
