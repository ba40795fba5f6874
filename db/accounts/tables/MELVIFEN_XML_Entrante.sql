-- Incoming partner XML messages (clsMELVIFEN_XML_Entrante.XML_Entrante_Guarda; sp_MELVIFEN_XML_Entrante).
CREATE TABLE IF NOT EXISTS MELVIFEN_XML_Entrante (
  ID_XML_Entrante INT AUTO_INCREMENT PRIMARY KEY,
  ID_XML_Tipo INT NULL, ID_PersonaUsuario INT NULL, ID_Estatus INT NOT NULL DEFAULT 1,
  Xen_XML_ArchivoNombre VARCHAR(260) NOT NULL, Xen_XML LONGTEXT NOT NULL, Xen_FechaRegistro DATETIME NULL
);
