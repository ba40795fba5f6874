-- Docufy scans of a ticket's documents.
CREATE TABLE IF NOT EXISTS MELVIFEN_IncidenciaDocumentoDocufy (
  ID_IncidenciaDocumentoDocufy INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL,
  ID_IncidenciaDocumento INT NULL,
  ID_DocufyDocuments INT NULL,
  ID_Documento       INT NULL,
  IdocD_FechaDigitalizacion DATETIME NOT NULL,
  IdocD_Numpage      VARCHAR(20) NULL,
  IdocD_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
