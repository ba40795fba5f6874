-- Training/licence catalog (clsMELVIFEN_Cat_CapacitacionLicencia, sp_MELVIFEN_CapacitacionLicencia).
CREATE TABLE IF NOT EXISTS MELVIFEN_CapacitacionLicencia (
  ID_CapacitacionLicencia INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  CapL_Clave              VARCHAR(50)  NOT NULL,
  CapL_Descripcion        VARCHAR(250) NOT NULL,
  ID_Estatus              INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario       INT NULL,
  CapL_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_CapL_Clave (CapL_Clave)
);
