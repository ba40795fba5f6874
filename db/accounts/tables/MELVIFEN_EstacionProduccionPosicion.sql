-- Positions at a production station (clsMELVIFEN_Cat_EstacionProduccionPosicion).
CREATE TABLE IF NOT EXISTS MELVIFEN_EstacionProduccionPosicion (
  ID_EstacionProduccionPosicion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Epo_Descripcion               VARCHAR(150) NOT NULL,
  ID_Estatus                    INT NOT NULL DEFAULT 1
);
