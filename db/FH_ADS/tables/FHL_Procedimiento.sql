-- Procedures (service types), global: saved by FH_ADS..sp_FHL_ProcedimientoCabEdit (clsFH_Cat_Procedimiento);
-- every account database sees them through its view FHL_Procedimiento.
CREATE TABLE IF NOT EXISTS FHL_Procedimiento (
  ID_Procedimiento                INT AUTO_INCREMENT PRIMARY KEY,
  ID_Estatus                      INT NOT NULL DEFAULT 1,
  Pro_Giro                        VARCHAR(50) NULL,
  Pro_Nombre                      VARCHAR(150) NOT NULL,
  Pro_TiempoDeAtencion            INT NULL,
  Pro_Tipo                        VARCHAR(5) NULL,
  Pro_ValidaPrioridad             INT NULL,
  Pro_ValidaZona                  INT NULL,
  Pro_FechaEntregaCalculada       INT NULL,
  Pro_ActualizaFTerSoDistribucion INT NULL,
  Pro_Nombre_En_US                VARCHAR(150) NULL,
  Pro_AfectaInventario            INT NULL,
  ValidacionCV                    VARCHAR(50) NULL,
  ID_PersonaUsuario               INT NULL,
  ID_ProcedimientoTipo            INT NULL,
  Pro_CostoPresupuestado          DECIMAL(18,4) NULL,
  ID_CuentaContable               INT NULL,
  Pro_FechaRegistro               DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
