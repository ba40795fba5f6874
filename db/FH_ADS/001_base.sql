-- FH_ADS: the organisations (accounts) and the database each one lives in.
-- Read by clsFHL_ClaseBase.obtenerBaseDeDatos (SELECT * FROM FHL_PersonaEntidad ... -> Pem_BaseDatos),
-- clsFHL_Ax_Gasto and the "other company's server" lookups (SELECT Pem_BaseDatos, Pem_Servidor
-- FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = n). The other columns are the ones
-- clsFHL_Cat_PersonaEntidad maps (asignaValores) and the login reads (Pem_Alias, Pem_RazonSocial,
-- Pem_Imagen); the login keeps Pem_RazonSocial as the session database (Session["sBase"]).
CREATE TABLE IF NOT EXISTS FHL_PersonaEntidad (
  ID_PersonaEntidad    INT NOT NULL PRIMARY KEY,
  ID_Estatus           INT NOT NULL DEFAULT 1,
  Pem_Nombre           VARCHAR(150) NULL,
  Pem_RazonSocial      VARCHAR(150) NULL,
  Pem_Alias            VARCHAR(100) NULL,
  Pem_RFC              VARCHAR(20)  NULL,
  Pem_Direccion        VARCHAR(300) NULL,
  Pem_Imagen           VARCHAR(250) NULL,
  Pem_CuentaContable   VARCHAR(50)  NULL,
  ID_AxClienteContable VARCHAR(50)  NULL,
  Pem_BaseDatos        VARCHAR(100) NULL,
  Pem_Servidor         VARCHAR(100) NULL,
  Pem_FechaRegistro    DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);

CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaEntidad LIKE FHL_PersonaEntidad;

INSERT IGNORE INTO FHL_PersonaEntidad
  (ID_PersonaEntidad, Pem_Nombre, Pem_RazonSocial, Pem_Alias, Pem_BaseDatos, Pem_Servidor)
VALUES
  (1, 'FH_RENVEVEL', 'FH_RENVEVEL', 'FH_RENVEVEL', 'FH_RENVEVEL', '127.0.0.1'),
  (2, 'FH_TALRANO',  'FH_TALRANO',  'FH_TALRANO',  'FH_TALRANO',  '127.0.0.1'),
  (3, 'FH_ELVERIX',  'FH_ELVERIX',  'FH_ELVERIX',  'FH_ELVERIX',  '127.0.0.1');

INSERT IGNORE INTO MELVIFEN_PersonaEntidad
  (ID_PersonaEntidad, Pem_Nombre, Pem_RazonSocial, Pem_Alias, Pem_BaseDatos, Pem_Servidor)
SELECT ID_PersonaEntidad, Pem_Nombre, Pem_RazonSocial, Pem_Alias, Pem_BaseDatos, Pem_Servidor
FROM FHL_PersonaEntidad WHERE ID_PersonaEntidad IN (1, 2, 3);
