-- Relocation orders (clsMELVIFEN_Prc_OrdenReubicacion), known by their ticket ('REU...'). ID_Estatus 1 open, 2 applied.
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenReubicacion (
  ID_OrdenReubicacion INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL DEFAULT '',
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Orb_Referencia     VARCHAR(100) NULL,
  Orb_Nota           VARCHAR(500) NULL,
  Orb_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Orb_FechaAfectacion DATETIME NULL,
  KEY (ID_Incidencia)
);
