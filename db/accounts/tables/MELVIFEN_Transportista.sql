-- Carriers (sp_MELVIFEN_ConsultaCatTransportista, sp_MELVIFEN_Transportista; clsMELVIFEN_Cat_Transportista).
CREATE TABLE IF NOT EXISTS MELVIFEN_Transportista (
  ID_Transportista                INT AUTO_INCREMENT PRIMARY KEY,
  ID_ViaComunicacion              INT NULL,
  Tra_Descripcion                 VARCHAR(150) NOT NULL,
  Tra_SCAC                        VARCHAR(10) NULL,
  Tra_ClaveTransportistaDeCliente INT NULL,
  ID_Estatus                      INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario               INT NULL,
  Tra_FechaRegistro               DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
