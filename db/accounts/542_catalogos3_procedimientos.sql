-- Procedures, processes, product master and business permissions in every account database.
-- Procedures, their steps, processes and permissions are global: they are saved in FH_ADS (the classes call
-- FH_ADS..sp_* for the saves) and read here from FH_ADS; the views below give the account's own queries
-- (e.g. clsFHL_prc_OrdenEntrada's JOIN FHL_Procedimiento) the same rows.
CREATE OR REPLACE VIEW FHL_Procedimiento AS SELECT * FROM FH_ADS.FHL_Procedimiento;
CREATE OR REPLACE VIEW FHL_Proceso AS SELECT * FROM FH_ADS.FHL_Proceso;

-- ---------------------------------------------------------------- clsFH_Cat_Procedimiento
-- @ParaCombo 1 = every active procedure of the type, 2 = those the user (@ID_PersonaUsuario) holds in FHL_PersonaPermisoNegocio.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatProcedimientos;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatProcedimientos(IN ParaCombo INT, IN Tipo VARCHAR(5), IN id_Procedimiento INT, IN ID_PersonaUsuario INT)
BEGIN
  SELECT p.ID_Procedimiento AS ID_procedimiento, p.Pro_Nombre, p.Pro_Tipo FROM FH_ADS.FHL_Procedimiento p
  WHERE p.ID_Estatus = 1
    AND (IFNULL(Tipo, '') = '' OR p.Pro_Tipo = Tipo)
    AND (id_Procedimiento IS NULL OR p.ID_Procedimiento = id_Procedimiento)
    AND (IFNULL(ParaCombo, 1) <> 2 OR p.ID_Procedimiento IN
         (SELECT n.ID_Procedimiento FROM FH_ADS.FHL_PersonaPermisoNegocio n WHERE n.ID_Persona = ID_PersonaUsuario AND n.ID_Estatus = 1))
  ORDER BY p.Pro_Nombre;
END //
DELIMITER ;

-- The mobile list: with a role, only the procedures granted to that role.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatProcedimientos_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatProcedimientos_Mobil(IN ParaCombo INT, IN Tipo VARCHAR(5), IN ID_PersonaUsuario INT, IN ID_Roll INT,
  IN id_Procedimiento INT)
BEGIN
  SELECT p.ID_Procedimiento, p.Pro_Nombre, p.Pro_Tipo FROM FH_ADS.FHL_Procedimiento p
  WHERE p.ID_Estatus = 1
    AND (IFNULL(Tipo, '') = '' OR p.Pro_Tipo = Tipo)
    AND (id_Procedimiento IS NULL OR p.ID_Procedimiento = id_Procedimiento)
    AND (IFNULL(ID_Roll, 0) <= 0 OR p.ID_Procedimiento IN
         (SELECT n.ID_Procedimiento FROM FH_ADS.FHL_PersonaPermisoNegocio n WHERE n.ID_Roll = ID_Roll AND n.ID_Estatus = 1))
  ORDER BY p.Pro_Nombre;
END //
DELIMITER ;

-- The procedures a user holds in an account (ID_PersonaEntidad).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatProcedimientosGlobal;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatProcedimientosGlobal(IN ID_PersonaEntidad INT, IN ID_PersonaUsuario INT)
BEGIN
  SELECT DISTINCT p.ID_Procedimiento, p.Pro_Nombre, p.Pro_Tipo
  FROM FH_ADS.FHL_Procedimiento p JOIN FH_ADS.FHL_PersonaPermisoNegocio n ON n.ID_Procedimiento = p.ID_Procedimiento
  WHERE p.ID_Estatus = 1 AND n.ID_Estatus = 1 AND n.ID_PersonaEntidad = ID_PersonaEntidad AND n.ID_Persona = ID_PersonaUsuario
  ORDER BY p.Pro_Nombre;
END //
DELIMITER ;

-- Search: the id (>0) or parts of the name and type.
DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoCab;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoCab(IN ID_Procedimiento INT, IN Pro_Nombre VARCHAR(150), IN Pro_Tipo VARCHAR(5),
  IN TipoBusqueda INT, IN ID_PersonaUsuario INT)
BEGIN
  SELECT p.* FROM FH_ADS.FHL_Procedimiento p
  WHERE (IFNULL(ID_Procedimiento, 0) <= 0 OR p.ID_Procedimiento = ID_Procedimiento)
    AND (IFNULL(Pro_Nombre, '') = '' OR p.Pro_Nombre LIKE CONCAT('%', Pro_Nombre, '%'))
    AND (IFNULL(Pro_Tipo, '') = '' OR p.Pro_Tipo = Pro_Tipo)
  ORDER BY p.Pro_Nombre;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoVehiculoTipoCabedit;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoVehiculoTipoCabedit(IN ID_Procedimiento INT, IN ID_VehiculoTipo INT, IN ID_PersonaUsuario INT)
p: BEGIN
  IF IFNULL(ID_VehiculoTipo, 0) <= 0 OR EXISTS (SELECT 1 FROM FHL_ProcedimientoVehiculoTipo v
       WHERE v.ID_Procedimiento = ID_Procedimiento AND v.ID_VehiculoTipo = ID_VehiculoTipo) THEN
    SELECT 1 AS Error, 'El tipo de vehiculo no es valido o ya esta asignado.' AS ErrorDesc; LEAVE p;
  END IF;
  INSERT INTO FHL_ProcedimientoVehiculoTipo (ID_Procedimiento, ID_VehiculoTipo, ID_PersonaUsuario) VALUES (ID_Procedimiento, ID_VehiculoTipo, ID_PersonaUsuario);
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoVehiculosTipoAsignados;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoVehiculosTipoAsignados(IN ID_Procedimiento INT)
BEGIN
  SELECT v.ID_Procedimiento, v.ID_VehiculoTipo FROM FHL_ProcedimientoVehiculoTipo v WHERE v.ID_Procedimiento = ID_Procedimiento ORDER BY v.ID_VehiculoTipo;
END //
DELIMITER ;

-- Deletes the steps of a procedure (the page saves them again one by one).
DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoEliminaDetalle;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoEliminaDetalle(IN ID_Procedimiento INT)
BEGIN
  DELETE FROM FH_ADS.FHL_ProcedimientoDetalle WHERE FH_ADS.FHL_ProcedimientoDetalle.ID_Procedimiento = ID_Procedimiento;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_ProcedimientoDetalle / ProcedimientoTipo
DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoDetCab;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoDetCab(IN ID_Procedimiento INT)
BEGIN
  SELECT d.*, c.Prc_Nombre FROM FH_ADS.FHL_ProcedimientoDetalle d LEFT JOIN FH_ADS.FHL_Proceso c ON c.ID_Proceso = d.ID_Proceso
  WHERE d.ID_Procedimiento = ID_Procedimiento ORDER BY d.Det_Secuencia;
END //
DELIMITER ;

-- Tipo 1 = combo (active only); the global list gives every type.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatProcedimeintoTipo;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatProcedimeintoTipo(IN Tipo INT, IN ID_ProcedimientoTipo INT, IN Ppr_Descripcion VARCHAR(150), IN ID_PersonaUsuario INT)
BEGIN
  SELECT t.ID_ProcedimientoTipo, t.Ppr_Descripcion, t.ID_Estatus FROM FH_ADS.FHL_ProcedimientoTipo t
  WHERE t.ID_Estatus = 1
    AND (IFNULL(ID_ProcedimientoTipo, 0) <= 0 OR t.ID_ProcedimientoTipo = ID_ProcedimientoTipo)
    AND (IFNULL(Ppr_Descripcion, '') = '' OR t.Ppr_Descripcion LIKE CONCAT('%', Ppr_Descripcion, '%'))
  ORDER BY t.Ppr_Descripcion;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatProcedimeintoTipoGlobal;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatProcedimeintoTipoGlobal(IN Tipo INT, IN ID_ProcedimientoTipo INT, IN Ppr_Descripcion VARCHAR(150), IN ID_PersonaUsuario INT)
BEGIN
  SELECT t.ID_ProcedimientoTipo, t.Ppr_Descripcion, t.ID_Estatus FROM FH_ADS.FHL_ProcedimientoTipo t
  WHERE (IFNULL(ID_ProcedimientoTipo, 0) <= 0 OR t.ID_ProcedimientoTipo = ID_ProcedimientoTipo)
    AND (IFNULL(Ppr_Descripcion, '') = '' OR t.Ppr_Descripcion LIKE CONCAT('%', Ppr_Descripcion, '%'))
  ORDER BY t.Ppr_Descripcion;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_Proceso
-- @lang 'en-US' gives the English name in Prc_Nombre. @ID_Incidencia: only the processes of that ticket (MELVIFEN_IncidenciaDetalle).
DROP PROCEDURE IF EXISTS sp_FHL_ProcesoCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcesoCabConsulta(IN ID_Proceso INT, IN Prc_Nombre VARCHAR(150), IN ID_Estatus INT, IN ID_ProcedimientoTipo INT,
  IN ID_Incidencia VARCHAR(50), IN lang VARCHAR(10))
BEGIN
  SELECT c.ID_Proceso, IF(lang = 'en-US', IFNULL(c.Prc_Nombre_EN_US, c.Prc_Nombre), c.Prc_Nombre) AS Prc_Nombre, c.Prc_Nombre_EN_US,
         c.Prc_Giro, c.Prc_ImgProceso, c.ID_ProcedimientoTipo, c.ID_Estatus
  FROM FH_ADS.FHL_Proceso c
  WHERE (ID_Proceso IS NULL OR c.ID_Proceso = ID_Proceso)
    AND (ID_Estatus IS NULL OR c.ID_Estatus = ID_Estatus)
    AND (ID_ProcedimientoTipo IS NULL OR c.ID_ProcedimientoTipo = ID_ProcedimientoTipo)
    AND (IFNULL(Prc_Nombre, '') = '' OR c.Prc_Nombre LIKE CONCAT('%', Prc_Nombre, '%'))
    AND (IFNULL(ID_Incidencia, '') = '' OR c.ID_Proceso IN (SELECT d.ID_Proceso FROM MELVIFEN_IncidenciaDetalle d WHERE d.ID_Incidencia = TRIM(ID_Incidencia)))
  ORDER BY c.Prc_Nombre;
END //
DELIMITER ;

-- Active processes; with @ID_Incidencia the ticket's open ones (MELVIFEN_IncidenciaDetalle).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaProcesosAbiertos;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaProcesosAbiertos(IN ID_Incidencia VARCHAR(50), IN ID_PersonaUsuario INT)
BEGIN
  SELECT c.ID_Proceso, c.Prc_Nombre FROM FH_ADS.FHL_Proceso c WHERE c.ID_Estatus = 1
    AND (IFNULL(ID_Incidencia, '') = '' OR c.ID_Proceso IN (SELECT d.ID_Proceso FROM MELVIFEN_IncidenciaDetalle d WHERE d.ID_Incidencia = TRIM(ID_Incidencia) AND d.ID_Estatus = 1))
  ORDER BY c.Prc_Nombre;
END //
DELIMITER ;

-- Pallet processes: the processes of the pallet line of business ('T').
DROP PROCEDURE IF EXISTS sp_FHL_ProcesoTarimas;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcesoTarimas()
BEGIN
  SELECT c.ID_Proceso, c.Prc_Nombre FROM FH_ADS.FHL_Proceso c WHERE c.ID_Estatus = 1 AND c.Prc_Giro = 'T' ORDER BY c.Prc_Nombre;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoCabEditCV;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoCabEditCV(IN ID_Proceso INT, IN Prc_Nombre VARCHAR(150))
BEGIN
  SELECT c.ID_Proceso, c.Prc_Nombre FROM FH_ADS.FHL_Proceso c
  WHERE (ID_Proceso IS NULL OR c.ID_Proceso = ID_Proceso) AND (IFNULL(Prc_Nombre, '') = '' OR c.Prc_Nombre = Prc_Nombre);
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_PersonaPermisoNegocio (rows in FH_ADS)
-- Save: last table Rows[0][0] = the id (text "0" = refused, [1] = message).
DROP PROCEDURE IF EXISTS sp_FHL_PersonaPermisoNegocioGlobal;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaPermisoNegocioGlobal(IN ID_PersonaPermisoNegocio BIGINT, IN ID_Persona INT, IN ID_PersonaEntidad INT,
  IN ID_Roll INT, IN ID_Procedimiento INT, IN ID_EntidadNegocio INT, IN ID_Almacen INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT,
  IN Tipo VARCHAR(10))
p: BEGIN
  DECLARE vId BIGINT DEFAULT IFNULL(ID_PersonaPermisoNegocio, 0);
  IF IFNULL(ID_Persona, 0) <= 0 OR IFNULL(ID_PersonaEntidad, 0) <= 0 THEN
    SELECT 0 AS ID_PersonaPermisoNegocio, 'La persona y la entidad son obligatorias.' AS ErrorDesc; LEAVE p;
  END IF;
  IF vId = 0 AND EXISTS (SELECT 1 FROM FH_ADS.FHL_PersonaPermisoNegocio n WHERE n.ID_Persona = ID_Persona AND n.ID_PersonaEntidad = ID_PersonaEntidad
       AND n.ID_Roll <=> NULLIF(ID_Roll, 0) AND n.ID_Procedimiento <=> NULLIF(ID_Procedimiento, 0)
       AND n.ID_EntidadNegocio <=> NULLIF(ID_EntidadNegocio, 0) AND n.ID_Almacen <=> NULLIF(ID_Almacen, 0)) THEN
    SELECT 0 AS ID_PersonaPermisoNegocio, 'La persona ya tiene ese permiso.' AS ErrorDesc; LEAVE p;
  END IF;
  IF vId = 0 THEN
    INSERT INTO FH_ADS.FHL_PersonaPermisoNegocio (ID_Persona, ID_PersonaEntidad, ID_Roll, ID_Procedimiento, ID_EntidadNegocio, ID_Almacen,
      ID_Estatus, ID_PersonaUsuario, Pnn_Tipo)
    VALUES (ID_Persona, ID_PersonaEntidad, NULLIF(ID_Roll, 0), NULLIF(ID_Procedimiento, 0), NULLIF(ID_EntidadNegocio, 0), NULLIF(ID_Almacen, 0),
      IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario, Tipo);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FH_ADS.FHL_PersonaPermisoNegocio n SET n.ID_Roll = NULLIF(ID_Roll, 0), n.ID_Procedimiento = NULLIF(ID_Procedimiento, 0),
      n.ID_EntidadNegocio = NULLIF(ID_EntidadNegocio, 0), n.ID_Almacen = NULLIF(ID_Almacen, 0),
      n.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, n.ID_Estatus), n.ID_PersonaUsuario = ID_PersonaUsuario, n.Pnn_Tipo = Tipo
    WHERE n.ID_PersonaPermisoNegocio = vId;
  END IF;
  SELECT vId AS ID_PersonaPermisoNegocio, '' AS ErrorDesc;
END //
DELIMITER ;

-- Revokes: Tables[0] Rows[0][0] = "0" done, else [1] = message.
DROP PROCEDURE IF EXISTS sp_FHL_PermisoBajaServicioGlobal;
DELIMITER //
CREATE PROCEDURE sp_FHL_PermisoBajaServicioGlobal(IN ID_PersonaEntidad INT, IN ID_Persona INT, IN ID_Roll INT, IN ID_Procedimiento INT)
BEGIN
  DECLARE n INT;
  DELETE x FROM FH_ADS.FHL_PersonaPermisoNegocio x WHERE x.ID_PersonaEntidad = ID_PersonaEntidad AND x.ID_Persona = ID_Persona
    AND (IFNULL(ID_Roll, 0) <= 0 OR x.ID_Roll = ID_Roll) AND x.ID_Procedimiento = ID_Procedimiento;
  SET n = ROW_COUNT();
  SELECT IF(n > 0, 0, 1) AS Error, IF(n > 0, '', 'La persona no tiene ese servicio.') AS ErrorDesc;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_PermisoBajaAlmacenGlobal;
DELIMITER //
CREATE PROCEDURE sp_FHL_PermisoBajaAlmacenGlobal(IN ID_PersonaEntidad INT, IN ID_Persona INT, IN ID_Roll INT, IN ID_Almacen INT)
BEGIN
  DECLARE n INT;
  DELETE x FROM FH_ADS.FHL_PersonaPermisoNegocio x WHERE x.ID_PersonaEntidad = ID_PersonaEntidad AND x.ID_Persona = ID_Persona
    AND (IFNULL(ID_Roll, 0) <= 0 OR x.ID_Roll = ID_Roll) AND x.ID_Almacen = ID_Almacen;
  SET n = ROW_COUNT();
  SELECT IF(n > 0, 0, 1) AS Error, IF(n > 0, '', 'La persona no tiene ese almacen.') AS ErrorDesc;
END //
DELIMITER ;

-- A person's vehicles are its FHL_PersonaVehiculo assignments.
DROP PROCEDURE IF EXISTS sp_FHL_PermisoBajaVehiculo;
DELIMITER //
CREATE PROCEDURE sp_FHL_PermisoBajaVehiculo(IN ID_Persona INT, IN ID_Vehiculo INT)
BEGIN
  DECLARE n INT;
  UPDATE FHL_PersonaVehiculo v SET v.ID_Estatus = 2 WHERE v.ID_PersonaOperador = ID_Persona AND v.ID_Vehiculo = ID_Vehiculo AND v.ID_Estatus = 1;
  SET n = ROW_COUNT();
  SELECT IF(n > 0, 0, 1) AS Error, IF(n > 0, '', 'La persona no tiene ese vehiculo.') AS ErrorDesc;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Consulta_PersonaPermisoNegocio;
DELIMITER //
CREATE PROCEDURE sp_FHL_Consulta_PersonaPermisoNegocio(IN ID_PersonaEntidad INT, IN ID_Persona INT, IN Tipo CHAR(1),
  IN ID_PersonaUsuario INT, IN Rol_Nombre VARCHAR(100), IN ID_Roll INT, IN TipoBusqueda INT)
BEGIN
  IF Tipo = 'V' THEN
    SELECT v.ID_PersonaVehiculo, v.ID_Vehiculo, v.ID_Estatus FROM FHL_PersonaVehiculo v
    WHERE v.ID_PersonaOperador = ID_Persona AND v.ID_Estatus = 1 ORDER BY v.ID_Vehiculo;
  ELSE
    CALL FH_ADS.sp_FHL_Consulta_PersonaPermisoNegocio(ID_PersonaEntidad, ID_Persona, Tipo, ID_PersonaUsuario, Rol_Nombre, ID_Roll, TipoBusqueda);
  END IF;
END //
DELIMITER ;

-- Customers (business entities) granted to a person.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaPermisoNegocioEntidadNegocioConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaPermisoNegocioEntidadNegocioConsulta(IN ID_Persona INT, IN ID_PersonaEntidad INT, IN ID_Estatus INT,
  IN ID_PersonaUsuario INT, IN ID_Roll INT, IN ID_Procedimiento INT, IN ID_EntidadNegocio INT, IN Ene_RazonSocial VARCHAR(150), IN TipoBusqueda INT)
BEGIN
  SELECT n.ID_PersonaPermisoNegocio, n.ID_Persona, n.ID_PersonaEntidad, n.ID_Roll, n.ID_Procedimiento, n.ID_EntidadNegocio, n.ID_Estatus
  FROM FH_ADS.FHL_PersonaPermisoNegocio n
  WHERE n.ID_Persona = ID_Persona AND n.ID_PersonaEntidad = ID_PersonaEntidad AND n.ID_EntidadNegocio IS NOT NULL
    AND (IFNULL(ID_Estatus, 0) <= 0 OR n.ID_Estatus = ID_Estatus)
    AND (IFNULL(ID_Roll, 0) <= 0 OR n.ID_Roll = ID_Roll)
    AND (IFNULL(ID_Procedimiento, 0) <= 0 OR n.ID_Procedimiento = ID_Procedimiento)
    AND (IFNULL(ID_EntidadNegocio, 0) <= 0 OR n.ID_EntidadNegocio = ID_EntidadNegocio)
  ORDER BY n.ID_EntidadNegocio;
END //
DELIMITER ;
