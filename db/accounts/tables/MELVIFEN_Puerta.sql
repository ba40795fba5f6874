-- Dock doors. sp_MELVIFEN_Puerta_Consulta (clsMELVIFEN_Cat_Puerta).
CREATE TABLE IF NOT EXISTS MELVIFEN_Puerta (
  ID_Puerta         INT AUTO_INCREMENT PRIMARY KEY,
  Pue_Descripcion   VARCHAR(100) NOT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario INT NULL
);
