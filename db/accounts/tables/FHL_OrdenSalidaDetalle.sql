-- Outbound order lines (sp_FHL_ordensalidaDet); their reservations are in FHL_OrdenSalidaDetalleApartado.
CREATE TABLE IF NOT EXISTS FHL_OrdenSalidaDetalle (
  ID_OrdenSalidaDetalle  INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenSalida         INT NOT NULL,
  ID_Incidencia          VARCHAR(30) NOT NULL,
  ID_Producto            INT NOT NULL,
  ID_PersonaUsuario      INT NULL,
  Osd_Cantidad           DECIMAL(18,4) NOT NULL DEFAULT 0,
  Osd_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Incidencia)
);
