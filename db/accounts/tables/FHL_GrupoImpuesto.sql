-- Tax groups (clsFHL_Cat_GrupoImpuesto).
CREATE TABLE IF NOT EXISTS FHL_GrupoImpuesto (
  ID_GrupoImpuesto INT AUTO_INCREMENT PRIMARY KEY,
  Gri_Clave        VARCHAR(30) NULL,
  Gri_Descripcion  VARCHAR(150) NOT NULL,
  ID_Estatus       INT NOT NULL DEFAULT 1
);
