-- Fuels (clsMELVIFEN_Cat_Combustible, sp_MELVIFEN_CombustibleConsulta).
CREATE TABLE IF NOT EXISTS MELVIFEN_Combustible (
  ID_Combustible  INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Com_Descripcion VARCHAR(100) NOT NULL,
  ID_Estatus      INT NOT NULL DEFAULT 1
);
