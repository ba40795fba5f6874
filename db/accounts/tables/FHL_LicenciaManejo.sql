-- Driving licences (clsFHL_Cat_LicenciaManejo).
CREATE TABLE IF NOT EXISTS FHL_LicenciaManejo (
  ID_LicenciaManejo     INT AUTO_INCREMENT PRIMARY KEY,
  ID_LicenciaManejoTipo INT NULL,
  ID_Estatus            INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario     INT NULL,
  Lic_Clave             VARCHAR(30) NOT NULL,
  Lic_Descripcion       VARCHAR(150) NULL,
  Lic_FechaRegistro     DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
