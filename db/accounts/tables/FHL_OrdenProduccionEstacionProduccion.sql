-- Share of a production line assigned to a station, and how many pallets it makes (sp_FHL_OrdenProduccionEstacionProduccion).
CREATE TABLE IF NOT EXISTS FHL_OrdenProduccionEstacionProduccion (
  ID_OrdenProduccionEstacionProduccion INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenProduccionDetalle   INT NOT NULL,
  ID_EstacionProduccion       INT NOT NULL,
  Ope_Porcentaje              INT NOT NULL DEFAULT 0,
  Ope_CantidadTarimas         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario           INT NULL
);
