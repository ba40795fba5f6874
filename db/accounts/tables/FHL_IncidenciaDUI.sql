-- The customs declarations (DUI) of a ticket with their dates (sp_FHL_AgregaNuevoDUI).
CREATE TABLE IF NOT EXISTS FHL_IncidenciaDUI (
  ID_IncidenciaDUI  INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia     VARCHAR(30) NOT NULL,
  Ide_DUI           VARCHAR(50) NOT NULL,
  Ide_FechaInicio   DATETIME NULL,
  Ide_FechaTermino  DATETIME NULL,
  Ide_FechaArrival  DATETIME NULL,
  UNIQUE KEY (ID_Incidencia, Ide_DUI)
);
