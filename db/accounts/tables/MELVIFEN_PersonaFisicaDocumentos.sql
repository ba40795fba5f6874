-- Documents held per individual (sp_MELVIFEN_PersonaFisicaDocumentosConsulta).
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaFisicaDocumentos (
  ID_DocumentoPersonaFisica BIGINT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaFisica          INT NOT NULL,
  ID_Documento              INT NOT NULL,
  docPF_Recibido            TINYINT(1) NOT NULL DEFAULT 0,
  docPF_FechaRecepcion      DATETIME NULL,
  docPF_FechaRegistro       DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY IX_PFD_Persona (ID_PersonaFisica)
);
