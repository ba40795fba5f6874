-- Pallets a production order is split into (sp_FHL_OrdenProduccionDividir); ID_Proceso is the step reached
-- (sp_FHL_OrdenProduccionTarimaSeguimientoAvanza), 0 = not started.
CREATE TABLE IF NOT EXISTS FHL_OrdenProduccionTarima (
  ID_OrdenProduccionTarima    INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia               VARCHAR(30) NOT NULL,
  ID_OrdenProduccionDetalle   INT NOT NULL,
  ID_OrdenProduccionEstacionProduccion INT NULL,
  ID_Producto                 INT NOT NULL,
  Opt_Clave                   VARCHAR(50) NOT NULL UNIQUE,
  Opt_ClaveCliente            VARCHAR(50) NULL,
  Opt_Cantidad                DECIMAL(18,4) NOT NULL DEFAULT 0,
  ID_Proceso                  INT NOT NULL DEFAULT 0,
  Opt_FechaRegistro           DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Incidencia)
);
