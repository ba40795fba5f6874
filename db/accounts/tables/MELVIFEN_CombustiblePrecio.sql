-- Fuel prices per litre over time (sp_MELVIFEN_CombustibleConsultaPrecioMasReciente).
CREATE TABLE IF NOT EXISTS MELVIFEN_CombustiblePrecio (
  ID_CombustiblePrecio INT AUTO_INCREMENT PRIMARY KEY,
  ID_Combustible     INT NOT NULL,
  PrecioPorLitro     DECIMAL(18,4) NOT NULL,
  Cpr_Fecha          DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
