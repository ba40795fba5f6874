-- Accounting concepts (clsMELVIFEN_Cat_ConceptosContables).
CREATE TABLE IF NOT EXISTS MELVIFEN_ConceptoContable (
  ID_Concepto        INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_CuentaContable  INT NULL,
  Con_Descripcion    VARCHAR(250) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_Usuario         INT NULL,
  Con_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_Con_Descripcion (Con_Descripcion)
);
