-- Drivers and vehicle of a manifest (clsMELVIFEN_ManifiestoOperador). ID_Estatus 1 active, 2 disabled.
CREATE TABLE IF NOT EXISTS MELVIFEN_ManifiestoOperador (
  ID_ManifiestoOperador INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL,
  ID_PersonaOperador INT NOT NULL,
  ID_Vehiculo        INT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Mop_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
