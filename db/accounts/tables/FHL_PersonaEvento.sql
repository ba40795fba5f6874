-- Employee events (leave / absence tickets): clsFHL_Cat_PersonaEvento. ID_EstatusIncidencia 1 = open, 2 = closed (TerminaTicket).
CREATE TABLE IF NOT EXISTS FHL_PersonaEvento (
  ID_PersonaEvento       INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia          VARCHAR(30) NOT NULL UNIQUE,
  ID_PersonaEmpleado     INT NOT NULL,
  ID_PersonaFisica       INT NULL,
  ID_EstatusEvento       INT NULL,
  ID_EstatusIncidencia   INT NOT NULL DEFAULT 1,
  ID_Procedimiento       INT NULL,
  ID_PersonaUsuario      INT NULL,
  Pev_FechaInicial       DATETIME NULL,
  Pev_FechaTermino       DATETIME NULL,
  Pev_Nota               VARCHAR(1000) NULL,
  Pev_GocedeSueldo       VARCHAR(10) NULL,
  Pev_Motivo             VARCHAR(500) NULL,
  Pev_CantidadDias       INT NULL,
  Pev_Referencia         VARCHAR(100) NULL,
  Pev_Periodo            VARCHAR(50) NULL,
  Pev_FechaCierre        DATETIME NULL,
  Pev_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
