-- Product presentations. sp_MELVIFEN_ProductoPresentacion (clsMELVIFEN_Cat_ProductoPresentacion).
CREATE TABLE IF NOT EXISTS MELVIFEN_ProductoPresentacion (
  ID_ProductoPresentacion INT AUTO_INCREMENT PRIMARY KEY,
  Pps_Descripcion         VARCHAR(150) NOT NULL,
  ID_PersonaUsuario       INT NOT NULL DEFAULT 0,
  Pps_FechaRegistro       DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
