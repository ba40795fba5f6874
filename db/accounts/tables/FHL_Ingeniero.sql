-- Engineers (clsFHL_Cat_Ingeniero).
CREATE TABLE IF NOT EXISTS FHL_Ingeniero (
  ID_Ingeniero           INT AUTO_INCREMENT PRIMARY KEY,
  ID_Persona             INT NULL,
  ID_IngenieroSupervisor INT NULL,
  ID_Estatus             INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario      INT NULL,
  Ing_Usuario            VARCHAR(50) NOT NULL,
  Ing_IDCliente          VARCHAR(50) NULL,
  Ing_Nombre             VARCHAR(100) NULL,
  Ing_Paterno            VARCHAR(100) NULL,
  Ing_Materno            VARCHAR(100) NULL,
  Ing_UsuarioSupervisor  VARCHAR(50) NULL,
  Ing_Grupo              VARCHAR(50) NULL,
  Ing_Subgrupo           VARCHAR(50) NULL,
  Ing_Roll               VARCHAR(50) NULL,
  Ing_Ciudad             VARCHAR(100) NULL,
  Ing_Correo             VARCHAR(150) NULL,
  Ing_CorreoSupervisor   VARCHAR(150) NULL,
  Ing_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
