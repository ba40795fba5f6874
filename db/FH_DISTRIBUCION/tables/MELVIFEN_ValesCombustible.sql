-- Fuel vouchers in FH_DISTRIBUCION, where the fuel-card statement import (clsMELVIFEN_Imp_ValeCombustible) records each
-- transaction as a used voucher. Same columns as the account databases' MELVIFEN_ValesCombustible (db/accounts/tables).
CREATE TABLE IF NOT EXISTS MELVIFEN_ValesCombustible (
  ID_ValesComb       INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL DEFAULT '',
  ID_IncidenciaAsociado VARCHAR(30) NULL,
  ID_PersonaUsuario  INT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_Vehiculo        INT NULL,
  ID_PersonaOperador INT NULL,
  ValCom_NoVale      VARCHAR(50) NULL,
  ValCom_Precio      DECIMAL(18,4) NOT NULL DEFAULT 0,
  ValCom_Litros      DECIMAL(18,4) NOT NULL DEFAULT 0,
  ValCom_KilometrajeFinal DECIMAL(18,2) NOT NULL DEFAULT 0,
  ValCom_PrecioGasolina DECIMAL(18,4) NOT NULL DEFAULT 0,
  ValCom_Fecha       DATETIME NULL,
  ID_Zona            INT NULL,
  ValCom_Observacion VARCHAR(500) NULL,
  ValCom_FechaUso    DATETIME NULL,
  ValCom_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Incidencia)
);
