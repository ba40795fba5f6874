-- Additional services. sp_MELVIFEN_ConsultaServiciosAdicionales and a SELECT (clsMELVIFEN_Cat_ServiciosAdicionales).
CREATE TABLE IF NOT EXISTS MELVIFEN_ServicioAdicional (
  ID_ServicioAdicional INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaUsuario    INT NULL,
  Sea_Descripcion      VARCHAR(150) NOT NULL,
  Sea_IncluyeMonto     TINYINT NOT NULL DEFAULT 0,
  Sea_IncluyePersona   TINYINT NOT NULL DEFAULT 0,
  ID_Estatus           INT NOT NULL DEFAULT 1,
  Sea_FechaRegistro    DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
