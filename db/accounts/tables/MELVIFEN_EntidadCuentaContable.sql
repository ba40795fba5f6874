-- Accounting entities (Wms_Classes.clsMELVIFEN_Cat_EntidadCuentaContable).
CREATE TABLE IF NOT EXISTS MELVIFEN_EntidadCuentaContable (
  ID_EntidadCuentaContable INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Enc_Nombre               VARCHAR(150) NOT NULL,
  ID_Estatus               INT NOT NULL DEFAULT 1,
  ID_PersonaRegistra       INT NULL,
  Enc_FechaRegistro        DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
