-- Product types. sp_MELVIFEN_ProductoTipo (clsMELVIFEN_Cat_ProductoTipo).
CREATE TABLE IF NOT EXISTS MELVIFEN_ProductoTipo (
  ID_ProductoTipo   INT AUTO_INCREMENT PRIMARY KEY,
  Pit_Descripcion   VARCHAR(150) NOT NULL,
  ID_PersonaUsuario INT NOT NULL DEFAULT 0,
  Pit_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
