-- Documents held for an incident/ticket (sp_MELVIFEN_Documento @Tipo = 1 with @ID_Incidencia).
CREATE TABLE IF NOT EXISTS MELVIFEN_DocumentoIncidencia (
  ID_DocumentoIncidencia INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia          VARCHAR(50) NOT NULL,
  ID_Documento           INT NOT NULL,
  ID_Persona             INT NULL,
  Doi_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY IX_Doi_Incidencia (ID_Incidencia)
);
