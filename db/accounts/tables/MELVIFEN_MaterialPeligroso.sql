-- Hazardous materials. sp_MELVIFEN_MaterialPeligroso (clsMELVIFEN_Cat_MaterialPeligroso).
CREATE TABLE IF NOT EXISTS MELVIFEN_MaterialPeligroso (
  ID_MaterialPeligroso INT AUTO_INCREMENT PRIMARY KEY,
  MatP_Nombre          VARCHAR(200) NOT NULL,
  ID_PersonaUsuario    INT NULL,
  MatP_FechaRegistro   DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
