-- Carrier tracking events per RMA / guide (sp_FHL_SeguimientoServicios, sp_FHL_SeguimientoConsultaRMA).
CREATE TABLE IF NOT EXISTS FHL_Tracking (
  ID_Tracking      INT AUTO_INCREMENT PRIMARY KEY,
  Tra_RMA          VARCHAR(50) NOT NULL,
  ID_Carrier       INT NOT NULL,
  Tra_Mensaje      VARCHAR(250) NOT NULL,
  Tra_FechaMensaje DATETIME NOT NULL,
  Tra_Lugar        VARCHAR(150) NULL,
  Tra_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY (Tra_RMA, ID_Carrier, Tra_FechaMensaje, Tra_Mensaje)
);
