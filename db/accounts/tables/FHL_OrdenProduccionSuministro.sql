-- Supplies (components) a production order consumes (sp_FHL_OrdenProduccionSuministro).
CREATE TABLE IF NOT EXISTS FHL_OrdenProduccionSuministro (
  ID_OrdenProduccionSuministro INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia               VARCHAR(30) NOT NULL,
  ID_Producto                 INT NOT NULL,
  ID_PersonaUsuario           INT NULL,
  KEY (ID_Incidencia)
);
