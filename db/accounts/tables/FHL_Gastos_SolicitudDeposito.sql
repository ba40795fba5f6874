-- Deposit requests (solicitud de depósito) for a trip, sent to Dynamics AX (clsFHL_Ax_Gasto.generaSolicitudDeposito).
CREATE TABLE IF NOT EXISTS FHL_Gastos_SolicitudDeposito (
  ID_Incidencia VARCHAR(30) NOT NULL PRIMARY KEY,
  ID_PersonaOperador INT NOT NULL DEFAULT 0,
  CuentaContable VARCHAR(50) NOT NULL DEFAULT '',
  TotalSolicitudDeposito DECIMAL(18,2) NOT NULL DEFAULT 0,
  EcoUnidad VARCHAR(50) NOT NULL DEFAULT '',
  ID_SolicitudDepositoSistemaContable INT NOT NULL DEFAULT 0,
  ID_Estatus INT NULL,
  ID_PersonaUsuario INT NULL,
  Sds_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Sds_FechaEnvio DATETIME NULL
);
