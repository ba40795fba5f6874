-- Process steps each production pallet went through (sp_FHL_OrdenProduccionTarimaSeguimientoAvanza).
CREATE TABLE IF NOT EXISTS FHL_OrdenProduccionTarimaSeguimiento (
  ID_OrdenProduccionTarimaSeguimiento INT AUTO_INCREMENT PRIMARY KEY,
  Opt_Clave                   VARCHAR(50) NOT NULL,
  ID_Proceso                  INT NOT NULL,
  ID_PersonaUsuario           INT NULL,
  Opts_FInicioProceso         DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Opts_FFinProceso            DATETIME NULL,
  KEY (Opt_Clave)
);
