-- E-mail recipients of a report (menu entry) (cls_FHL_Cat_Reporte_Destinatarios, ClsUtilities.EnviaReporte).
CREATE TABLE IF NOT EXISTS FHL_ReporteDestinatario (
  ID_ReporteDestinatario      INT AUTO_INCREMENT PRIMARY KEY,
  ID_Menu                     INT NOT NULL,
  ID_PersonaRegistro          INT NULL,
  reDes_PersonasDestinatarios VARCHAR(250) NULL,
  reDes_CorreoElectronico     VARCHAR(250) NOT NULL,
  reDes_FechaRegistro         DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
