-- Nonconformity categories (clsMELVIFEN_Cat_CategoriaInconformidad).
CREATE TABLE IF NOT EXISTS MELVIFEN_CategoriaInconformidad (
  ID_CategoriaInconformidad INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  caIn_Descripcion          VARCHAR(250) NOT NULL,
  ID_Estatus                INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario         INT NULL,
  caIn_FechaRegistro        DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_caIn_Descripcion (caIn_Descripcion)
);
