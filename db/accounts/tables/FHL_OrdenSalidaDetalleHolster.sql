-- "Holster" lines of an outbound order: a product by its second key and case size (sp_FHL_OrdensalidaDetHolster).
CREATE TABLE IF NOT EXISTS FHL_OrdenSalidaDetalleHolster (
  ID_OrdenSalidaDetalleHolster INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia           VARCHAR(30) NOT NULL,
  Prd_ClaveProducto2      VARCHAR(50) NOT NULL,
  CaseSize                VARCHAR(30) NULL,
  Osd_Cantidad            DECIMAL(18,4) NOT NULL DEFAULT 0,
  ID_PersonaUsuario       INT NULL,
  KEY (ID_Incidencia)
);
