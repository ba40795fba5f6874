-- Modules of an application (sp_MELVIFEN_SeguridadMenuModulo, clsMELVIFEN_Cat_Seguridad).
CREATE TABLE IF NOT EXISTS MELVIFEN_Modulo (
  ID_Modulo       INT AUTO_INCREMENT PRIMARY KEY,
  ID_Aplicacion   INT NOT NULL,
  Mod_Descripcion VARCHAR(100) NOT NULL
);
