-- Documents of a ticket (clsMELVIFEN_IncidenciaDocumento).
CREATE TABLE IF NOT EXISTS MELVIFEN_IncidenciaDocumento (
  ID_IncidenciaDocumento INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL,
  ID_Documento       INT NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Idoc_Observaciones VARCHAR(500) NULL,
  Idoc_Referencia    VARCHAR(100) NULL,
  ID_DocumentoComportamiento INT NULL,
  ID_IncidenciaManifiesto VARCHAR(30) NULL,
  ID_IncidenciaDocumentoAsociado INT NULL,
  Idoc_FechaDigitalizacion DATETIME NULL,
  Idoc_FechaEntrega  DATETIME NULL,
  Idoc_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Incidencia)
);
