-- Work orders (clsMELVIFEN_OrdenTrabajo).
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenTrabajo (
  ID_OrdenTrabajo    INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL,
  ID_Procedimiento   INT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaSolicitaServicio INT NULL,
  ID_PersonaAsigna   INT NULL,
  ID_PersonaResponsable INT NULL,
  ID_PrioridadUsuario INT NULL,
  ID_PrioridadDepartamento INT NULL,
  ID_PersonaEntidad  INT NULL,
  Otr_Referencia     VARCHAR(100) NULL,
  Otr_FechaSolicitaEntrega DATETIME NULL,
  Otr_FechaCompromisoEntrega DATETIME NULL,
  Otr_MotivoSolicitud VARCHAR(500) NULL,
  Otr_Notas          VARCHAR(1000) NULL,
  Otr_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
