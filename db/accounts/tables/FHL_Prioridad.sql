-- Priorities (clsFHL_Cat_Prioridad); the outbound-order page preselects ID 1.
CREATE TABLE IF NOT EXISTS FHL_Prioridad (
  ID_Prioridad        INT AUTO_INCREMENT PRIMARY KEY,
  Pri_Nombre          VARCHAR(100) NOT NULL,
  Pri_Nombre_EN_US    VARCHAR(100) NULL,
  ID_Estatus          INT NOT NULL DEFAULT 1
);
