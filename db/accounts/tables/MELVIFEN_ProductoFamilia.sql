-- Product families. sp_MELVIFEN_ConsultaCatProductoFamilia, sp_MELVIFEN_ProductoFamilia (clsMELVIFEN_Cat_ProductoFamilia).
CREATE TABLE IF NOT EXISTS MELVIFEN_ProductoFamilia (
  ID_ProductoFamilia INT AUTO_INCREMENT PRIMARY KEY,
  Fam_Descripcion    VARCHAR(150) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Fam_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
