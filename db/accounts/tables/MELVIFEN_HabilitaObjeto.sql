-- Screen objects a person may enable per business entity (clsMELVIFEN_GestionHabilitaObjeto).
CREATE TABLE IF NOT EXISTS MELVIFEN_HabilitaObjeto (
  Objeto             VARCHAR(100) NOT NULL,
  ID_Persona         INT NOT NULL,
  ID_EntidadNegocio  INT NOT NULL DEFAULT 0,
  Hob_Habilitado     TINYINT NOT NULL DEFAULT 1,
  PRIMARY KEY (Objeto, ID_Persona, ID_EntidadNegocio)
);
