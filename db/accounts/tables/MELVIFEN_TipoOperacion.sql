-- Operation types (sp_TipoOperacionConsulta, clsMELVIFEN_Cat_TipoOperacion).
CREATE TABLE IF NOT EXISTS MELVIFEN_TipoOperacion (
  ID_TipoOperacion   INT AUTO_INCREMENT PRIMARY KEY,
  top_Descripcion    VARCHAR(150) NOT NULL,
  Id_PersonaOperador INT NULL
);
