-- Warehouse locations (clsFHL_Cat_Localidad): a location code inside a warehouse.
CREATE TABLE IF NOT EXISTS FHL_Localidad (
  ID_Almacen         INT NOT NULL,
  ID_Localidad       VARCHAR(50) NOT NULL,
  ID_LocalidadGrupo  INT NULL,
  ID_Ingeniero       INT NULL,
  Loc_Prioridad      INT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Loc_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  PRIMARY KEY (ID_Almacen, ID_Localidad)
);
