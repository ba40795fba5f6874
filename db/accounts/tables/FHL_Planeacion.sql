-- Fleet planning: what each person / vehicle is planned to do and when (clsFHL_Prc_Planeacion reads it).
-- ID_Estatus 1 = planned, 2 = in progress, 3 = done.
CREATE TABLE IF NOT EXISTS FHL_Planeacion (
  ID_Planeacion          INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia          VARCHAR(30) NULL,
  ID_Persona             INT NULL,
  ID_PersonaSupervisor   INT NULL,
  ID_Vehiculo            INT NULL,
  ID_VehiculoTipo        INT NULL,
  ID_Estatus             INT NOT NULL DEFAULT 1,
  Pla_Referencia         VARCHAR(100) NULL,
  Pla_FechaInicio        DATETIME NOT NULL,
  Pla_FechaTermino       DATETIME NULL,
  Pla_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
