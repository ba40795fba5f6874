-- The organisations as each account database sees them (same columns as FH_ADS.MELVIFEN_PersonaEntidad).
-- Read in the session's database by the "client entity's server" lookups:
-- SELECT Pem_BaseDatos, Pem_Servidor FROM MELVIFEN_PersonaEntidad WHERE ID_PersonaEntidad = n
-- (clsMELVIFEN_Cat_Moneda, _Puerta, _Tarifa, _TipoServicioDistribucion, _VehiculoFamilia).
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaEntidad (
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
