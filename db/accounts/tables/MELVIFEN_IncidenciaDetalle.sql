-- The processes a ticket goes through (sp_MELVIFEN_AgregaProcesos adds one, Sp_MELVIFEN_ADS_ActualizaEstatusA ends them).
CREATE TABLE IF NOT EXISTS MELVIFEN_IncidenciaDetalle (
  ID_IncidenciaDetalle INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL,
  ID_Proceso         INT NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Ide_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Ide_FechaTermino   DATETIME NULL,
  KEY (ID_Incidencia)
);
