-- The lines of the outbound order carried by a Wst_02 JSON, as received (sp_MELVIFEN_Wst_02).
CREATE TABLE IF NOT EXISTS MELVIFEN_Wst02_OrdenSalidaDetalle (
  ID_Wst02_OrdenSalidaDetalle INT           NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Json_Entrante            INT           NOT NULL,
  Prd_ClaveProducto           VARCHAR(100)  NULL,
  Osd_Cantidad                DECIMAL(18,4) NULL,
  Osd_Lote                    VARCHAR(100)  NULL,
  KEY (ID_Json_Entrante)
);
