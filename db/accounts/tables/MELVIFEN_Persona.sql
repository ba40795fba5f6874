-- System users / people (clsMELVIFEN_Cat_Persona: the columns it sends and reads).
-- ID_Roll: the person's role (MELVIFEN_Roll); ID_Empresa: the company the person belongs to.
CREATE TABLE IF NOT EXISTS MELVIFEN_Persona (
  ID_Persona               INT AUTO_INCREMENT PRIMARY KEY,
  ID_Estatus               INT NOT NULL DEFAULT 1,          -- 2 = inactive
  Per_Nombre               VARCHAR(100) NULL,
  Per_Paterno              VARCHAR(100) NULL,
  Per_Materno              VARCHAR(100) NULL,
  Per_Alias                VARCHAR(100) NULL,
  Per_Contrasena           VARCHAR(100) NULL,
  Per_Correo               VARCHAR(200) NULL,
  Per_RazonSocial          VARCHAR(200) NULL,
  Per_Direccion            VARCHAR(300) NULL,
  Per_RFC                  VARCHAR(20)  NULL,
  Per_NumeroEmpleado       VARCHAR(30)  NULL,
  Per_CodigoAx_Proveedor   VARCHAR(50)  NULL,
  Per_Marcacion            VARCHAR(50)  NULL,
  Per_Imagen               VARCHAR(250) NULL,
  Per_RazonFiscal          VARCHAR(200) NULL,
  Per_CuentaContable       VARCHAR(50)  NULL,
  Per_IMEI                 VARCHAR(50)  NULL,
  ID_Roll                  INT NULL,
  ID_Empresa               INT NULL,
  ID_EntidadNegocioTipo    INT NULL,
  ID_PersonaPadre          INT NULL,
  ID_EntidadNegocioEmpresa INT NULL,
  ID_EntidadNegocioCliente INT NULL,
  ID_Horario               INT NULL,
  ID_JerarquiaPadre        INT NULL,
  ID_PersonaUsuario        INT NULL,
  Per_FechaUltCambioPwd    DATETIME NULL,
  Per_FechaRegistro        DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
