-- A ticket's completed processes (Sp_ADS_ActualizaEstatusA).
CREATE TABLE IF NOT EXISTS FH_IncidenciaProceso (
  ID_IncidenciaProceso INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia        VARCHAR(30) NOT NULL,
  ID_Proceso           INT NOT NULL,
  ID_IncidenciaDetalle INT NULL,
  ID_Persona           INT NULL,
  Inp_Fecha            DATETIME NOT NULL,
  Inp_Condicion        VARCHAR(5) NULL,
  UNIQUE KEY (ID_Incidencia, ID_Proceso)
);
