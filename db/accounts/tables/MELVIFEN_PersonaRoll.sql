-- The roles a user has in an account (ID_PersonaEntidad = FH_ADS.MELVIFEN_PersonaEntidad).
-- Read by sp_MELVIFEN_InicioSesionUsuarioRoll.
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaRoll (
  ID_Persona        INT NOT NULL,
  ID_PersonaEntidad INT NOT NULL,
  ID_Roll           INT NOT NULL,
  PRIMARY KEY (ID_Persona, ID_PersonaEntidad, ID_Roll)
);
