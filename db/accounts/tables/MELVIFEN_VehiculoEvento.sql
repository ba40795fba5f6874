-- Vehicle events (sp_MELVIFEN_VehiculoEventoCab*, clsMELVIFEN_Cat_VehiculoEvento).
CREATE TABLE IF NOT EXISTS MELVIFEN_VehiculoEvento (
  id_VeEvento       INT AUTO_INCREMENT PRIMARY KEY,
  veENombre         VARCHAR(150) NOT NULL,
  ID_PersonaUsuario INT NULL
);
