-- People assigned to production stations (clsMELVIFEN_Cat_EstacionProduccionPersona).
CREATE TABLE IF NOT EXISTS MELVIFEN_EstacionProduccionPersona (
  ID_EstacionProduccionPersona  INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_EstacionProduccion         INT NOT NULL,
  ID_Persona                    INT NOT NULL,
  ID_EstacionProduccionPosicion INT NULL,
  ID_Estatus                    INT NOT NULL DEFAULT 1,
  Epp_FechaAsignacion           DATETIME NULL,
  Epp_EsTransferencia           INT NOT NULL DEFAULT 0,
  ID_PersonaUsuario             INT NULL,
  Epp_FechaRegistro             DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY IX_Epp_Persona (ID_Persona)
);
