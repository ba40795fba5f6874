-- Manufacturers. sp_MELVIFEN_Fabricante (clsMELVIFEN_Cat_Fabricante).
CREATE TABLE IF NOT EXISTS MELVIFEN_Fabricante (
  ID_Fabricante     INT AUTO_INCREMENT PRIMARY KEY,
  Fab_Descripcion   VARCHAR(100) NOT NULL,
  ID_PersonaUsuario INT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1
);
