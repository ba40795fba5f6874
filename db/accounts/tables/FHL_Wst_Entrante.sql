-- JSON received by the web service Wst_02 (sp_FHL_Wst_Entrante; read by sp_MELVIFEN_Wst_02).
CREATE TABLE IF NOT EXISTS FHL_Wst_Entrante (
  ID_Json_Entrante       INT          NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Estatus             INT          NULL,
  Wst_Json_ArchivoNombre VARCHAR(250) NULL,
  Wst_Json               LONGTEXT     NULL,
  Wst_FechaRegistro      DATETIME     NOT NULL DEFAULT CURRENT_TIMESTAMP
);
