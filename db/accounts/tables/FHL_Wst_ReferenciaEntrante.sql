-- Status queries received by the web service (Wst_03): the reference asked for (sp_FHL_Wst_ReferenciaEntrante).
CREATE TABLE IF NOT EXISTS FHL_Wst_ReferenciaEntrante (
  ID_ReferenciaEntrante INT          NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Incidencia            VARCHAR(100) NULL,
  Ref_FechaRegistro     DATETIME     NOT NULL DEFAULT CURRENT_TIMESTAMP
);
