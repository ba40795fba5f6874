-- Lines of business (clsFHL_Cat_Giro through FH_ADS..sp_FHL_ConsultaCatGiro).
CREATE TABLE IF NOT EXISTS FHL_Giro (
  ID_Giro     INT AUTO_INCREMENT PRIMARY KEY,
  Gir_Nombre  VARCHAR(150) NOT NULL,
  ID_Estatus  INT NOT NULL DEFAULT 1
);
