-- Outbound-order lines (ID_Incidencia = the order's ticket). Columns after
-- sp_MELVIFEN_OrdenSalidaDet_Mobil's parameters. Written by sp_MELVIFEN_Wst02_Genera_OrdenSalida.
CREATE TABLE IF NOT EXISTS FHL_OrdenSalidaDetalle (
  ID_OrdenSalidaDetalle INT           NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia         VARCHAR(30)   NOT NULL,
  ID_PersonaUsuario     INT           NULL,
  ID_Producto           INT           NOT NULL,
  Osd_Cantidad          DECIMAL(18,4) NOT NULL,
  Osd_CantidadApartado  DECIMAL(18,4) NULL,
  Osd_Lote              VARCHAR(100)  NULL,
  Osd_Serie             VARCHAR(100)  NULL,
  KEY (ID_Incidencia)
);
