-- Vehicle types allowed for a procedure (clsFH_Cat_Procedimiento; the class deletes them with a raw DELETE).
CREATE TABLE IF NOT EXISTS FHL_ProcedimientoVehiculoTipo (
  ID_ProcedimientoVehiculoTipo INT AUTO_INCREMENT PRIMARY KEY,
  ID_Procedimiento             INT NOT NULL,
  ID_VehiculoTipo              INT NOT NULL,
  ID_PersonaUsuario            INT NULL,
  Pvt_FechaRegistro            DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
