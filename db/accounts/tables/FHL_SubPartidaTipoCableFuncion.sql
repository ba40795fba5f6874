-- Tariff sub-items of the cable types (clsFHL_Prc_Seguimiento.ObtieneCat_SubPartidaTipoCable).
CREATE TABLE IF NOT EXISTS FHL_SubPartidaTipoCableFuncion (
  ID_Subpartida    INT AUTO_INCREMENT PRIMARY KEY,
  SubC_Descripcion VARCHAR(250) NOT NULL,
  ID_Estatus       INT NOT NULL DEFAULT 1
);
