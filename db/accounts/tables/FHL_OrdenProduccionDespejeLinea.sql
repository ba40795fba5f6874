-- Line-clearance concepts checked for a production order (sp_FHL_OrdenProduccionDespejeLinea).
CREATE TABLE IF NOT EXISTS FHL_OrdenProduccionDespejeLinea (
  ID_OrdenProduccionDespejeLinea INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia               VARCHAR(30) NOT NULL,
  ID_DespejeLineaConcepto     INT NOT NULL,
  Odl_FechaDespejeLinea       DATETIME NULL,
  ID_PersonaUsuario           INT NULL,
  KEY (ID_Incidencia)
);
