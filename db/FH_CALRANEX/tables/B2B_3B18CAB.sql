-- CALRANEX's 3B18 import/export follow-up per ticket (clsFHL_Prc_Seguimiento: MAWB, product type/FOB, job number, freight/weight).
CREATE TABLE IF NOT EXISTS B2B_3B18CAB (
  ID_B2B_3B18_Cab      INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia        VARCHAR(30) NOT NULL,
  ID_PersonaUsuario    INT NULL,
  C3b18_ClaveProducto  VARCHAR(50) NULL,
  C3b18_MAWB           VARCHAR(50) NULL,
  C3b18_FechaMAWB      DATE NULL,
  C3b18_TipoProducto   VARCHAR(100) NULL,
  C3b18_FOB            DECIMAL(18,4) NULL,
  C3b18_JobNumber      VARCHAR(50) NULL,
  C3b18_Flete          DECIMAL(18,4) NULL,
  C3b18_Peso           DECIMAL(18,4) NULL,
  KEY (ID_Incidencia)
);
