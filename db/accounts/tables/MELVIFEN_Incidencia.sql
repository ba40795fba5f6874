-- Tickets (incidencias) of an account database: the key every process hangs on.
CREATE TABLE IF NOT EXISTS MELVIFEN_Incidencia (
  ID_Incidencia      VARCHAR(30) NOT NULL PRIMARY KEY,
  ID_PersonaEntidad  INT NULL,
  ID_Proceso         INT NULL,
  ID_EntidadNegocio  INT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  Inc_Referencia     VARCHAR(100) NULL,
  ID_PersonaUsuario  INT NULL,
  Inc_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
