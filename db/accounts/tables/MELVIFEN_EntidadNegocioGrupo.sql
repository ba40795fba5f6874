-- Business entity groups (clsMELVIFEN_Cat_EntidadNegocioGrupo).
CREATE TABLE IF NOT EXISTS MELVIFEN_EntidadNegocioGrupo (
  ID_EntidadNegocioGrupo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Eng_Nombre             VARCHAR(150) NOT NULL,
  ID_Estatus             INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario      INT NULL,
  Eng_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_Eng_Nombre (Eng_Nombre)
);
