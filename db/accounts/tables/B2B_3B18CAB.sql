-- 3B18 header: only the guide confirmation the 3B3 v12 job updates (sp_B2B_3b18CAB_ActulizaGuia).
CREATE TABLE IF NOT EXISTS B2B_3B18CAB (
  ID_B2B_3B18_Cab       INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia         INT NULL,
  C3b18_GUIAConfirmada  VARCHAR(50) NULL
);
