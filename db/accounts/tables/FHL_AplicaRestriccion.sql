-- How a restriction applies (sp_FHL_Cat_AplicaRestriccion).
CREATE TABLE IF NOT EXISTS FHL_AplicaRestriccion (
  ID_AplicaRestriccion INT AUTO_INCREMENT PRIMARY KEY,
  Descripcion          VARCHAR(250) NOT NULL,
  ID_Estatus           INT NOT NULL DEFAULT 1
);
