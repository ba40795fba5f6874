-- Reply JSON the web service Wst_02 sent for each received JSON (sp_FHL_Wst_Saliente).
CREATE TABLE IF NOT EXISTS FHL_Wst_Saliente (
  ID_Json_Saliente  INT      NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Json_Entrante  INT      NULL,
  Jsa_Json          LONGTEXT NULL,
  Jsa_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
