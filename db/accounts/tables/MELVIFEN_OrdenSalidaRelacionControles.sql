-- Customs controls (references, pedimento, packages, measures) of an outbound-order ticket; each is a
-- detail line of the ticket's guide in Dynamics AX.
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenSalidaRelacionControles (
  ID_OrdenSalidaRelacionControles INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia VARCHAR(30) NOT NULL,
  Referencia VARCHAR(50) NOT NULL,
  Pedimento INT NULL,
  Aduana VARCHAR(20) NULL,
  Peso DECIMAL(18,3) NULL,
  Bultos INT NULL,
  Alto DECIMAL(18,3) NULL,
  Largo DECIMAL(18,3) NULL,
  Ancho DECIMAL(18,3) NULL,
  Osc_AxRecID INT NOT NULL DEFAULT 0,
  Osc_FechaEnvioAx DATETIME NULL,
  KEY ix_Incidencia (ID_Incidencia)
);
