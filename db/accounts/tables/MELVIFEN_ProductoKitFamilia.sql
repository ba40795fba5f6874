-- A kit that belongs to a parent kit. sp_MELVIFEN_ProductoKit_ProductoKitFamilia (clsMELVIFEN_Cat_ProductoKit).
CREATE TABLE IF NOT EXISTS MELVIFEN_ProductoKitFamilia (
  ID_ProductoKitComponente INT NOT NULL PRIMARY KEY,
  ID_ProductoKitPadre      INT NOT NULL,
  ID_PersonaUsuario        INT NULL,
  Pkf_FechaRegistro        DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
