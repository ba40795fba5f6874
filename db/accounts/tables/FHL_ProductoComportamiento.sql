-- Product behaviours (clsFHL_Cat_ProductoComportamiento).
CREATE TABLE IF NOT EXISTS FHL_ProductoComportamiento (
  ID_ProductoComportamiento INT AUTO_INCREMENT PRIMARY KEY,
  Pcc_Descripcion           VARCHAR(150) NOT NULL,
  ID_Estatus                INT NOT NULL DEFAULT 1
);
