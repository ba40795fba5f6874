-- Brands. sp_MELVIFEN_Marca (clsMELVIFEN_Cat_Marca).
CREATE TABLE IF NOT EXISTS MELVIFEN_Marca (
  ID_Marca          INT AUTO_INCREMENT PRIMARY KEY,
  ID_Fabricante     INT NULL,
  Mar_Descripcion   VARCHAR(100) NOT NULL,
  ID_PersonaUsuario INT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1
);
