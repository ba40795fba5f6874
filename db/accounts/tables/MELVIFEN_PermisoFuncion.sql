-- Functions a person (or a role) may use (clsMELVIFEN_PermisoFuncion).
CREATE TABLE IF NOT EXISTS MELVIFEN_PermisoFuncion (
  ID_PermisoFuncion  INT AUTO_INCREMENT PRIMARY KEY,
  ID_Funcion         INT NOT NULL,
  Fun_Nombre         VARCHAR(100) NOT NULL,
  ID_Persona         INT NULL,
  ID_Roll            INT NULL
);
