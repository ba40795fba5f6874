-- Every stock push to the shop (Wst_43/44) with what was sent and the shop's reply (sp_MELVIFEN_Wst_Saliente_Stock).
CREATE TABLE IF NOT EXISTS MELVIFEN_Wst_Saliente_Stock (
  ID_Wst_Saliente_Stock INT          NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia         VARCHAR(30)  NULL,
  ID_Wst_Tipo           VARCHAR(20)  NULL,
  ID_PersonaUsuario     INT          NULL,
  Wst_Token             VARCHAR(500) NULL,
  Wst_Url_Stock         VARCHAR(500) NULL,
  Wst_Json_Salida       LONGTEXT     NULL,
  Wst_Json_Respuesta    LONGTEXT     NULL,
  Wst_FechaRegistro     DATETIME     NOT NULL DEFAULT CURRENT_TIMESTAMP
);
