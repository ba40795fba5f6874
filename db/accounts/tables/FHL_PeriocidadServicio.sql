-- Service periodicity per procedure and vehicle type / vehicle (cls_FHL_PeriocidadServicio).
CREATE TABLE IF NOT EXISTS FHL_PeriocidadServicio (
  ID_Periocidad      INT AUTO_INCREMENT PRIMARY KEY,
  ID_Procedimiento   INT NOT NULL,
  Id_VehiculoTipo    INT NOT NULL DEFAULT 0,
  Id_Vehiculo        INT NOT NULL DEFAULT 0,
  ID_TipoPeriocidad  INT NOT NULL,
  pers_Kilometraje   INT NOT NULL DEFAULT 0,
  pers_Tiempo        INT NOT NULL DEFAULT 0,
  pers_TiempoUnidad  INT NOT NULL DEFAULT 0,
  Observaciones      VARCHAR(500) NULL,
  id_Estatus         INT NOT NULL DEFAULT 1,
  id_PersonaUsuario  INT NULL,
  pers_FechaInicioSemestre1 DATE NULL,
  pers_FechaInicioSemestre2 DATE NULL,
  pers_FechaTerminoSemestre1 DATE NULL,
  pers_FechaTerminoSemestre2 DATE NULL,
  pers_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
