-- Trainings (clsFHL_Cat_Capacitacion).
CREATE TABLE IF NOT EXISTS FHL_Capacitacion (
  ID_Capacitacion   INT AUTO_INCREMENT PRIMARY KEY,
  Cap_Clave         VARCHAR(30) NOT NULL,
  Cap_Descripcion   VARCHAR(150) NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario INT NULL,
  Cap_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
