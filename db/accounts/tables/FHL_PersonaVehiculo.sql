-- Operator <-> vehicle assignments (clsFHL_Cat_PersonaVehiculo; PersonaPermisoNegocio's vehicles).
CREATE TABLE IF NOT EXISTS FHL_PersonaVehiculo (
  ID_PersonaVehiculo INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaOperador INT NOT NULL,
  ID_Vehiculo        INT NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Pve_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
