-- The FH_ADS procedures the catalog classes call as FH_ADS..sp_* (global catalogs).

-- clsFHL_Cat_Giro.CargaComboGiro: fh_ads..sp_FHL_ConsultaCatGiro Tipo, ID_Giro, Gir_Nombre, ID_PersonaUsuario
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatGiro;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatGiro(IN Tipo INT, IN ID_Giro INT, IN Gir_Nombre VARCHAR(150), IN ID_PersonaUsuario INT)
BEGIN
  SELECT g.ID_Giro, g.Gir_Nombre FROM FHL_Giro g
  WHERE g.ID_Estatus = 1
    AND (IFNULL(ID_Giro, 0) <= 0 OR g.ID_Giro = ID_Giro)
    AND (IFNULL(Gir_Nombre, '') = '' OR g.Gir_Nombre LIKE CONCAT('%', Gir_Nombre, '%'))
  ORDER BY g.Gir_Nombre;
END //
DELIMITER ;

-- clsFH_Cat_Procedimiento.GuardaProcedimiento (17 positional values; ID 0 = new).
DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoCabEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoCabEdit(IN ID_Procedimiento INT, IN ID_Estatus INT, IN Pro_Giro VARCHAR(50), IN Pro_Nombre VARCHAR(150),
  IN Pro_TiempoDeAtencion INT, IN Pro_Tipo VARCHAR(5), IN Pro_ValidaPrioridad INT, IN Pro_ValidaZona INT, IN Pro_FechaEntregaCalculada INT,
  IN Pro_ActualizaFTerSoDistribucion INT, IN Pro_Nombre_En_US VARCHAR(150), IN Pro_AfectaInventario INT, IN ValidacionCV VARCHAR(50),
  IN ID_PersonaUsuario INT, IN ID_ProcedimientoTipo INT, IN Pro_CostoPresupuestado DECIMAL(18,4), IN ID_CuentaContable INT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Procedimiento, 0);
  IF IFNULL(TRIM(Pro_Nombre), '') = '' THEN
    SELECT 1 AS Error, 'El nombre del procedimiento es obligatorio.' AS ErrorDesc, vId AS ID_Procedimiento; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_Procedimiento x WHERE x.Pro_Nombre = TRIM(Pro_Nombre) AND x.ID_Procedimiento <> vId) THEN
    SELECT 1 AS Error, 'Ya existe un procedimiento con ese nombre.' AS ErrorDesc, vId AS ID_Procedimiento; LEAVE p;
  END IF;
  IF vId <= 0 THEN
    INSERT INTO FHL_Procedimiento (ID_Estatus, Pro_Giro, Pro_Nombre, Pro_TiempoDeAtencion, Pro_Tipo, Pro_ValidaPrioridad, Pro_ValidaZona,
      Pro_FechaEntregaCalculada, Pro_ActualizaFTerSoDistribucion, Pro_Nombre_En_US, Pro_AfectaInventario, ValidacionCV, ID_PersonaUsuario,
      ID_ProcedimientoTipo, Pro_CostoPresupuestado, ID_CuentaContable)
    VALUES (IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), Pro_Giro, TRIM(Pro_Nombre), Pro_TiempoDeAtencion, Pro_Tipo, Pro_ValidaPrioridad,
      Pro_ValidaZona, Pro_FechaEntregaCalculada, Pro_ActualizaFTerSoDistribucion, Pro_Nombre_En_US, Pro_AfectaInventario, ValidacionCV,
      ID_PersonaUsuario, NULLIF(ID_ProcedimientoTipo, 0), Pro_CostoPresupuestado, NULLIF(ID_CuentaContable, 0));
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_Procedimiento x SET x.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, x.ID_Estatus), x.Pro_Giro = Pro_Giro,
      x.Pro_Nombre = TRIM(Pro_Nombre), x.Pro_TiempoDeAtencion = Pro_TiempoDeAtencion, x.Pro_Tipo = Pro_Tipo,
      x.Pro_ValidaPrioridad = Pro_ValidaPrioridad, x.Pro_ValidaZona = Pro_ValidaZona, x.Pro_FechaEntregaCalculada = Pro_FechaEntregaCalculada,
      x.Pro_ActualizaFTerSoDistribucion = Pro_ActualizaFTerSoDistribucion, x.Pro_Nombre_En_US = Pro_Nombre_En_US,
      x.Pro_AfectaInventario = Pro_AfectaInventario, x.ValidacionCV = ValidacionCV, x.ID_PersonaUsuario = ID_PersonaUsuario,
      x.ID_ProcedimientoTipo = NULLIF(ID_ProcedimientoTipo, 0), x.Pro_CostoPresupuestado = Pro_CostoPresupuestado,
      x.ID_CuentaContable = NULLIF(ID_CuentaContable, 0)
    WHERE x.ID_Procedimiento = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Procedimiento;
END //
DELIMITER ;

-- The processes (steps) assigned to a procedure.
DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoCabEditProAsignados;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoCabEditProAsignados(IN ID_Procedimiento INT)
BEGIN
  SELECT d.ID_ProcedimientoDetalle, d.ID_Proceso, c.Prc_Nombre, d.Det_Secuencia, d.Det_SecuenciaCodigo
  FROM FHL_ProcedimientoDetalle d LEFT JOIN FHL_Proceso c ON c.ID_Proceso = d.ID_Proceso
  WHERE d.ID_Procedimiento = ID_Procedimiento ORDER BY d.Det_Secuencia;
END //
DELIMITER ;

-- clsFHL_Cat_ProcedimientoDetalle.GuardaProcedimientoDet (ID 0 = new step).
DROP PROCEDURE IF EXISTS sp_FHL_ProcedimientoDetCabEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcedimientoDetCabEdit(IN ID_ProcedimientoDetalle INT, IN ID_Procedimiento INT, IN ID_Proceso INT, IN Det_Secuencia INT,
  IN Det_SecuenciaCodigo VARCHAR(30), IN Det_ProcesoInicia VARCHAR(10), IN Det_ProcesoTermina VARCHAR(10), IN Det_ProcesoAntecesor VARCHAR(30))
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ProcedimientoDetalle, 0);
  IF NOT EXISTS (SELECT 1 FROM FHL_Procedimiento x WHERE x.ID_Procedimiento = ID_Procedimiento)
     OR NOT EXISTS (SELECT 1 FROM FHL_Proceso c WHERE c.ID_Proceso = ID_Proceso) THEN
    SELECT 1 AS Error, 'El procedimiento o el proceso no existe.' AS ErrorDesc, vId AS ID_ProcedimientoDetalle; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_ProcedimientoDetalle d WHERE d.ID_Procedimiento = ID_Procedimiento AND d.Det_Secuencia = Det_Secuencia
             AND d.ID_ProcedimientoDetalle <> vId) THEN
    SELECT 1 AS Error, 'La secuencia ya existe en el procedimiento.' AS ErrorDesc, vId AS ID_ProcedimientoDetalle; LEAVE p;
  END IF;
  IF vId <= 0 THEN
    INSERT INTO FHL_ProcedimientoDetalle (ID_Procedimiento, ID_Proceso, Det_Secuencia, Det_SecuenciaCodigo, Det_ProcesoInicia, Det_ProcesoTermina, Det_ProcesoAntecesor)
    VALUES (ID_Procedimiento, ID_Proceso, Det_Secuencia, Det_SecuenciaCodigo, Det_ProcesoInicia, Det_ProcesoTermina, Det_ProcesoAntecesor);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_ProcedimientoDetalle d SET d.ID_Procedimiento = ID_Procedimiento, d.ID_Proceso = ID_Proceso, d.Det_Secuencia = Det_Secuencia,
      d.Det_SecuenciaCodigo = Det_SecuenciaCodigo, d.Det_ProcesoInicia = Det_ProcesoInicia, d.Det_ProcesoTermina = Det_ProcesoTermina,
      d.Det_ProcesoAntecesor = Det_ProcesoAntecesor
    WHERE d.ID_ProcedimientoDetalle = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_ProcedimientoDetalle;
END //
DELIMITER ;

-- clsFHL_Cat_Proceso.GuardaProceso (named; ids <= 0 and blank texts arrive as NULL; no id = new).
DROP PROCEDURE IF EXISTS sp_FHL_ProcesoCabEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProcesoCabEdit(IN ID_Proceso INT, IN ID_Estatus INT, IN Prc_Nombre VARCHAR(150), IN Prc_Nombre_EN_US VARCHAR(150),
  IN Prc_Giro VARCHAR(50), IN Prc_ImgProceso VARCHAR(250), IN ID_PersonaUsuario INT, IN ID_ProcedimientoTipo INT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Proceso, 0);
  IF IFNULL(TRIM(Prc_Nombre), '') = '' THEN
    SELECT 1 AS Error, 'El nombre del proceso es obligatorio.' AS ErrorDesc, vId AS ID_Proceso; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_Proceso c WHERE c.Prc_Nombre = TRIM(Prc_Nombre) AND c.ID_Proceso <> vId) THEN
    SELECT 1 AS Error, 'Ya existe un proceso con ese nombre.' AS ErrorDesc, vId AS ID_Proceso; LEAVE p;
  END IF;
  IF vId = 0 THEN
    INSERT INTO FHL_Proceso (ID_Estatus, Prc_Nombre, Prc_Nombre_EN_US, Prc_Giro, Prc_ImgProceso, ID_PersonaUsuario, ID_ProcedimientoTipo)
    VALUES (IFNULL(ID_Estatus, 1), TRIM(Prc_Nombre), Prc_Nombre_EN_US, Prc_Giro, Prc_ImgProceso, ID_PersonaUsuario, ID_ProcedimientoTipo);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_Proceso c SET c.ID_Estatus = IFNULL(ID_Estatus, c.ID_Estatus), c.Prc_Nombre = TRIM(Prc_Nombre), c.Prc_Nombre_EN_US = Prc_Nombre_EN_US,
      c.Prc_Giro = Prc_Giro, c.Prc_ImgProceso = Prc_ImgProceso, c.ID_PersonaUsuario = ID_PersonaUsuario, c.ID_ProcedimientoTipo = ID_ProcedimientoTipo
    WHERE c.ID_Proceso = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Proceso;
END //
DELIMITER ;

-- clsFHL_Cat_PersonaPermisoNegocio's lists. Tipo: 'C' accounts (entities) of the person, 'R' roles (Rol_Nombre a part of
-- the role id's text is not kept: the roles are ids here), 'S' procedures (services) of a role, 'A' warehouses of a role.
-- p5 is the role name in 'R' and the role id in 'S'/'A'.
DROP PROCEDURE IF EXISTS sp_FHL_Consulta_PersonaPermisoNegocio;
DELIMITER //
CREATE PROCEDURE sp_FHL_Consulta_PersonaPermisoNegocio(IN ID_PersonaEntidad INT, IN ID_Persona INT, IN Tipo CHAR(1),
  IN ID_PersonaUsuario INT, IN Rol_Nombre VARCHAR(100), IN ID_Roll INT, IN TipoBusqueda INT)
BEGIN
  DECLARE vRol INT DEFAULT IF(Tipo IN ('S', 'A'), CAST(NULLIF(Rol_Nombre, '') AS SIGNED), ID_Roll);
  IF Tipo = 'C' THEN
    SELECT DISTINCT n.ID_PersonaEntidad, e.Pem_Alias, e.Pem_BaseDatos FROM FHL_PersonaPermisoNegocio n
      LEFT JOIN FHL_PersonaEntidad e ON e.ID_PersonaEntidad = n.ID_PersonaEntidad
    WHERE n.ID_Persona = ID_Persona AND n.ID_Estatus = 1 AND (IFNULL(ID_PersonaEntidad, 0) <= 0 OR n.ID_PersonaEntidad = ID_PersonaEntidad)
    ORDER BY n.ID_PersonaEntidad;
  ELSEIF Tipo = 'R' THEN
    SELECT DISTINCT n.ID_Roll FROM FHL_PersonaPermisoNegocio n
    WHERE n.ID_Persona = ID_Persona AND n.ID_PersonaEntidad = ID_PersonaEntidad AND n.ID_Roll IS NOT NULL AND n.ID_Estatus = 1
      AND (IFNULL(vRol, 0) <= 0 OR n.ID_Roll = vRol)
    ORDER BY n.ID_Roll;
  ELSE
    SELECT n.ID_PersonaPermisoNegocio, n.ID_Roll, n.ID_Procedimiento, n.ID_Almacen, n.ID_EntidadNegocio, n.ID_Estatus
    FROM FHL_PersonaPermisoNegocio n
    WHERE n.ID_Persona = ID_Persona AND n.ID_PersonaEntidad = ID_PersonaEntidad AND n.ID_Estatus = 1
      AND (IFNULL(vRol, 0) <= 0 OR n.ID_Roll = vRol)
      AND ((Tipo = 'S' AND n.ID_Procedimiento IS NOT NULL) OR (Tipo = 'A' AND n.ID_Almacen IS NOT NULL))
    ORDER BY n.ID_PersonaPermisoNegocio;
  END IF;
END //
DELIMITER ;

-- The outbound-order page preselects procedure 12 (exit, 'S') and 16 (distribution, 'D') (cls_FHL_Combos).
INSERT IGNORE INTO FHL_Procedimiento (ID_Procedimiento, Pro_Nombre, Pro_Nombre_En_US, Pro_Tipo) VALUES
  (12, 'Salida', 'Outbound', 'S'),
  (16, 'Distribucion', 'Distribution', 'D');
