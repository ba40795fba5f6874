-- Nonconformity grades (clsFHL_Cat_Inconformidad.CargaGradoInconformidad).
CREATE TABLE IF NOT EXISTS FHL_InconformidadGrado (
  ID_InconformidadGrado INT AUTO_INCREMENT PRIMARY KEY,
  ing_Descripcion       VARCHAR(100) NOT NULL,
  ID_Estatus            INT NOT NULL DEFAULT 1
);
