-- Areas of a business entity address (clsMELVIFEN_Cat_EntidadNegocioDireccionArea).
CREATE TABLE IF NOT EXISTS MELVIFEN_EntidadNegocioDireccionArea (
  ID_EntidadNegocioDireccionArea INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_EntidadNegocio              INT NOT NULL,
  ID_EntidadNegocioDireccion     INT NOT NULL,
  ID_Area                        INT NOT NULL,
  ID_Estatus                     INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario              INT NULL,
  Eda_FechaRegistro              DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_Eda_DireccionArea (ID_EntidadNegocioDireccion, ID_Area)
);
