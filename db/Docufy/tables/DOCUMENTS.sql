-- The Docufy document store (scanned documents), read by clsMELVIFEN_Docufy through the
-- connection string "Docufy". keywords is a '|'-delimited list ending with the ticket: "|client|doc|...|ticket|".
CREATE TABLE IF NOT EXISTS DOCUMENTS (
  ID            INT AUTO_INCREMENT PRIMARY KEY,
  keywords      VARCHAR(1000) NOT NULL,
  title         VARCHAR(250) NULL,
  doctype       VARCHAR(100) NULL,
  format        VARCHAR(20) NULL,
  VirtualPath   VARCHAR(250) NULL,
  path          VARCHAR(250) NULL,
  Creation_date DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
