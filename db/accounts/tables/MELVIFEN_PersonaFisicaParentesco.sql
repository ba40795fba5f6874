-- An employee's relatives / beneficiaries (sp_MELVIFEN_PersonaFisicaParentesco, clsMELVIFEN_Cat_PersonaFisicaParentesco).
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaFisicaParentesco (
  ID_PersonaFisicaParentesco    INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaFisica              INT NOT NULL,
  ID_Parentesco                 INT NULL,
  Pfp_FechaNacimientoParentesco DATE NULL,
  Pfp_NombrePariente            VARCHAR(200) NOT NULL,
  ID_PersonaUsuario             INT NULL
);
