-- Customs status of a 3B18 import (clsB2B_3B18_Imp_Aduana_Estatus; sp_B2B_3b18_Imp_Aduana_Estatus).
CREATE TABLE IF NOT EXISTS B2B_3B18_Imp_Aduana_Estatus (
  ID_B2B_3b18_Imp_Aduana_Estatus INT AUTO_INCREMENT PRIMARY KEY,
  ID_B2B_3B18_Cab        INT NOT NULL,
  ID_PersonaUsuario      INT NULL,
  ID_Estatus             INT NOT NULL DEFAULT 1,
  ID_Incidencia          INT NULL,
  IAE_Pedimento          VARCHAR(50) NULL,
  IAE_AduanaClave        VARCHAR(20) NULL,
  IAE_AduanaNombre       VARCHAR(150) NULL,
  IAE_FechaAduanaLlegada DATETIME NULL,
  IAE_FechaAduanaLibera  DATETIME NULL,
  IAE_FechaAduanaRetiene DATETIME NULL,
  IAE_Retenido           BIT NULL,
  IAE_FechaRegistro      DATETIME NULL
);
