-- The people working on a production order (sp_MELVIFEN_PersonaOrdenProduccion, clsMELVIFEN_Cat_Persona).
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaOrdenProduccion (
  Opt_Clave  VARCHAR(50) NOT NULL,
  ID_Persona INT NOT NULL,
  PRIMARY KEY (Opt_Clave, ID_Persona)
);
