-- Outgoing XML messages (an acknowledgement keeps its incoming message's type, which may be unset) (clsMELVIFEN_XML_Saliente; sp_MELVIFEN_XML_Saliente). ID_XML_Tipo 4 = 3B3.
CREATE TABLE IF NOT EXISTS MELVIFEN_XML_Saliente (
  ID_XML_Saliente INT AUTO_INCREMENT PRIMARY KEY,
  ID_XML_Tipo INT NULL, ID_PersonaUsuario INT NULL, ID_Estatus INT NOT NULL DEFAULT 1,
  Xsa_XML_ArchivoNombre VARCHAR(260) NOT NULL, Xsa_XML LONGTEXT NULL,
  Xsa_FechaGeneracionArchivo DATETIME NULL, Xsa_FechaEnvio DATETIME NULL, Xsa_FechaRegistro DATETIME NULL
);
ALTER TABLE MELVIFEN_XML_Saliente ADD COLUMN IF NOT EXISTS ID_XML_Entrante INT NULL;
ALTER TABLE MELVIFEN_XML_Saliente MODIFY ID_XML_Tipo INT NULL;
