-- Nonconformity types (clsFH_Cat_TipoInconformidad).
CREATE TABLE IF NOT EXISTS FHL_InconformidadTipo (
  ID_TipoInconformidad INT AUTO_INCREMENT PRIMARY KEY,
  tiIn_Descripcion     VARCHAR(150) NOT NULL,
  ID_Estatus           INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario    INT NULL,
  tiIn_FechaRegistro   DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
