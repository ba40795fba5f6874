-- Roles (clsMELVIFEN_Cat_Roll), per organisation (ID_PersonaEntidad). MELVIFEN_Persona.ID_Roll points here.
CREATE TABLE IF NOT EXISTS MELVIFEN_Roll (
  ID_Roll           INT AUTO_INCREMENT PRIMARY KEY,
  ID_Jerarquia      INT NULL,
  ID_Giro           INT NULL,
  Rol_Estatus       INT NOT NULL DEFAULT 1,
  Rol_Nombre        VARCHAR(100) NOT NULL,
  Rol_Nombre_EN_US  VARCHAR(100) NULL,
  ID_PersonaEntidad INT NULL,
  ID_PersonaUsuario INT NULL
);
