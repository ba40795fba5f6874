-- Nonconformities (clsFHL_Cat_Inconformidad).
CREATE TABLE IF NOT EXISTS FHL_Inconformidad (
  ID_Inconformidad          INT AUTO_INCREMENT PRIMARY KEY,
  ID_TipoInconformidad      INT NULL,
  ID_CategoriaInconformidad INT NULL,
  ID_ProductoFamilia        INT NULL,
  ID_PersonaUsuario         INT NULL,
  ID_Estatus                INT NOT NULL DEFAULT 1,
  inco_Descripcion          VARCHAR(250) NOT NULL,
  inco_FechaRegistro        DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
