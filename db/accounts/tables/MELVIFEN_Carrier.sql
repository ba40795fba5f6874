-- The carriers of the OnTransit tracking service (sP_MELVIFEN_Carrier_OnTransit, clsMELVIFEN_Cat_Transportista).
CREATE TABLE IF NOT EXISTS MELVIFEN_Carrier (
  id_Carrier      INT AUTO_INCREMENT PRIMARY KEY,
  Car_Descripcion VARCHAR(150) NOT NULL,
  ID_Estatus      INT NOT NULL DEFAULT 1
);
