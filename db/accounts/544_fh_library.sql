-- FH_Library.cs classes: clsFHL_CargaObjetos, clsFHL_CatEntidadNegocioDireccion, clsFHL_Cat_Aduana,
-- clsFHL_Cat_Almacen, clsFHL_Cat_Area, clsFHL_Cat_Capacitacion.

-- Generic combos by @tipo (5 outbound tracking filter, 6 colours, 7 shipment tracking, 8 / 9 receipt tracking, ...).
DROP PROCEDURE IF EXISTS sp_FHL_CargaObjetos;
DELIMITER //
CREATE PROCEDURE sp_FHL_CargaObjetos(IN tipo INT)
BEGIN
  SELECT o.ID_Objeto, o.Obj_Descripcion FROM FHL_CargaObjetos o WHERE o.Obj_Grupo = 'O' AND o.Obj_Tipo = tipo ORDER BY o.Obj_Orden, o.Obj_Descripcion;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_CargaTipoEntrada;
DELIMITER //
CREATE PROCEDURE sp_FHL_CargaTipoEntrada(IN tipo INT)
BEGIN
  SELECT o.ID_Objeto, o.Obj_Descripcion FROM FHL_CargaObjetos o WHERE o.Obj_Grupo = 'E' AND o.Obj_Tipo = tipo ORDER BY o.Obj_Orden, o.Obj_Descripcion;
END //
DELIMITER ;

-- Addresses of a business entity: Tipo 1 = ID_EntidadNegocioDireccion + End_Calle (address combo), 2 = End_contacto
-- of the address given; otherwise every column. ID_EntidadNegocioDireccion 0 / -88888 = every address.
DROP PROCEDURE IF EXISTS sp_FHL_EntidadNegocioDireccionConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_EntidadNegocioDireccionConsulta(IN ID_EntidadNegocio INT, IN ID_EntidadNegocioDireccion INT, IN Tipo INT)
BEGIN
  IF Tipo = 1 THEN
    SELECT d.ID_EntidadNegocioDireccion, d.End_Calle FROM FHL_EntidadNegocioDireccion d
    WHERE d.ID_EntidadNegocio = ID_EntidadNegocio AND d.ID_Estatus = 1
      AND (IFNULL(ID_EntidadNegocioDireccion, 0) <= 0 OR d.ID_EntidadNegocioDireccion = ID_EntidadNegocioDireccion)
    ORDER BY d.End_Calle;
  ELSEIF Tipo = 2 THEN
    SELECT d.ID_EntidadNegocioDireccion, d.End_contacto FROM FHL_EntidadNegocioDireccion d
    WHERE d.ID_EntidadNegocio = ID_EntidadNegocio
      AND (IFNULL(ID_EntidadNegocioDireccion, 0) <= 0 OR d.ID_EntidadNegocioDireccion = ID_EntidadNegocioDireccion);
  ELSE
    SELECT d.* FROM FHL_EntidadNegocioDireccion d
    WHERE d.ID_EntidadNegocio = ID_EntidadNegocio
      AND (IFNULL(ID_EntidadNegocioDireccion, 0) <= 0 OR d.ID_EntidadNegocioDireccion = ID_EntidadNegocioDireccion);
  END IF;
END //
DELIMITER ;

-- Customs offices: @ParaCombo 1 = id + "clave-seccion nombre"; @id_Aduana -88888 = all; @Descripcion a part of the name;
-- @ClaveSeccion a part of clave+seccion.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatAduana;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatAduana(IN ParaCombo INT, IN id_Aduana INT, IN Descripcion VARCHAR(150), IN ID_PersonaUsuario INT,
  IN ClaveSeccion VARCHAR(20))
BEGIN
  SELECT a.ID_Aduana, a.Adu_Clave, a.Adu_Seccion, a.Adu_Nombre,
         CONCAT(a.Adu_Clave, '-', a.Adu_Seccion, ' ', a.Adu_Nombre) AS Descripcion
  FROM FHL_Aduana a
  WHERE (IFNULL(ParaCombo, 0) <> 1 OR a.ID_Estatus = 1)
    AND (IFNULL(id_Aduana, -88888) = -88888 OR a.ID_Aduana = id_Aduana)
    AND (IFNULL(Descripcion, '') = '' OR a.Adu_Nombre LIKE CONCAT('%', Descripcion, '%'))
    AND (IFNULL(ClaveSeccion, '') = '' OR CONCAT(a.Adu_Clave, a.Adu_Seccion) LIKE CONCAT('%', ClaveSeccion, '%'))
  ORDER BY a.Adu_Clave, a.Adu_Seccion;
END //
DELIMITER ;

-- Warehouses of the account (the combo of another account's user is the same list here).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatAlmacenGlobal;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatAlmacenGlobal(IN ID_PersonaEntidad INT, IN ID_PersonaUsuario INT)
BEGIN
  SELECT a.ID_Almacen, a.Alm_Descripcion FROM FHL_Almacen a WHERE a.ID_Estatus = 1 ORDER BY a.Alm_Descripcion;
END //
DELIMITER ;

-- Combo: ParaCombo 1, id -88888 = all, Descripcion a part of the name ('' = any; 'Transferencia' = transfer warehouses).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatAlmacen;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatAlmacen(IN ParaCombo INT, IN id_Almacen INT, IN Descripcion VARCHAR(150), IN ID_PersonaUsuario INT, IN ID_Roll INT)
BEGIN
  SELECT a.ID_Almacen, a.Alm_Descripcion, a.Alm_Clave FROM FHL_Almacen a
  WHERE a.ID_Estatus = 1
    AND (IFNULL(id_Almacen, -88888) = -88888 OR a.ID_Almacen = id_Almacen)
    AND (IFNULL(Descripcion, '') = '' OR a.Alm_Descripcion LIKE CONCAT('%', Descripcion, '%'))
  ORDER BY a.Alm_Descripcion;
END //
DELIMITER ;

-- @OptWeb 0 = query (id > 0 or a part of the description), 3 = load one, 1 = insert, 2 = update.
DROP PROCEDURE IF EXISTS sp_FHL_Almacen;
DELIMITER //
CREATE PROCEDURE sp_FHL_Almacen(IN OptWeb INT, IN ID_Almacen INT, IN ID_AlmacenPadre INT, IN ID_PersonaUsuario INT, IN ID_EntidadNegocio INT,
  IN ID_Estatus INT, IN Alm_Descripcion VARCHAR(150), IN Alm_Clave VARCHAR(30), IN Alm_DiferenciaZonaHoraria FLOAT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Almacen, 0);
  IF OptWeb IN (0, 3) THEN
    SELECT a.* FROM FHL_Almacen a
    WHERE (vId <= 0 OR a.ID_Almacen = vId)
      AND (OptWeb = 3 OR IFNULL(Alm_Descripcion, '') = '' OR a.Alm_Descripcion LIKE CONCAT('%', Alm_Descripcion, '%'))
    ORDER BY a.Alm_Descripcion;
    LEAVE p;
  END IF;
  IF IFNULL(TRIM(Alm_Descripcion), '') = '' THEN
    SELECT 1 AS Error, 'La descripcion del almacen es obligatoria.' AS ErrorDesc, vId AS ID_Almacen; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_Almacen a WHERE a.Alm_Descripcion = TRIM(Alm_Descripcion) AND a.ID_Almacen <> vId) THEN
    SELECT 1 AS Error, 'Ya existe un almacen con esa descripcion.' AS ErrorDesc, vId AS ID_Almacen; LEAVE p;
  END IF;
  IF OptWeb = 1 OR vId <= 0 THEN
    INSERT INTO FHL_Almacen (ID_AlmacenPadre, ID_EntidadNegocio, ID_Estatus, ID_PersonaUsuario, Alm_Clave, Alm_Descripcion, Alm_DiferenciaZonaHoraria)
    VALUES (NULLIF(ID_AlmacenPadre, 0), NULLIF(ID_EntidadNegocio, 0), IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario,
      Alm_Clave, TRIM(Alm_Descripcion), Alm_DiferenciaZonaHoraria);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_Almacen a SET a.ID_AlmacenPadre = NULLIF(ID_AlmacenPadre, 0), a.ID_EntidadNegocio = NULLIF(ID_EntidadNegocio, 0),
      a.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, a.ID_Estatus), a.ID_PersonaUsuario = ID_PersonaUsuario, a.Alm_Clave = Alm_Clave,
      a.Alm_Descripcion = TRIM(Alm_Descripcion), a.Alm_DiferenciaZonaHoraria = Alm_DiferenciaZonaHoraria
    WHERE a.ID_Almacen = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Almacen;
END //
DELIMITER ;

-- clsFHL_Cat_Area: Guarda sends @ID_PersonaUsuario (a save), Consulta does not (a query). Ids <= 0 / blank names arrive as NULL.
DROP PROCEDURE IF EXISTS sp_FHL_Area;
DELIMITER //
CREATE PROCEDURE sp_FHL_Area(IN ID_Area INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN Are_Nombre VARCHAR(150))
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Area, 0);
  IF ID_PersonaUsuario IS NULL THEN
    SELECT a.ID_Area, a.Are_Nombre, a.ID_Estatus, a.Are_FechaRegistro FROM FHL_Area a
    WHERE (vId = 0 OR a.ID_Area = vId) AND (ID_Estatus IS NULL OR a.ID_Estatus = ID_Estatus)
      AND (Are_Nombre IS NULL OR a.Are_Nombre LIKE CONCAT('%', Are_Nombre, '%'))
    ORDER BY a.Are_Nombre;
    LEAVE p;
  END IF;
  IF IFNULL(TRIM(Are_Nombre), '') = '' THEN
    SELECT 1 AS Error, 'El nombre del area es obligatorio.' AS ErrorDesc, vId AS ID_Area; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_Area a WHERE a.Are_Nombre = TRIM(Are_Nombre) AND a.ID_Area <> vId) THEN
    SELECT 1 AS Error, 'Ya existe un area con ese nombre.' AS ErrorDesc, vId AS ID_Area; LEAVE p;
  END IF;
  IF vId = 0 THEN
    INSERT INTO FHL_Area (Are_Nombre, ID_Estatus, ID_PersonaUsuario) VALUES (TRIM(Are_Nombre), IFNULL(ID_Estatus, 1), ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_Area a SET a.Are_Nombre = TRIM(Are_Nombre), a.ID_Estatus = IFNULL(ID_Estatus, a.ID_Estatus), a.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE a.ID_Area = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Area;
END //
DELIMITER ;

-- clsFHL_Cat_Capacitacion: @tipo 0 search, 1 save, 2 combo.
DROP PROCEDURE IF EXISTS sp_FHL_Capacitacion;
DELIMITER //
CREATE PROCEDURE sp_FHL_Capacitacion(IN tipo INT, IN ID_Capacitacion INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN Cap_Clave VARCHAR(30), IN Cap_Descripcion VARCHAR(150))
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Capacitacion, 0);
  IF tipo = 0 THEN
    SELECT c.* FROM FHL_Capacitacion c
    WHERE (vId <= 0 OR c.ID_Capacitacion = vId)
      AND (IFNULL(ID_Estatus, 0) <= 0 OR c.ID_Estatus = ID_Estatus)
      AND (IFNULL(Cap_Clave, '') = '' OR c.Cap_Clave LIKE CONCAT('%', Cap_Clave, '%'))
      AND (IFNULL(Cap_Descripcion, '') = '' OR c.Cap_Descripcion LIKE CONCAT('%', Cap_Descripcion, '%'))
    ORDER BY c.Cap_Clave;
  ELSEIF tipo = 1 THEN
    IF IFNULL(TRIM(Cap_Clave), '') = '' THEN
      SELECT 1 AS Error, 'La clave de la capacitacion es obligatoria.' AS ErrorDesc, vId AS ID_Capacitacion; LEAVE p;
    END IF;
    IF EXISTS (SELECT 1 FROM FHL_Capacitacion c WHERE c.Cap_Clave = TRIM(Cap_Clave) AND c.ID_Capacitacion <> vId) THEN
      SELECT 1 AS Error, 'Ya existe una capacitacion con esa clave.' AS ErrorDesc, vId AS ID_Capacitacion; LEAVE p;
    END IF;
    IF vId <= 0 THEN
      INSERT INTO FHL_Capacitacion (Cap_Clave, Cap_Descripcion, ID_Estatus, ID_PersonaUsuario)
      VALUES (TRIM(Cap_Clave), Cap_Descripcion, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_Capacitacion c SET c.Cap_Clave = TRIM(Cap_Clave), c.Cap_Descripcion = Cap_Descripcion,
        c.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, c.ID_Estatus), c.ID_PersonaUsuario = ID_PersonaUsuario
      WHERE c.ID_Capacitacion = vId;
    END IF;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Capacitacion;
  ELSE
    SELECT c.ID_Capacitacion, c.Cap_Descripcion FROM FHL_Capacitacion c WHERE c.ID_Estatus = 1 ORDER BY c.Cap_Descripcion;
  END IF;
END //
DELIMITER ;
