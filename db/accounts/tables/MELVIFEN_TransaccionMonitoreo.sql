-- Interface transactions shown by the monitor (sp_MELVIFEN_TransaccionMonitoreo_Consulta).
CREATE TABLE IF NOT EXISTS MELVIFEN_TransaccionMonitoreo (
  ID_TransaccionMonitoreo INT AUTO_INCREMENT PRIMARY KEY,
  Xen_Interfaz       VARCHAR(100) NOT NULL,
  Xen_Referencia     VARCHAR(100) NULL,
  Xen_Estatus        VARCHAR(50) NULL,
  Xen_Mensaje        VARCHAR(1000) NULL,
  Xen_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
