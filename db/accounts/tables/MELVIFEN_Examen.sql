-- Exams (clsMELVIFEN_Cat_Examen).
CREATE TABLE IF NOT EXISTS MELVIFEN_Examen (
  ID_Examen          INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Exa_Clave          VARCHAR(50)  NOT NULL,
  Exa_Descripcion    VARCHAR(250) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  Exa_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_Exa_Clave (Exa_Clave)
);
