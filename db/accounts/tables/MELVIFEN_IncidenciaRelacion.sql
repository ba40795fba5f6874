-- Parent/child ticket links (clsMELVIFEN_IncidenciaRelacion, cls_FHL_Prc_IncidenciaRelacion). ID_Estatus 1 active, 2 cancelled.
CREATE TABLE IF NOT EXISTS MELVIFEN_IncidenciaRelacion (
  ID_IncidenciaRelacion INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL,
  ID_IncidenciaHijo  VARCHAR(30) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Ire_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Incidencia)
);
