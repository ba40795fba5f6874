-- Applications of the menu (sp_MELVIFEN_SeguridadMenuAplicacion, clsMELVIFEN_Cat_Seguridad).
CREATE TABLE IF NOT EXISTS MELVIFEN_Aplicacion (
  ID_Aplicacion   INT AUTO_INCREMENT PRIMARY KEY,
  Apl_Descripcion VARCHAR(100) NOT NULL
);
