-- Fuel levels. sp_MELVIFEN_NivelCombustibleConsulta (clsMELVIFEN_Cat_NivelCombustible).
CREATE TABLE IF NOT EXISTS MELVIFEN_NivelCombustible (
  ID_NivelCombustible INT AUTO_INCREMENT PRIMARY KEY,
  Nic_Descripcion     VARCHAR(100) NOT NULL
);
