-- Which organisations (FHL_PersonaEntidad) each user works for (clsFHL_Cat_PersonaEntidad.CargaPersonaEntidadPorUsuario).
CREATE TABLE IF NOT EXISTS FHL_PersonaEntidadUsuario (
  ID_PersonaUsuario  INT NOT NULL,
  ID_PersonaEntidad  INT NOT NULL,
  PRIMARY KEY (ID_PersonaUsuario, ID_PersonaEntidad)
);
