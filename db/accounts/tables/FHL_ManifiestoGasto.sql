-- Expenses of a manifest's trip (clsFHL_Prc_ManifiestoCuenta.GuardaManifiestoGasto -> sp_FHL_GuardaManifiestoGastos).
CREATE TABLE IF NOT EXISTS FHL_ManifiestoGasto (
  Id_ManifiestoGasto     INT AUTO_INCREMENT PRIMARY KEY,
  Id_Incidencia          VARCHAR(30) NOT NULL,
  Id_PersonaRegistra     INT NULL,
  Id_PersonaAutoriza     INT NULL,
  id_CuentaContable      INT NULL,
  ManGas_Documento       VARCHAR(100) NULL,
  ManGas_Importe         DECIMAL(18,4) NOT NULL DEFAULT 0,
  ManGas_ImporteConIva   DECIMAL(18,4) NOT NULL DEFAULT 0,
  ManGas_Iva             INT NULL,
  ManGas_FechaGasto      DATETIME NULL,
  ManGas_FechaAutorizacion DATETIME NULL,
  ManGas_FechaRegistro   DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Id_Incidencia)
);
