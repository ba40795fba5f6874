-- Stock reserved ("apartado") for an outbound line from one posted receipt line.
CREATE TABLE IF NOT EXISTS FHL_OrdenSalidaDetalleApartado (
  ID_OrdenSalidaDetalleApartado INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenSalidaDetalle  INT NOT NULL,
  ID_Incidencia          VARCHAR(30) NOT NULL,
  ID_OrdenEntradaDetalle INT NOT NULL,
  ID_PersonaUsuario      INT NULL,
  Oda_Cantidad           DECIMAL(18,4) NOT NULL DEFAULT 0,
  Osl_Tarima             VARCHAR(100) NULL,
  Oda_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Incidencia), KEY (ID_OrdenSalidaDetalle)
);
