-- Production lines (clsFHL_Cat_LineaProduccion).
CREATE TABLE IF NOT EXISTS FHL_LineaProduccion (
  ID_LineaProduccion INT AUTO_INCREMENT PRIMARY KEY,
  Lip_Clave          VARCHAR(50) NOT NULL,
  ID_PersonaUsuario  INT NULL,
  Lip_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
