-- Location groups (clsFHL_Cat_LocalidadGrupo).
CREATE TABLE IF NOT EXISTS FHL_LocalidadGrupo (
  ID_LocalidadGrupo     INT AUTO_INCREMENT PRIMARY KEY,
  LocG_DescripcionGrupo VARCHAR(150) NOT NULL,
  ID_PersonaUsuario     INT NULL,
  LocG_FechaRegistro    DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
