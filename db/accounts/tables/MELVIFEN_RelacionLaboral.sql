-- Employment relations. sp_MELVIFEN_RelacionLaboral (clsMELVIFEN_Cat_RelacionLaboral).
CREATE TABLE IF NOT EXISTS MELVIFEN_RelacionLaboral (
  ID_RelacionLaboral INT AUTO_INCREMENT PRIMARY KEY,
  Rlab_Descripcion   VARCHAR(100) NOT NULL,
  ID_PersonaUsuario  INT NULL
);
