-- WMSm sign-in, the homes and the order list (every account database).
-- Callers: clsMELVIFEN_Prc_InicioSesion (MELVIFEN_InicioSesionEs, MELVIFEN_MasterPageWMS),
-- clsMELVIFEN_Prc_OrdenSalida_Mobil.ConsultaOrdenesSalidaCab (MELVIFEN_InicioWMS,
-- MELVIFEN_Prc_OrdenSalidaCabEs, the order editor) and
-- clsFHL_Prc_OrdenSalida_Mobil_TalraNo.ConsultaOrdenesSalidaCab (MELVIFEN_InicioWMSTalraNo).


-- Tables. MELVIFEN_Persona and MELVIFEN_Roll are the catalogs' (db/accounts/tables/, clsMELVIFEN_Cat_Persona
-- and _Roll), FHL_OrdenSalida the outbound orders' (db/accounts/tables/FHL_OrdenSalida.sql): those files
-- create them first. The CREATEs here only stand in when this script runs without them; the ALTERs add
-- the columns the sign-in and the lists read.
CREATE TABLE IF NOT EXISTS MELVIFEN_Persona (ID_Persona INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE MELVIFEN_Persona
  ADD COLUMN IF NOT EXISTS ID_Estatus     INT NOT NULL DEFAULT 1,   -- 1 active, 2 inactive
  ADD COLUMN IF NOT EXISTS Per_Nombre     VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Per_Alias      VARCHAR(100) NULL,        -- the user name typed at sign-in
  ADD COLUMN IF NOT EXISTS Per_Contrasena VARCHAR(100) NULL,        -- as the sign-in page sends it
  ADD COLUMN IF NOT EXISTS ID_Roll        INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Permiso     INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Almacen     INT NULL,
  ADD COLUMN IF NOT EXISTS Per_Idioma     VARCHAR(10) NULL;         -- sp_MELVIFEN_GuardaIdiomaUsuario
CREATE TABLE IF NOT EXISTS MELVIFEN_Roll (ID_Roll INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE MELVIFEN_Roll
  ADD COLUMN IF NOT EXISTS Rol_Estatus      INT NOT NULL DEFAULT 1,
  ADD COLUMN IF NOT EXISTS Rol_Nombre       VARCHAR(100) NOT NULL,
  ADD COLUMN IF NOT EXISTS Rol_Nombre_EN_US VARCHAR(100) NULL;
CREATE TABLE IF NOT EXISTS FHL_OrdenSalida (ID_Incidencia VARCHAR(30) NOT NULL PRIMARY KEY);
ALTER TABLE FHL_OrdenSalida
  ADD COLUMN IF NOT EXISTS ID_PersonaEntidad                 INT NULL,
  ADD COLUMN IF NOT EXISTS ID_PersonaUsuario                 INT NULL,   -- the user the order belongs to
  ADD COLUMN IF NOT EXISTS ID_Estatus                        INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Cedis                          INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Prioridad                      INT NULL,
  ADD COLUMN IF NOT EXISTS ID_ProcedimientoAlmacen           INT NULL,
  ADD COLUMN IF NOT EXISTS ID_ProcedimientoDistribucion      INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Transportista                  INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioClienteOrigen    INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioClienteDestino   INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioDireccionOrigen  INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioDireccionDestino INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioRelacionada      INT NULL,
  ADD COLUMN IF NOT EXISTS Osa_Referencia                    VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_Observaciones                 VARCHAR(1000) NULL,
  ADD COLUMN IF NOT EXISTS Osa_Area                          VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_AreaContacto                  VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_ContactoEntrega               VARCHAR(150) NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaEmbarque                 DATETIME NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaCompromisoInicio         DATETIME NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaCompromisoTermino        DATETIME NULL,
  ADD COLUMN IF NOT EXISTS Osa_Bultos                        INT NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaRegistro                 DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP;

-- sp_MELVIFEN_InicioSesionCuenta <ID_Cuenta>,'<NombreCuenta>' (positional).
-- The account (organisation) from FH_ADS: by its id when ID_Cuenta > 0, otherwise by its name
-- (the ?Per= of the sign-in page: the account database, Pem_BaseDatos or Pem_RazonSocial).
-- The page keeps Pem_RazonSocial as Session sBase and ID_PersonaEntidad as Session sEntidad.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_InicioSesionCuenta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_InicioSesionCuenta(
  IN ID_Cuenta    INT,
  IN NombreCuenta VARCHAR(150))
BEGIN
  SELECT pe.ID_PersonaEntidad, pe.Pem_Alias, pe.Pem_RazonSocial, pe.Pem_Nombre, pe.Pem_Imagen, pe.Pem_BaseDatos
  FROM FH_ADS.MELVIFEN_PersonaEntidad pe
  WHERE pe.ID_Estatus = 1
    AND (CASE WHEN IFNULL(ID_Cuenta, 0) > 0 THEN pe.ID_PersonaEntidad = ID_Cuenta
              ELSE pe.Pem_BaseDatos = TRIM(NombreCuenta) OR pe.Pem_RazonSocial = TRIM(NombreCuenta) END);
END //
DELIMITER ;

-- sp_MELVIFEN_InicioSesionUsuario <ID_Persona>,'<usuario>','<contraseña>' (positional).
-- One row when the user name and password belong to an active user, none otherwise
-- (the page then says "Usuario Incorrecto."). ID_Persona is sent as 0 and not used.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_InicioSesionUsuario;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_InicioSesionUsuario(
  IN ID_Persona INT,
  IN Usuario    VARCHAR(50),
  IN Contrasena VARCHAR(100))
BEGIN
  SELECT p.ID_Persona, p.Per_Nombre, p.ID_Permiso, p.ID_Roll, p.ID_Almacen
  FROM MELVIFEN_Persona p
  WHERE p.Per_Alias = Usuario
    AND p.Per_Contrasena = BINARY Contrasena
    AND p.ID_Estatus = 1;
END //
DELIMITER ;

-- sp_MELVIFEN_InicioSesionUsuarioRoll <ID_Persona>,<ID_Cuenta> (positional).
-- The user's active roles in the account; none = "Usuario sin Roll".
DROP PROCEDURE IF EXISTS sp_MELVIFEN_InicioSesionUsuarioRoll;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_InicioSesionUsuarioRoll(
  IN ID_Persona INT,
  IN ID_Cuenta  INT)
BEGIN
  SELECT r.ID_Roll, r.Rol_Nombre
  FROM MELVIFEN_PersonaRoll pr
  JOIN MELVIFEN_Roll r ON r.ID_Roll = pr.ID_Roll AND r.Rol_Estatus = 1
  WHERE pr.ID_Persona = ID_Persona AND pr.ID_PersonaEntidad = ID_Cuenta
  ORDER BY r.ID_Roll;
END //
DELIMITER ;

-- exec sp_MELVIFEN_GuardaIdiomaUsuario @ID_persona=n, @Idioma='es-MX': keeps the user's language.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GuardaIdiomaUsuario;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GuardaIdiomaUsuario(
  IN ID_persona INT,
  IN Idioma     VARCHAR(10))
BEGIN
  UPDATE MELVIFEN_Persona p SET p.Per_Idioma = Idioma WHERE p.ID_Persona = ID_persona;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_OrdenSalidaCabConsulta_Mobil @Referencia, @fechaInicio, @fechaTermino,
-- @EstatusSalida, @ID_Persona, @ID_Roll: the user's outbound orders, newest first.
--   @Referencia: NULL/'' = all, otherwise the order id or a part of it or of Osa_Referencia;
--     an order whose id is exactly @Referencia comes last (the editor reads the last row).
--   @fechaInicio/@fechaTermino: NULL/'' = no limit, otherwise 'yyyyMMdd[ HH:mm:ss]' on the
--     registration date. @EstatusSalida: NULL/''/-88888 = any status. @ID_Persona: the user
--     (NULL = every user). @ID_Roll: as sent; no row depends on it.
-- The first eight columns are the ones the lists show.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidaCabConsulta_Mobil;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidaCabConsulta_Mobil(
  IN Referencia    VARCHAR(100),
  IN fechaInicio   VARCHAR(30),
  IN fechaTermino  VARCHAR(30),
  IN EstatusSalida VARCHAR(20),
  IN ID_Persona    INT,
  IN ID_Roll       INT)
BEGIN
  DECLARE vRef VARCHAR(100) DEFAULT NULLIF(TRIM(Referencia), '');
  DECLARE vIni DATETIME DEFAULT STR_TO_DATE(NULLIF(LEFT(TRIM(fechaInicio), 8), ''), '%Y%m%d');
  DECLARE vFin DATETIME DEFAULT STR_TO_DATE(NULLIF(LEFT(TRIM(fechaTermino), 8), ''), '%Y%m%d');
  DECLARE vEst VARCHAR(20) DEFAULT NULLIF(NULLIF(TRIM(EstatusSalida), ''), '-88888');
  SELECT o.ID_Incidencia, o.Osa_Referencia, o.ID_Estatus, o.Osa_FechaRegistro,
         o.Osa_FechaCompromisoInicio, o.Osa_ContactoEntrega, o.Osa_Area, o.Osa_Observaciones,
         o.Osa_FechaEmbarque, o.Osa_FechaCompromisoTermino, o.Osa_AreaContacto,
         o.ID_Cedis, o.ID_Prioridad, o.ID_ProcedimientoAlmacen, o.ID_ProcedimientoDistribucion,
         o.ID_Transportista, o.ID_EntidadNegocioClienteOrigen, o.ID_EntidadNegocioClienteDestino,
         o.ID_EntidadNegocioDireccionOrigen, o.ID_EntidadNegocioDireccionDestino,
         o.ID_EntidadNegocioRelacionada
  FROM FHL_OrdenSalida o
  WHERE (vRef IS NULL OR o.ID_Incidencia LIKE CONCAT('%', vRef, '%') OR o.Osa_Referencia LIKE CONCAT('%', vRef, '%'))
    AND (vIni IS NULL OR o.Osa_FechaRegistro >= vIni)
    AND (vFin IS NULL OR o.Osa_FechaRegistro < vFin + INTERVAL 1 DAY)
    AND (vEst IS NULL OR o.ID_Estatus = vEst)
    AND (IFNULL(ID_Persona, 0) <= 0 OR o.ID_PersonaUsuario = ID_Persona)
  ORDER BY IFNULL(o.ID_Incidencia = vRef, 0), o.Osa_FechaRegistro DESC, o.ID_Incidencia DESC;
END //
DELIMITER ;

-- Exec sp_FHL_OrdenSalidaCabConsulta_Mobil @Referencia='', @fechaInicio='', @fechaTermino='',
-- @EstatusSalida='', @ID_Persona=n, @ID_Roll=n: the TalraNo home's tickets, the same filters
-- as above; eight columns.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaCabConsulta_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaCabConsulta_Mobil(
  IN Referencia    VARCHAR(100),
  IN fechaInicio   VARCHAR(30),
  IN fechaTermino  VARCHAR(30),
  IN EstatusSalida VARCHAR(20),
  IN ID_Persona    INT,
  IN ID_Roll       INT)
BEGIN
  DECLARE vRef VARCHAR(100) DEFAULT NULLIF(TRIM(Referencia), '');
  DECLARE vIni DATETIME DEFAULT STR_TO_DATE(NULLIF(LEFT(TRIM(fechaInicio), 8), ''), '%Y%m%d');
  DECLARE vFin DATETIME DEFAULT STR_TO_DATE(NULLIF(LEFT(TRIM(fechaTermino), 8), ''), '%Y%m%d');
  DECLARE vEst VARCHAR(20) DEFAULT NULLIF(NULLIF(TRIM(EstatusSalida), ''), '-88888');
  SELECT o.ID_Incidencia AS Ticket, o.Osa_Referencia AS Referencia, o.ID_Estatus AS Estatus,
         o.Osa_FechaRegistro AS Fecha, o.Osa_FechaCompromisoTermino AS FechaCompromiso,
         o.Osa_Area AS Destino, o.Osa_Bultos AS Bultos, o.Osa_Observaciones AS Observaciones
  FROM FHL_OrdenSalida o
  WHERE (vRef IS NULL OR o.ID_Incidencia LIKE CONCAT('%', vRef, '%') OR o.Osa_Referencia LIKE CONCAT('%', vRef, '%'))
    AND (vIni IS NULL OR o.Osa_FechaRegistro >= vIni)
    AND (vFin IS NULL OR o.Osa_FechaRegistro < vFin + INTERVAL 1 DAY)
    AND (vEst IS NULL OR o.ID_Estatus = vEst)
    AND (IFNULL(ID_Persona, 0) <= 0 OR o.ID_PersonaUsuario = ID_Persona)
  ORDER BY o.Osa_FechaRegistro DESC, o.ID_Incidencia DESC;
END //
DELIMITER ;

-- Seed: the account's roles 1 and 5 (the sign-in's role list, sp_MELVIFEN_RollConsultaGlobal, lists the
-- roles of the account's first ID_PersonaEntidad) and a user holding both: user demo, password demo.
INSERT IGNORE INTO MELVIFEN_Roll (ID_Roll, Rol_Nombre, Rol_Nombre_EN_US) VALUES (1, 'Administrador', 'Administrator'), (5, 'Supervisor', 'Supervisor');
UPDATE MELVIFEN_Roll SET ID_PersonaEntidad = (SELECT MIN(pe.ID_PersonaEntidad) FROM FH_ADS.MELVIFEN_PersonaEntidad pe WHERE pe.Pem_BaseDatos = DATABASE())
WHERE ID_Roll IN (1, 5);
INSERT INTO MELVIFEN_Persona (Per_Nombre, Per_Alias, Per_Contrasena, ID_Permiso, ID_Roll)
SELECT 'Usuario demo', 'demo', 'demo', 1, 1 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM MELVIFEN_Persona p WHERE p.Per_Alias = 'demo');
INSERT IGNORE INTO MELVIFEN_PersonaRoll (ID_Persona, ID_PersonaEntidad, ID_Roll)
SELECT p.ID_Persona, pe.ID_PersonaEntidad, r.ID_Roll
FROM MELVIFEN_Persona p JOIN FH_ADS.MELVIFEN_PersonaEntidad pe ON pe.Pem_BaseDatos = DATABASE()
JOIN MELVIFEN_Roll r ON r.ID_Roll IN (1, 5)
WHERE p.Per_Alias = 'demo';
