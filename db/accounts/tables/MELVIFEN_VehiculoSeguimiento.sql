-- Status history of the vehicles (clsMELVIFEN_Prc_VehiculoSeguimiento); the vehicles are MELVIFEN_Vehiculo.
CREATE TABLE IF NOT EXISTS MELVIFEN_VehiculoSeguimiento (
  ID_VehiculoSeguimiento INT AUTO_INCREMENT PRIMARY KEY,
  ID_Vehiculo        INT NOT NULL,
  ID_Estatus         INT NOT NULL,
  ID_Persona         INT NULL,
  Vsg_Nota           VARCHAR(500) NULL,
  ID_IncidenciaManifiesto VARCHAR(30) NULL,
  Vsg_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Vehiculo)
);
