-- Vehicle budget allocations (clsMELVIFEN_Prc_AsignacionPresupuesto).
CREATE TABLE IF NOT EXISTS MELVIFEN_AsignacionPresupuesto (
  ID_AsignacionPresupuesto INT AUTO_INCREMENT PRIMARY KEY,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_Procedimiento   INT NOT NULL,
  ID_PersonaUsuario  INT NULL,
  ID_VehiculoFamilia INT NOT NULL DEFAULT 0,
  ID_VehiculoTipo    INT NOT NULL DEFAULT 0,
  ID_Vehiculo        INT NOT NULL DEFAULT 0,
  Apr_FechaInicio    DATE NOT NULL,
  Apr_FechaTermino   DATE NOT NULL,
  Apr_MontoAsignado  DECIMAL(18,4) NOT NULL DEFAULT 0,
  Apr_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
