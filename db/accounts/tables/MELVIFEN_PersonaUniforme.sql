-- Uniforms handed to a person (sp_MELVIFEN_UniformesConsulta).
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaUniforme (
  ID_PersonaUniforme INT AUTO_INCREMENT PRIMARY KEY,
  ID_Persona         INT NOT NULL,
  Uni_Descripcion    VARCHAR(100) NOT NULL,
  Uni_Talla          VARCHAR(20) NULL,
  Uni_Cantidad       INT NOT NULL DEFAULT 1,
  Uni_FechaEntrega   DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
