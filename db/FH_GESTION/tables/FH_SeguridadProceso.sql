-- Who may advance which process of an entity's tickets (sp_FH_SeguridadProcesosBolivia).
CREATE TABLE IF NOT EXISTS FH_SeguridadProceso (
  ID_Entidad INT NOT NULL,
  ID_Proceso INT NOT NULL,
  ID_Persona INT NOT NULL,
  PRIMARY KEY (ID_Entidad, ID_Proceso, ID_Persona)
);
