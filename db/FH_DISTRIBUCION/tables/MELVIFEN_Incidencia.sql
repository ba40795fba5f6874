-- FH_DISTRIBUCION: every ticket of every organisation, with the organisation it belongs to
-- (sp_MELVIFEN_IncidenciaExistencia gives its Pem_BaseDatos from FH_ADS.FHL_PersonaEntidad).
CREATE TABLE IF NOT EXISTS MELVIFEN_Incidencia (
  ID_Incidencia      VARCHAR(30) NOT NULL PRIMARY KEY,
  ID_PersonaEntidad  INT NOT NULL,
  ID_Proceso         INT NULL,
  Inc_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
