-- Production orders (clsFHL_Prc_OrdenProduccion). ID_Estatus 1 = captured, 2 = split into pallets, 3 = executing.
-- ID_IncidenciaEnvio: the outbound order made by sp_FHL_OrdenProduccionTicketEnvio.
CREATE TABLE IF NOT EXISTS FHL_OrdenProduccion (
  ID_OrdenProduccion          INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia               VARCHAR(30) NOT NULL UNIQUE,
  ID_Procedimiento            INT NULL,
  ID_Estatus                  INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario           INT NULL,
  Opr_Referencia              VARCHAR(100) NULL,
  Opr_FechaInicioProduccion   DATETIME NULL,
  Opr_FechaTerminoProduccion  DATETIME NULL,
  Opr_Observaciones           VARCHAR(1000) NULL,
  Opr_FechaEjecucion          DATETIME NULL,
  ID_IncidenciaEnvio          VARCHAR(30) NULL,
  Opr_FechaRegistro           DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
