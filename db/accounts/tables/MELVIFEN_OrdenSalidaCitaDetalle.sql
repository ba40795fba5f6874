-- Lines of the delivery-appointment (cita) files of a delivery key, by section (the 850's REF02):
-- sp_MELVIFEN_OrdenSalida_Cita_Secciones_Consulta / sp_MELVIFEN_RPT_OrdenSalida_Cita (clsMELVIFEN_Rpt_OrdenSalida_Cita).
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenSalidaCitaDetalle (
  ID_OrdenSalidaCitaDetalle INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NULL,
  Ocd_ClaveEntrega   VARCHAR(50) NOT NULL,
  E850_REF_REF02     VARCHAR(50) NULL,
  Ocd_Renglon        INT NOT NULL DEFAULT 0,
  Ocd_Texto          VARCHAR(1000) NOT NULL,
  KEY (Ocd_ClaveEntrega)
);
