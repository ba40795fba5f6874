-- Delay causes (statuses) recorded against a ticket's process (sp_FHL_CausasRetrasoAgregar / Mostrar).
CREATE TABLE IF NOT EXISTS FHL_IncidenciaCausaRetraso (
  ID_IncidenciaCausaRetraso INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia        VARCHAR(30) NOT NULL,
  ID_IncidenciaDetalle INT NOT NULL,
  ID_Estatus           INT NOT NULL,
  ID_PersonaUsuario    INT NULL,
  Icr_FechaRegistro    DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Incidencia)
);
