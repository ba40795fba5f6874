-- Service-order lines by ticket and service order (OS), with the pickup status the sheet of
-- clsMELVIFEN_Imp_ActualizaOS reports (sp_MELVIFEN_ActualizaOSDetalle).
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenServicioDetalle (
  ID_OrdenServicioDetalle INT AUTO_INCREMENT PRIMARY KEY,
  Osd_Ticket            VARCHAR(50) NOT NULL,
  Osd_OS                VARCHAR(50) NOT NULL,
  Osd_TipoServicio      VARCHAR(100) NULL,
  Osd_Cac               VARCHAR(50) NULL,
  Osd_Estatus           VARCHAR(50) NULL,
  ID_Incidencia         INT NULL,
  ID_PersonaOperador    INT NULL,
  Osd_Contacto          VARCHAR(150) NULL,
  Osd_Notas             VARCHAR(500) NULL,
  ID_PersonaUsuario     INT NULL,
  Osd_FechaActualizacion DATETIME NULL,
  Osd_FechaRegistro     DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY (Osd_Ticket, Osd_OS)
);
