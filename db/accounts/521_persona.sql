-- People / system users (clsMELVIFEN_Cat_Persona; clsMELVIFEN_Cat_Proveedor inherits it). Every account database.
-- A person's role is MELVIFEN_Persona.ID_Roll; operator, supervisor and auxiliary are the roles
-- named 'Operador...', 'Supervisor...', 'Auxiliar...' in MELVIFEN_Roll. ID_Estatus 2 = inactive.

-- MELVIFEN_Persona and MELVIFEN_Roll are created by tables/; a database where another script made them
-- first (db/accounts/300_web_inicio.sql stands in for them) gets the columns these procedures use.
ALTER TABLE MELVIFEN_Persona
  ADD COLUMN IF NOT EXISTS ID_Estatus               INT NULL DEFAULT 1,
  ADD COLUMN IF NOT EXISTS Per_Nombre               VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Per_Paterno              VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Per_Materno              VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Per_Alias                VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Per_Contrasena           VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Per_Correo               VARCHAR(200) NULL,
  ADD COLUMN IF NOT EXISTS Per_RazonSocial          VARCHAR(200) NULL,
  ADD COLUMN IF NOT EXISTS Per_Direccion            VARCHAR(300) NULL,
  ADD COLUMN IF NOT EXISTS Per_RFC                  VARCHAR(20)  NULL,
  ADD COLUMN IF NOT EXISTS Per_NumeroEmpleado       VARCHAR(30)  NULL,
  ADD COLUMN IF NOT EXISTS Per_CodigoAx_Proveedor   VARCHAR(50)  NULL,
  ADD COLUMN IF NOT EXISTS Per_Marcacion            VARCHAR(50)  NULL,
  ADD COLUMN IF NOT EXISTS Per_Imagen               VARCHAR(250) NULL,
  ADD COLUMN IF NOT EXISTS Per_RazonFiscal          VARCHAR(200) NULL,
  ADD COLUMN IF NOT EXISTS Per_CuentaContable       VARCHAR(50)  NULL,
  ADD COLUMN IF NOT EXISTS Per_IMEI                 VARCHAR(50)  NULL,
  ADD COLUMN IF NOT EXISTS ID_Roll                  INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Empresa               INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioTipo    INT NULL,
  ADD COLUMN IF NOT EXISTS ID_PersonaPadre          INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioEmpresa INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioCliente INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Horario               INT NULL,
  ADD COLUMN IF NOT EXISTS ID_JerarquiaPadre        INT NULL,
  ADD COLUMN IF NOT EXISTS ID_PersonaUsuario        INT NULL,
  ADD COLUMN IF NOT EXISTS Per_FechaUltCambioPwd    DATETIME NULL,
  ADD COLUMN IF NOT EXISTS Per_FechaRegistro        DATETIME NOT NULL;
ALTER TABLE MELVIFEN_Roll
  ADD COLUMN IF NOT EXISTS ID_Jerarquia      INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Giro           INT NULL,
  ADD COLUMN IF NOT EXISTS Rol_Estatus       INT NULL DEFAULT 1,
  ADD COLUMN IF NOT EXISTS Rol_Nombre        VARCHAR(100) NOT NULL,
  ADD COLUMN IF NOT EXISTS Rol_Nombre_EN_US  VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS ID_PersonaEntidad INT NULL,
  ADD COLUMN IF NOT EXISTS ID_PersonaUsuario INT NULL;

-- CargaPersonaGlobal: EXEC sp_MELVIFEN_CargaPersonaGlobal <ID_Persona> (0 = everyone)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaPersonaGlobal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaPersonaGlobal(IN ID_Persona INT)
BEGIN
  SELECT p.*, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS NombreCompleto,
         CASE WHEN p.ID_Estatus = 2 THEN 'INACTIVO' ELSE 'ACTIVO' END AS Estatus
  FROM MELVIFEN_Persona p WHERE IFNULL(ID_Persona, 0) = 0 OR p.ID_Persona = ID_Persona
  ORDER BY p.Per_Nombre, p.Per_Paterno;
END //
DELIMITER ;

-- The active people of a role (name prefix), by id ('0'/'' = all) and part of the name.
-- Combo = 1 gives ID_Persona and Nombre only.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaPorRoll;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaPorRoll(IN vRol VARCHAR(50), IN ID_Persona VARCHAR(20), IN Per_Nombre VARCHAR(100), IN Combo INT)
BEGIN
  DECLARE vId INT DEFAULT IFNULL(CAST(NULLIF(TRIM(ID_Persona), '') AS SIGNED), 0);
  DECLARE vNom VARCHAR(100) DEFAULT TRIM(IFNULL(Per_Nombre, ''));
  IF IFNULL(Combo, 0) = 1 THEN
    SELECT p.ID_Persona, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre
    FROM MELVIFEN_Persona p JOIN MELVIFEN_Roll r ON r.ID_Roll = p.ID_Roll
    WHERE r.Rol_Nombre LIKE CONCAT(vRol, '%') AND p.ID_Estatus <> 2 AND (vId = 0 OR p.ID_Persona = vId)
      AND (vNom = '' OR CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) LIKE CONCAT('%', vNom, '%'))
    ORDER BY Nombre;
  ELSE
    SELECT p.ID_Persona, p.Per_Nombre, p.Per_Paterno, p.Per_Materno, p.Per_Alias, p.Per_Correo,
           p.Per_NumeroEmpleado, p.ID_Roll, r.Rol_Nombre, p.ID_Estatus,
           CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre
    FROM MELVIFEN_Persona p JOIN MELVIFEN_Roll r ON r.ID_Roll = p.ID_Roll
    WHERE r.Rol_Nombre LIKE CONCAT(vRol, '%') AND p.ID_Estatus <> 2 AND (vId = 0 OR p.ID_Persona = vId)
      AND (vNom = '' OR CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) LIKE CONCAT('%', vNom, '%'))
    ORDER BY Nombre;
  END IF;
END //
DELIMITER ;

-- CargaPersonaOperador / CargaComboPersonaOperador: EXEC sp_MELVIFEN_PersonaRollOperador '<ID_Persona>','<Per_Nombre>'[,1]
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaRollOperador;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaRollOperador(IN ID_Persona VARCHAR(20), IN Per_Nombre VARCHAR(100), IN Combo INT)
BEGIN
  CALL sp_MELVIFEN_PersonaPorRoll('Operador', ID_Persona, Per_Nombre, Combo);
END //
DELIMITER ;

-- CargaComboPersonaSupervisor: EXEC sp_MELVIFEN_PersonaRollSupervisor
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaRollSupervisor;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaRollSupervisor()
BEGIN
  CALL sp_MELVIFEN_PersonaPorRoll('Supervisor', NULL, NULL, 1);
END //
DELIMITER ;

-- CargaComboPersonaAuxiliar: EXEC sp_MELVIFEN_PersonaRollAuxiliar '<ID_Persona>','<Per_Nombre>',1
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaRollAuxiliar;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaRollAuxiliar(IN ID_Persona VARCHAR(20), IN Per_Nombre VARCHAR(100), IN Combo INT)
BEGIN
  CALL sp_MELVIFEN_PersonaPorRoll('Auxiliar', ID_Persona, Per_Nombre, Combo);
END //
DELIMITER ;

-- CargaPersonaUsuario (login check): EXEC sp_MELVIFEN_PersonaUsuario <ID_Persona>,'<Per_Alias>','<Per_Contrasena>'
-- The active person with that alias and password (and that id when it is not 0); no row = refused.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaUsuario;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaUsuario(IN ID_Persona INT, IN Per_Alias VARCHAR(100), IN Per_Contrasena VARCHAR(100))
BEGIN
  SELECT p.ID_Persona, p.Per_Nombre, p.Per_Paterno, p.Per_Materno, p.Per_Alias, p.Per_Correo, p.ID_Roll,
         p.ID_Empresa, p.ID_Estatus
  FROM MELVIFEN_Persona p
  WHERE p.Per_Alias = Per_Alias AND BINARY p.Per_Contrasena = BINARY Per_Contrasena AND p.ID_Estatus <> 2
    AND (IFNULL(ID_Persona, 0) = 0 OR p.ID_Persona = ID_Persona);
END //
DELIMITER ;

-- CargaPersonaInfo: EXEC sp_MELVIFEN_PersonaEventoCabEditPersona '<ID_Persona>'
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaEventoCabEditPersona;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaEventoCabEditPersona(IN ID_Persona VARCHAR(20))
BEGIN
  SELECT p.ID_Persona, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre, p.Per_Nombre,
         p.Per_Paterno, p.Per_Materno, p.Per_Alias, p.Per_Correo, p.Per_NumeroEmpleado, p.ID_Roll, r.Rol_Nombre,
         p.ID_Empresa, p.ID_Estatus
  FROM MELVIFEN_Persona p LEFT JOIN MELVIFEN_Roll r ON r.ID_Roll = p.ID_Roll
  WHERE p.ID_Persona = CAST(ID_Persona AS SIGNED);
END //
DELIMITER ;

-- CargaPersonaConNumeroEmpleado: the active people that have an employee number.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaConNumeroDeEmpleado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaConNumeroDeEmpleado()
BEGIN
  SELECT p.ID_Persona, p.Per_NumeroEmpleado,
         CONCAT(p.Per_NumeroEmpleado, ' - ', CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno)) AS Nombre
  FROM MELVIFEN_Persona p
  WHERE IFNULL(p.Per_NumeroEmpleado, '') NOT IN ('', '0') AND p.ID_Estatus <> 2
  ORDER BY p.Per_NumeroEmpleado;
END //
DELIMITER ;

-- CargaComboPersona: sp_MELVIFEN_Persona @Per_Alias=null,@Per_Contrasena=null,@tipo=1,@ID_Roll=n
-- tipo 1: the active people of role n (0 = every role); tipo 0: the active person with that alias and password.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Persona;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Persona(IN Per_Alias VARCHAR(100), IN Per_Contrasena VARCHAR(100), IN tipo INT, IN ID_Roll INT)
BEGIN
  SELECT p.ID_Persona, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre, p.Per_Alias, p.ID_Roll
  FROM MELVIFEN_Persona p
  WHERE p.ID_Estatus <> 2
    AND (IF(IFNULL(tipo, 0) = 1, IFNULL(ID_Roll, 0) = 0 OR p.ID_Roll = ID_Roll,
            p.Per_Alias = Per_Alias AND BINARY p.Per_Contrasena = BINARY Per_Contrasena))
  ORDER BY Nombre;
END //
DELIMITER ;

-- VerificaEmpresa: sp_MELVIFEN_PersonaConsulaEmpresa @tipo=1,@ID_Persona=n,@ID_Empresa=m
-- One row, verifica = 1 when the person belongs to that company, else 0.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaConsulaEmpresa;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaConsulaEmpresa(IN tipo INT, IN ID_Persona INT, IN ID_Empresa INT)
BEGIN
  DECLARE v INT DEFAULT 0;
  SELECT COUNT(*) INTO v FROM MELVIFEN_Persona p WHERE p.ID_Persona = ID_Persona AND p.ID_Empresa = ID_Empresa;
  SELECT IF(v > 0, 1, 0) AS verifica;
END //
DELIMITER ;

-- PersonaOrdenProduccion: @Opt_Clave='s'|NULL : the people working on that production order (NULL = any order).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaOrdenProduccion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaOrdenProduccion(IN Opt_Clave VARCHAR(50))
BEGIN
  SELECT DISTINCT p.ID_Persona, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre, p.Per_NumeroEmpleado
  FROM MELVIFEN_PersonaOrdenProduccion o JOIN MELVIFEN_Persona p ON p.ID_Persona = o.ID_Persona
  WHERE Opt_Clave IS NULL OR o.Opt_Clave = Opt_Clave
  ORDER BY Nombre;
END //
DELIMITER ;

-- EnviaCorreoConfirmacion: exec sp_MELVIFEN_Correo_ConfirmaUsuario @ID_PersonaUsuario=<ID_Persona>
-- Sends the user his alias (to MELVIFEN_CorreoSaliente); refuses a person without e-mail.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Correo_ConfirmaUsuario;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Correo_ConfirmaUsuario(IN ID_PersonaUsuario INT)
proc: BEGIN
  DECLARE vCorreo VARCHAR(200);
  DECLARE vAlias VARCHAR(100);
  SELECT p.Per_Correo, p.Per_Alias INTO vCorreo, vAlias FROM MELVIFEN_Persona p WHERE p.ID_Persona = ID_PersonaUsuario;
  IF IFNULL(vCorreo, '') = '' THEN
    SELECT 1 AS Error, 'El usuario no tiene correo electronico' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_CorreoSaliente (Cor_Para, Cor_Asunto, Cor_Cuerpo)
  VALUES (vCorreo, 'Confirmacion de usuario', CONCAT('Su usuario es ', vAlias));
  SELECT 0 AS Error, CONCAT('Correo enviado a ', vCorreo) AS ErrorDesc;
END //
DELIMITER ;

-- Inactiva_Activa_Usuario: exec sp_MELVIFEN_Ax_Proveedores @Tipo=3,@ID_Estatus=n,@ID_Persona=m : sets the person's status.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Ax_Proveedores;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Ax_Proveedores(IN Tipo INT, IN ID_Estatus INT, IN ID_Persona INT)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Persona p WHERE p.ID_Persona = ID_Persona) THEN
    SELECT 1 AS Error, CONCAT('No existe la persona ', IFNULL(ID_Persona, '')) AS ErrorDesc; LEAVE proc;
  END IF;
  UPDATE MELVIFEN_Persona p SET p.ID_Estatus = ID_Estatus WHERE p.ID_Persona = ID_Persona;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- Proveedor.CargaRSProveedor: Execute sp_MELVIFEN_ConsultaPersona @ID_Persona='n',@RazonSocial='s',@Sistemas=<user>
-- People by id ('0' = all) and part of the business name ('' = any).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaPersona;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaPersona(IN ID_Persona VARCHAR(20), IN RazonSocial VARCHAR(200), IN Sistemas INT)
BEGIN
  DECLARE vId INT DEFAULT IFNULL(CAST(NULLIF(TRIM(ID_Persona), '') AS SIGNED), 0);
  SELECT p.ID_Persona, p.Per_RazonSocial, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS NombreCompleto,
         p.Per_RFC, p.Per_Correo, p.Per_CodigoAx_Proveedor, p.ID_Estatus
  FROM MELVIFEN_Persona p
  WHERE (vId = 0 OR p.ID_Persona = vId) AND (IFNULL(RazonSocial, '') = '' OR p.Per_RazonSocial LIKE CONCAT('%', RazonSocial, '%'))
  ORDER BY p.Per_RazonSocial;
END //
DELIMITER ;

-- Proveedor.ConsultaProveedor (session database): Execute sp_MELVIFEN_Proveedor @ID_Persona=n [,@RazonSocial='s']
--   [,@NombreCompleto='s'] [,@Clave='s'] ,@ID_Estatus=n
-- The suppliers (people with an AX vendor code, Per_CodigoAx_Proveedor). 0 = any id / any status;
-- the texts are parts of the business name, the full name, and the vendor code or employee number.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Proveedor;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Proveedor(IN ID_Persona INT, IN RazonSocial VARCHAR(200), IN NombreCompleto VARCHAR(300),
  IN Clave VARCHAR(50), IN ID_Estatus INT)
BEGIN
  SELECT p.ID_Persona, p.Per_RazonSocial, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS NombreCompleto,
         p.Per_CodigoAx_Proveedor AS Clave, p.Per_NumeroEmpleado, p.Per_RFC, p.ID_Estatus
  FROM MELVIFEN_Persona p
  WHERE IFNULL(p.Per_CodigoAx_Proveedor, '') <> ''
    AND (IFNULL(ID_Persona, 0) = 0 OR p.ID_Persona = ID_Persona)
    AND (IFNULL(ID_Estatus, 0) = 0 OR p.ID_Estatus = ID_Estatus)
    AND (RazonSocial IS NULL OR p.Per_RazonSocial LIKE CONCAT('%', RazonSocial, '%'))
    AND (NombreCompleto IS NULL OR CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) LIKE CONCAT('%', NombreCompleto, '%'))
    AND (Clave IS NULL OR p.Per_CodigoAx_Proveedor = Clave OR p.Per_NumeroEmpleado = Clave)
  ORDER BY p.Per_RazonSocial;
END //
DELIMITER ;
