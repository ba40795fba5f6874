-- Manifests (a vehicle's trip): clsFHL_Prc_Manifiesto (default database FH_DISTRIBUCION); the Crystal reports select on
-- FHL_Manifiesto.ID_Manifiesto. ID_Incidencia is the manifest's ticket.
CREATE TABLE IF NOT EXISTS FHL_Manifiesto (
  ID_Manifiesto          INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia          VARCHAR(30) NOT NULL UNIQUE,
  ID_IncidenciaPadre     VARCHAR(30) NULL,
  ID_PersonaSupervisor   INT NULL,
  ID_Estatus             INT NOT NULL DEFAULT 1,
  ID_PersonaOperador     INT NULL,
  ID_Vehiculo            INT NULL,
  ID_VehiculoRemolcable  INT NULL,
  Man_Placas             VARCHAR(30) NULL,
  Man_CajaTrailer        VARCHAR(30) NULL,
  Man_Referencia         VARCHAR(100) NULL,
  Man_FechaEmbarque      DATETIME NULL,
  Man_FechaEstimadaRegreso DATETIME NULL,
  Man_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
