-- Helpers on a manifest (clsMELVIFEN_ManifiestoAuxiliar). ID_Estatus 1 active, 2 disabled.
CREATE TABLE IF NOT EXISTS MELVIFEN_ManifiestoAuxiliar (
  ID_ManifiestoAuxiliar INT AUTO_INCREMENT PRIMARY KEY,
  ID_Manifiesto      INT NULL,
  ID_Incidencia      VARCHAR(30) NULL,
  ID_PersonaAuxiliar INT NOT NULL,
  ID_Transportista   INT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Mau_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
