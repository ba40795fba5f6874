-- Billing rates of a warehouse (sp_MELVIFEN_SalidasEstatusFacturacionTasas, clsMELVIFEN_Cat_Tasas).
CREATE TABLE IF NOT EXISTS MELVIFEN_SalidasEstatusFacturacionTasas (
  ID_SalidasEstatusFacturacionTasas INT AUTO_INCREMENT PRIMARY KEY,
  descripciontasa                   VARCHAR(150) NOT NULL,
  cargominimo                       DOUBLE NULL,
  tarifaneta                        DOUBLE NULL,
  costoOperacion                    DOUBLE NULL,
  ID_Almacen                        INT NULL
);
