-- Menu permissions of a person (ID_Persona) or of a role (ID_Roll, ID_Persona 0). clsMELVIFEN_Cat_Seguridad.
CREATE TABLE IF NOT EXISTS MELVIFEN_Permiso (
  ID_Permiso    INT AUTO_INCREMENT PRIMARY KEY,
  ID_Persona    INT NOT NULL DEFAULT 0,
  ID_Roll       INT NOT NULL DEFAULT 0,
  ID_Menu       INT NOT NULL,
  Per_Lectura   TINYINT NOT NULL DEFAULT 0,
  Per_Escritura TINYINT NOT NULL DEFAULT 0,
  Per_Visible   TINYINT NOT NULL DEFAULT 0,
  UNIQUE KEY UX_Permiso (ID_Persona, ID_Roll, ID_Menu)
);
