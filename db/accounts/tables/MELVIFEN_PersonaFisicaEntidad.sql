-- Natural persons linked to an organisation (clsMELVIFEN_PersonaFisicaEntidad).
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaFisicaEntidad (
  ID_PersonaFisicaEntidad INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaFisica   INT NOT NULL,
  ID_PersonaEntidad  INT NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Pfe_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
