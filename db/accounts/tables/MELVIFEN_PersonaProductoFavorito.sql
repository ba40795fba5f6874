-- A person's favourite products (clsMELVIFEN_PersonaProductoFavorito). ID_Estatus 1 favourite, 2 not.
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaProductoFavorito (
  ID_Persona         INT NOT NULL,
  ID_Producto        INT NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Ppf_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID_Persona, ID_Producto)
);
