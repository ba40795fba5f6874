-- Procedures of the clsFHL_Cat_* / clsFH_Cat_* / cls_*_Cat_* classes in every account database.
-- Conventions: parameters named and ordered as the classes send them; 0, -1, -88888, NULL or '' mean "any";
-- saves give back one row Error (0 = ok) + ErrorDesc (+ the new id); the table columns are the classes' properties.

-- ---------------------------------------------------------------- clsFHL_Cat_GrupoImpuesto.CargaCombo
DROP PROCEDURE IF EXISTS sp_FHL_GrupoImpuestoConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_GrupoImpuestoConsulta()
BEGIN
  SELECT g.ID_GrupoImpuesto, g.Gri_Clave, g.Gri_Descripcion FROM FHL_GrupoImpuesto g
  WHERE g.ID_Estatus = 1 ORDER BY g.Gri_Descripcion;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_Prioridad (cls_FHL_Combos preselects ID 1)
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatPrioridad;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatPrioridad(IN id_PersonaUsuario INT)
BEGIN
  SELECT p.ID_Prioridad AS ID_prioridad, p.Pri_Nombre, p.Pri_Nombre_EN_US FROM FHL_Prioridad p
  WHERE p.ID_Estatus = 1 ORDER BY p.ID_Prioridad;
END //
DELIMITER ;
INSERT IGNORE INTO FHL_Prioridad (ID_Prioridad, Pri_Nombre, Pri_Nombre_EN_US) VALUES (1, 'Normal', 'Normal'), (2, 'Urgente', 'Urgent');

DROP PROCEDURE IF EXISTS sp_FHL_ConsultaComboEstatus;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaComboEstatus(IN id_PersonaUsuario INT)
BEGIN
  SELECT e.ID_Estatus, e.Est_Nombre FROM FHL_Estatus e ORDER BY e.ID_Estatus;
END //
DELIMITER ;
INSERT IGNORE INTO FHL_Estatus (ID_Estatus, Est_Nombre) VALUES (1, 'Activo'), (2, 'Inactivo');

-- ---------------------------------------------------------------- cls_FHL_Cat_Reporte_Destinatarios
-- Save: Tables[0] Error / Descripcion / ID_ReporteDestinatario. An address without '@' or already on the report is refused.
DROP PROCEDURE IF EXISTS sp_FHL_ReporteDestinatario;
DELIMITER //
CREATE PROCEDURE sp_FHL_ReporteDestinatario(IN ID_ReporteDestinatario INT, IN ID_Menu INT, IN ID_PersonaRegistro INT,
  IN reDes_PersonasDestinatarios VARCHAR(250), IN reDes_CorreoElectronico VARCHAR(250))
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ReporteDestinatario, 0);
  IF IFNULL(TRIM(reDes_CorreoElectronico), '') NOT LIKE '%_@_%' THEN
    SELECT 1 AS Error, 'El correo electronico no es valido.' AS Descripcion, vId AS ID_ReporteDestinatario; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_ReporteDestinatario r WHERE r.ID_Menu = ID_Menu
             AND r.reDes_CorreoElectronico = TRIM(reDes_CorreoElectronico) AND r.ID_ReporteDestinatario <> vId) THEN
    SELECT 1 AS Error, 'El correo ya es destinatario del reporte.' AS Descripcion, vId AS ID_ReporteDestinatario; LEAVE p;
  END IF;
  IF vId = 0 THEN
    INSERT INTO FHL_ReporteDestinatario (ID_Menu, ID_PersonaRegistro, reDes_PersonasDestinatarios, reDes_CorreoElectronico)
    VALUES (ID_Menu, ID_PersonaRegistro, reDes_PersonasDestinatarios, TRIM(reDes_CorreoElectronico));
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_ReporteDestinatario r SET r.ID_Menu = ID_Menu, r.ID_PersonaRegistro = ID_PersonaRegistro,
      r.reDes_PersonasDestinatarios = reDes_PersonasDestinatarios, r.reDes_CorreoElectronico = TRIM(reDes_CorreoElectronico)
    WHERE r.ID_ReporteDestinatario = vId;
  END IF;
  SELECT 0 AS Error, '' AS Descripcion, vId AS ID_ReporteDestinatario;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Reporte_DestinatariosConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_Reporte_DestinatariosConsulta(IN ID_Menu INT, IN reDes_PersonasDestinatarios VARCHAR(250))
BEGIN
  SELECT r.ID_ReporteDestinatario, r.ID_Menu, r.ID_PersonaRegistro, r.reDes_PersonasDestinatarios,
         r.reDes_CorreoElectronico, r.reDes_FechaRegistro
  FROM FHL_ReporteDestinatario r
  WHERE r.ID_Menu = ID_Menu
    AND (IFNULL(reDes_PersonasDestinatarios, '') = '' OR r.reDes_PersonasDestinatarios LIKE CONCAT('%', reDes_PersonasDestinatarios, '%'))
  ORDER BY r.ID_ReporteDestinatario;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Reporte_DestinatariosElimina;
DELIMITER //
CREATE PROCEDURE sp_FHL_Reporte_DestinatariosElimina(IN ID_ReporteDestinatario INT)
BEGIN
  DELETE FROM FHL_ReporteDestinatario WHERE FHL_ReporteDestinatario.ID_ReporteDestinatario = ID_ReporteDestinatario;
  SELECT 0 AS Error, '' AS Descripcion;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFH_Cat_TipoInconformidad
-- Save: Tables[0] Error (>0 = refused) / Descripcion / ID_TipoInconformidad. 0 or less (the class's default -1) = new.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_inconformidadTipo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_inconformidadTipo(IN ID_TipoInconformidad INT, IN ID_PersonaUsuario INT,
  IN tiIn_Descripcion VARCHAR(150), IN ID_Estatus INT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_TipoInconformidad, -1);
  IF IFNULL(TRIM(tiIn_Descripcion), '') = '' THEN
    SELECT 1 AS Error, 'La descripcion es obligatoria.' AS Descripcion, vId AS ID_TipoInconformidad; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_InconformidadTipo t WHERE t.tiIn_Descripcion = TRIM(tiIn_Descripcion) AND t.ID_TipoInconformidad <> vId) THEN
    SELECT 1 AS Error, 'Ya existe un tipo de inconformidad con esa descripcion.' AS Descripcion, vId AS ID_TipoInconformidad; LEAVE p;
  END IF;
  IF vId <= 0 THEN
    INSERT INTO FHL_InconformidadTipo (tiIn_Descripcion, ID_Estatus, ID_PersonaUsuario)
    VALUES (TRIM(tiIn_Descripcion), IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSEIF NOT EXISTS (SELECT 1 FROM FHL_InconformidadTipo t WHERE t.ID_TipoInconformidad = vId) THEN
    SELECT 1 AS Error, 'El tipo de inconformidad no existe.' AS Descripcion, vId AS ID_TipoInconformidad; LEAVE p;
  ELSE
    UPDATE FHL_InconformidadTipo t SET t.tiIn_Descripcion = TRIM(tiIn_Descripcion),
      t.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, t.ID_Estatus), t.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE t.ID_TipoInconformidad = vId;
  END IF;
  SELECT 0 AS Error, '' AS Descripcion, vId AS ID_TipoInconformidad;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_melvifen_inconformidadtipoConsulta;
DELIMITER //
CREATE PROCEDURE sp_melvifen_inconformidadtipoConsulta(IN tiIn_Descripcion VARCHAR(150), IN TipoConsulta INT, IN ID_Estatus INT)
BEGIN
  SELECT t.ID_TipoInconformidad, t.tiIn_Descripcion, t.ID_Estatus, t.tiIn_FechaRegistro FROM FHL_InconformidadTipo t
  WHERE (IFNULL(tiIn_Descripcion, '') = '' OR t.tiIn_Descripcion LIKE CONCAT('%', tiIn_Descripcion, '%'))
    AND (IFNULL(ID_Estatus, -1) <= 0 OR t.ID_Estatus = ID_Estatus)
  ORDER BY t.tiIn_Descripcion;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_Inconformidad
-- Save: a refusal is raised as an error (the class reads the exception's message into ErrorInconformidad);
-- a new one (ID 0 or less, the class's default -1) gives back ID_Inconformidad.
DROP PROCEDURE IF EXISTS sp_FHL_inconformidadCabEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_inconformidadCabEdit(IN ID_Inconformidad INT, IN ID_TipoInconformidad INT, IN ID_CategoriaInconformidad INT,
  IN ID_PersonaUsuario INT, IN inco_Descripcion VARCHAR(250), IN id_Estatus INT, IN ID_ProductoFamilia INT)
BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Inconformidad, -1);
  IF IFNULL(TRIM(inco_Descripcion), '') = '' THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'La descripcion de la inconformidad es obligatoria.';
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_Inconformidad i WHERE i.inco_Descripcion = TRIM(inco_Descripcion) AND i.ID_Inconformidad <> vId) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Ya existe una inconformidad con esa descripcion.';
  END IF;
  IF vId <= 0 THEN
    INSERT INTO FHL_Inconformidad (ID_TipoInconformidad, ID_CategoriaInconformidad, ID_ProductoFamilia, ID_PersonaUsuario, ID_Estatus, inco_Descripcion)
    VALUES (NULLIF(ID_TipoInconformidad, -1), NULLIF(ID_CategoriaInconformidad, -1), ID_ProductoFamilia, ID_PersonaUsuario,
            IF(IFNULL(id_Estatus, 0) > 0, id_Estatus, 1), TRIM(inco_Descripcion));
    SET vId = LAST_INSERT_ID();
  ELSEIF NOT EXISTS (SELECT 1 FROM FHL_Inconformidad i WHERE i.ID_Inconformidad = vId) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'La inconformidad no existe.';
  ELSE
    UPDATE FHL_Inconformidad i SET i.ID_TipoInconformidad = NULLIF(ID_TipoInconformidad, -1),
      i.ID_CategoriaInconformidad = NULLIF(ID_CategoriaInconformidad, -1), i.ID_ProductoFamilia = ID_ProductoFamilia,
      i.ID_PersonaUsuario = ID_PersonaUsuario, i.ID_Estatus = IF(IFNULL(id_Estatus, 0) > 0, id_Estatus, i.ID_Estatus),
      i.inco_Descripcion = TRIM(inco_Descripcion)
    WHERE i.ID_Inconformidad = vId;
  END IF;
  SELECT vId AS ID_Inconformidad, 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_inconformidadCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_inconformidadCabConsulta(IN ID_Inconformidad INT, IN ID_TipoInconformidad INT, IN ID_CategoriaInconformidad INT,
  IN ID_PersonaUsuario INT, IN inco_Descripcion VARCHAR(250), IN Tipo INT, IN id_Estatus INT, IN ID_ProductoFamilia INT)
BEGIN
  SELECT i.ID_Inconformidad, i.ID_TipoInconformidad, t.tiIn_Descripcion, i.ID_CategoriaInconformidad, i.ID_ProductoFamilia,
         i.inco_Descripcion, i.ID_Estatus, i.inco_FechaRegistro
  FROM FHL_Inconformidad i LEFT JOIN FHL_InconformidadTipo t ON t.ID_TipoInconformidad = i.ID_TipoInconformidad
  WHERE (IFNULL(ID_Inconformidad, -1) <= 0 OR i.ID_Inconformidad = ID_Inconformidad)
    AND (IFNULL(ID_TipoInconformidad, -1) <= 0 OR i.ID_TipoInconformidad = ID_TipoInconformidad)
    AND (IFNULL(ID_CategoriaInconformidad, -1) <= 0 OR i.ID_CategoriaInconformidad = ID_CategoriaInconformidad)
    AND (IFNULL(id_Estatus, -1) <= 0 OR i.ID_Estatus = id_Estatus)
    AND (ID_ProductoFamilia IS NULL OR i.ID_ProductoFamilia = ID_ProductoFamilia)
    AND (IFNULL(inco_Descripcion, '') = '' OR i.inco_Descripcion LIKE CONCAT('%', inco_Descripcion, '%'))
  ORDER BY i.inco_Descripcion;
END //
DELIMITER ;

-- The nonconformities of a product family (given, or the family of the product whose key is given).
DROP PROCEDURE IF EXISTS sp_FH_MuestraInconformidadComponentes;
DELIMITER //
CREATE PROCEDURE sp_FH_MuestraInconformidadComponentes(IN Opcion INT, IN ID_ProductoFamilia INT, IN ClaveProducto VARCHAR(50))
BEGIN
  SELECT i.ID_Inconformidad, i.inco_Descripcion, i.ID_ProductoFamilia FROM FHL_Inconformidad i
  WHERE i.ID_Estatus = 1
    AND i.ID_ProductoFamilia IN (SELECT IF(IFNULL(ID_ProductoFamilia, 0) > 0, ID_ProductoFamilia, NULL)
                                 UNION SELECT p.ID_ProductoFamilia FROM FHL_Producto p
                                       WHERE IFNULL(ClaveProducto, '') <> '' AND p.Prd_ClaveProducto = ClaveProducto)
  ORDER BY i.inco_Descripcion;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_InconformidadGradoConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_InconformidadGradoConsulta()
BEGIN
  SELECT g.ID_InconformidadGrado, g.ing_Descripcion FROM FHL_InconformidadGrado g WHERE g.ID_Estatus = 1 ORDER BY g.ID_InconformidadGrado;
END //
DELIMITER ;
INSERT IGNORE INTO FHL_InconformidadGrado (ID_InconformidadGrado, ing_Descripcion) VALUES (1, 'Menor'), (2, 'Mayor'), (3, 'Critica');

-- ---------------------------------------------------------------- clsFHL_Cat_Ingeniero: @tipo 1 combo, 3 search, 2 save
DROP PROCEDURE IF EXISTS sp_FHL_Ingeniero;
DELIMITER //
CREATE PROCEDURE sp_FHL_Ingeniero(IN tipo INT, IN ID_Ingeniero INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT, IN ID_Persona INT,
  IN ID_IngenieroSupervisor INT, IN Ing_Usuario VARCHAR(50), IN Ing_IDCliente VARCHAR(50), IN Ing_Nombre VARCHAR(100),
  IN Ing_Paterno VARCHAR(100), IN Ing_Materno VARCHAR(100), IN Ing_UsuarioSupervisor VARCHAR(50), IN Ing_Grupo VARCHAR(50),
  IN Ing_Subgrupo VARCHAR(50), IN Ing_Roll VARCHAR(50), IN Ing_Ciudad VARCHAR(100), IN Ing_Correo VARCHAR(150),
  IN Ing_CorreoSupervisor VARCHAR(150))
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Ingeniero, 0);
  IF tipo = 1 THEN
    SELECT i.ID_Ingeniero, CONCAT_WS(' ', i.Ing_Nombre, i.Ing_Paterno, i.Ing_Materno) AS Ing_NombreCompleto, i.Ing_Usuario
    FROM FHL_Ingeniero i
    WHERE i.ID_Estatus = 1
      AND (IFNULL(Ing_IDCliente, '') = '' OR i.Ing_IDCliente = Ing_IDCliente)
      AND (IFNULL(Ing_Usuario, '') = '' OR i.Ing_Usuario = Ing_Usuario)
    ORDER BY Ing_NombreCompleto;
  ELSEIF tipo = 3 THEN
    SELECT i.* FROM FHL_Ingeniero i
    WHERE (vId = 0 OR i.ID_Ingeniero = vId)
      AND (IFNULL(Ing_IDCliente, '') = '' OR i.Ing_IDCliente LIKE CONCAT('%', Ing_IDCliente, '%'))
      AND (IFNULL(Ing_Usuario, '') = '' OR i.Ing_Usuario LIKE CONCAT('%', Ing_Usuario, '%'))
      AND (IFNULL(Ing_Nombre, '') = '' OR i.Ing_Nombre LIKE CONCAT('%', Ing_Nombre, '%'))
    ORDER BY i.Ing_Nombre;
  ELSEIF tipo = 2 THEN
    IF IFNULL(TRIM(Ing_Usuario), '') = '' THEN
      SELECT 1 AS Error, 'El usuario del ingeniero es obligatorio.' AS ErrorDesc, vId AS ID_Ingeniero; LEAVE p;
    END IF;
    IF EXISTS (SELECT 1 FROM FHL_Ingeniero i WHERE i.Ing_Usuario = TRIM(Ing_Usuario) AND i.ID_Ingeniero <> vId) THEN
      SELECT 1 AS Error, 'Ya existe un ingeniero con ese usuario.' AS ErrorDesc, vId AS ID_Ingeniero; LEAVE p;
    END IF;
    IF vId = 0 THEN
      INSERT INTO FHL_Ingeniero (ID_Persona, ID_IngenieroSupervisor, ID_Estatus, ID_PersonaUsuario, Ing_Usuario, Ing_IDCliente,
        Ing_Nombre, Ing_Paterno, Ing_Materno, Ing_UsuarioSupervisor, Ing_Grupo, Ing_Subgrupo, Ing_Roll, Ing_Ciudad, Ing_Correo, Ing_CorreoSupervisor)
      VALUES (ID_Persona, NULLIF(ID_IngenieroSupervisor, 0), IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario, TRIM(Ing_Usuario),
        Ing_IDCliente, Ing_Nombre, Ing_Paterno, Ing_Materno, Ing_UsuarioSupervisor, Ing_Grupo, Ing_Subgrupo, Ing_Roll, Ing_Ciudad, Ing_Correo, Ing_CorreoSupervisor);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_Ingeniero i SET i.ID_Persona = IFNULL(ID_Persona, i.ID_Persona), i.ID_IngenieroSupervisor = NULLIF(ID_IngenieroSupervisor, 0),
        i.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, i.ID_Estatus), i.ID_PersonaUsuario = ID_PersonaUsuario,
        i.Ing_Usuario = TRIM(Ing_Usuario), i.Ing_IDCliente = Ing_IDCliente, i.Ing_Nombre = Ing_Nombre, i.Ing_Paterno = Ing_Paterno,
        i.Ing_Materno = Ing_Materno, i.Ing_UsuarioSupervisor = Ing_UsuarioSupervisor, i.Ing_Grupo = Ing_Grupo, i.Ing_Subgrupo = Ing_Subgrupo,
        i.Ing_Roll = Ing_Roll, i.Ing_Ciudad = Ing_Ciudad, i.Ing_Correo = Ing_Correo, i.Ing_CorreoSupervisor = Ing_CorreoSupervisor
      WHERE i.ID_Ingeniero = vId;
    END IF;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Ingeniero;
  END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_LicenciaManejo: @tipo 0 search, 1 save, 2 combo
DROP PROCEDURE IF EXISTS sp_FHL_LicenciaManejo;
DELIMITER //
CREATE PROCEDURE sp_FHL_LicenciaManejo(IN tipo INT, IN ID_LicenciaManejo INT, IN ID_LicenciaManejoTipo INT, IN ID_PersonaUsuario INT,
  IN ID_Estatus INT, IN Lic_Clave VARCHAR(30), IN Lic_Descripcion VARCHAR(150))
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_LicenciaManejo, 0);
  IF tipo = 0 THEN
    SELECT l.* FROM FHL_LicenciaManejo l
    WHERE (vId <= 0 OR l.ID_LicenciaManejo = vId)
      AND (IFNULL(ID_LicenciaManejoTipo, 0) <= 0 OR l.ID_LicenciaManejoTipo = ID_LicenciaManejoTipo)
      AND (IFNULL(ID_Estatus, 0) <= 0 OR l.ID_Estatus = ID_Estatus)
      AND (IFNULL(Lic_Clave, '') = '' OR l.Lic_Clave LIKE CONCAT('%', Lic_Clave, '%'))
      AND (IFNULL(Lic_Descripcion, '') = '' OR l.Lic_Descripcion LIKE CONCAT('%', Lic_Descripcion, '%'))
    ORDER BY l.Lic_Clave;
  ELSEIF tipo = 1 THEN
    IF IFNULL(TRIM(Lic_Clave), '') = '' THEN
      SELECT 1 AS Error, 'La clave de la licencia es obligatoria.' AS ErrorDesc, vId AS ID_LicenciaManejo; LEAVE p;
    END IF;
    IF EXISTS (SELECT 1 FROM FHL_LicenciaManejo l WHERE l.Lic_Clave = TRIM(Lic_Clave) AND l.ID_LicenciaManejo <> vId) THEN
      SELECT 1 AS Error, 'Ya existe una licencia con esa clave.' AS ErrorDesc, vId AS ID_LicenciaManejo; LEAVE p;
    END IF;
    IF vId <= 0 THEN
      INSERT INTO FHL_LicenciaManejo (ID_LicenciaManejoTipo, ID_Estatus, ID_PersonaUsuario, Lic_Clave, Lic_Descripcion)
      VALUES (NULLIF(ID_LicenciaManejoTipo, 0), IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario, TRIM(Lic_Clave), Lic_Descripcion);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_LicenciaManejo l SET l.ID_LicenciaManejoTipo = NULLIF(ID_LicenciaManejoTipo, 0),
        l.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, l.ID_Estatus), l.ID_PersonaUsuario = ID_PersonaUsuario,
        l.Lic_Clave = TRIM(Lic_Clave), l.Lic_Descripcion = Lic_Descripcion
      WHERE l.ID_LicenciaManejo = vId;
    END IF;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_LicenciaManejo;
  ELSE
    SELECT l.ID_LicenciaManejo, l.Lic_Clave, l.Lic_Descripcion FROM FHL_LicenciaManejo l WHERE l.ID_Estatus = 1 ORDER BY l.Lic_Clave;
  END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_LineaProduccion
DROP PROCEDURE IF EXISTS sp_FHL_LineaProduccionConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_LineaProduccionConsulta(IN ID_LineaProduccion INT, IN Lip_Clave VARCHAR(50))
BEGIN
  SELECT l.ID_LineaProduccion, l.Lip_Clave, l.ID_PersonaUsuario, l.Lip_FechaRegistro FROM FHL_LineaProduccion l
  WHERE (ID_LineaProduccion IS NULL OR l.ID_LineaProduccion = ID_LineaProduccion)
    AND (IFNULL(Lip_Clave, '') = '' OR l.Lip_Clave LIKE CONCAT('%', Lip_Clave, '%'))
  ORDER BY l.Lip_Clave;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_LineaProduccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_LineaProduccion(IN ID_LineaProduccion INT, IN ID_PersonaUsuario INT, IN Lip_Clave VARCHAR(50))
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_LineaProduccion, 0);
  IF IFNULL(TRIM(Lip_Clave), '') = '' THEN
    SELECT 1 AS Error, 'La clave de la linea de produccion es obligatoria.' AS ErrorDesc, vId AS ID_LineaProduccion; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_LineaProduccion l WHERE l.Lip_Clave = TRIM(Lip_Clave) AND l.ID_LineaProduccion <> vId) THEN
    SELECT 1 AS Error, 'Ya existe una linea de produccion con esa clave.' AS ErrorDesc, vId AS ID_LineaProduccion; LEAVE p;
  END IF;
  IF vId = 0 THEN
    INSERT INTO FHL_LineaProduccion (Lip_Clave, ID_PersonaUsuario) VALUES (TRIM(Lip_Clave), ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_LineaProduccion l SET l.Lip_Clave = TRIM(Lip_Clave), l.ID_PersonaUsuario = ID_PersonaUsuario WHERE l.ID_LineaProduccion = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_LineaProduccion;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_Localidad
-- @OptWeb: 0 = list / load one (warehouse, location when given), 1 = insert, 2 = update (the *_Ant keys name the row),
-- 3 = query (location code part), 4 = report of a warehouse (clsFHL_Informes).
DROP PROCEDURE IF EXISTS sp_FHL_Localidad;
DELIMITER //
CREATE PROCEDURE sp_FHL_Localidad(IN OptWeb INT, IN ID_Almacen INT, IN ID_Localidad VARCHAR(50), IN ID_PersonaUsuario INT,
  IN ID_Almacen_Ant INT, IN ID_Localidad_Ant VARCHAR(50), IN id_localidadGrupo INT, IN ID_Ingeniero INT, IN Loc_Prioridad INT)
p: BEGIN
  IF OptWeb IN (0, 3, 4) THEN
    SELECT l.ID_Almacen, l.ID_Localidad, l.ID_LocalidadGrupo, g.LocG_DescripcionGrupo, l.ID_Ingeniero, l.Loc_Prioridad,
           l.ID_Estatus, l.Loc_FechaRegistro
    FROM FHL_Localidad l LEFT JOIN FHL_LocalidadGrupo g ON g.ID_LocalidadGrupo = l.ID_LocalidadGrupo
    WHERE (IFNULL(ID_Almacen, 0) <= 0 OR l.ID_Almacen = ID_Almacen)
      AND (OptWeb = 4 OR IFNULL(ID_Localidad, '') = ''
           OR (OptWeb = 0 AND l.ID_Localidad = ID_Localidad) OR (OptWeb = 3 AND l.ID_Localidad LIKE CONCAT('%', ID_Localidad, '%')))
    ORDER BY l.ID_Almacen, l.ID_Localidad;
    LEAVE p;
  END IF;
  IF IFNULL(ID_Almacen, 0) <= 0 OR IFNULL(TRIM(ID_Localidad), '') = '' THEN
    SELECT 1 AS Error, 'El almacen y la localidad son obligatorios.' AS ErrorDesc; LEAVE p;
  END IF;
  IF OptWeb = 1 THEN
    IF EXISTS (SELECT 1 FROM FHL_Localidad l WHERE l.ID_Almacen = ID_Almacen AND l.ID_Localidad = TRIM(ID_Localidad)) THEN
      SELECT 1 AS Error, 'La localidad ya existe en el almacen.' AS ErrorDesc; LEAVE p;
    END IF;
    INSERT INTO FHL_Localidad (ID_Almacen, ID_Localidad, ID_LocalidadGrupo, ID_Ingeniero, Loc_Prioridad, ID_PersonaUsuario)
    VALUES (ID_Almacen, TRIM(ID_Localidad), NULLIF(id_localidadGrupo, 0), NULLIF(ID_Ingeniero, 0), Loc_Prioridad, ID_PersonaUsuario);
  ELSE
    IF NOT EXISTS (SELECT 1 FROM FHL_Localidad l WHERE l.ID_Almacen = ID_Almacen_Ant AND l.ID_Localidad = ID_Localidad_Ant) THEN
      SELECT 1 AS Error, 'La localidad a modificar no existe.' AS ErrorDesc; LEAVE p;
    END IF;
    IF (ID_Almacen <> ID_Almacen_Ant OR TRIM(ID_Localidad) <> ID_Localidad_Ant)
       AND EXISTS (SELECT 1 FROM FHL_Localidad l WHERE l.ID_Almacen = ID_Almacen AND l.ID_Localidad = TRIM(ID_Localidad)) THEN
      SELECT 1 AS Error, 'La localidad ya existe en el almacen.' AS ErrorDesc; LEAVE p;
    END IF;
    UPDATE FHL_Localidad l SET l.ID_Almacen = ID_Almacen, l.ID_Localidad = TRIM(ID_Localidad), l.ID_LocalidadGrupo = NULLIF(id_localidadGrupo, 0),
      l.ID_Ingeniero = NULLIF(ID_Ingeniero, 0), l.Loc_Prioridad = Loc_Prioridad, l.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE l.ID_Almacen = ID_Almacen_Ant AND l.ID_Localidad = ID_Localidad_Ant;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- Positional p3 is the user (CargaCombo), the named form passes @Descripcion (CargaLocalidades).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatLocalidad;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatLocalidad(IN ParaCombo INT, IN id_almacen INT, IN ID_PersonaUsuario VARCHAR(20), IN Descripcion VARCHAR(50))
BEGIN
  IF ParaCombo = 1 THEN
    SELECT l.ID_Localidad, l.ID_Localidad AS Descripcion FROM FHL_Localidad l
    WHERE l.ID_Estatus = 1 AND (IFNULL(id_almacen, 0) <= 0 OR l.ID_Almacen = id_almacen) ORDER BY l.ID_Localidad;
  ELSE
    SELECT l.ID_Almacen, l.ID_Localidad, l.ID_LocalidadGrupo, l.ID_Ingeniero, l.Loc_Prioridad, l.ID_Estatus FROM FHL_Localidad l
    WHERE (IFNULL(id_almacen, 0) <= 0 OR l.ID_Almacen = id_almacen)
      AND (IFNULL(Descripcion, '') = '' OR l.ID_Localidad LIKE CONCAT('%', Descripcion, '%'))
    ORDER BY l.ID_Localidad;
  END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_LocalidadGrupo: @tipo 0 combo, 1 load one, 2 save
DROP PROCEDURE IF EXISTS sp_FHL_LocalidadGrupo;
DELIMITER //
CREATE PROCEDURE sp_FHL_LocalidadGrupo(IN tipo INT, IN ID_LocalidadGrupo INT, IN LocG_DescripcionGrupo VARCHAR(150), IN id_PersonaUsuario INT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_LocalidadGrupo, 0);
  IF tipo = 0 THEN
    SELECT g.ID_LocalidadGrupo, g.LocG_DescripcionGrupo FROM FHL_LocalidadGrupo g ORDER BY g.LocG_DescripcionGrupo;
  ELSEIF tipo = 1 THEN
    SELECT g.* FROM FHL_LocalidadGrupo g WHERE g.ID_LocalidadGrupo = vId;
  ELSE
    IF IFNULL(TRIM(LocG_DescripcionGrupo), '') = '' THEN
      SELECT 1 AS Error, 'La descripcion del grupo es obligatoria.' AS ErrorDesc, vId AS ID_LocalidadGrupo; LEAVE p;
    END IF;
    IF EXISTS (SELECT 1 FROM FHL_LocalidadGrupo g WHERE g.LocG_DescripcionGrupo = TRIM(LocG_DescripcionGrupo) AND g.ID_LocalidadGrupo <> vId) THEN
      SELECT 1 AS Error, 'Ya existe un grupo con esa descripcion.' AS ErrorDesc, vId AS ID_LocalidadGrupo; LEAVE p;
    END IF;
    IF vId = 0 THEN
      INSERT INTO FHL_LocalidadGrupo (LocG_DescripcionGrupo, ID_PersonaUsuario) VALUES (TRIM(LocG_DescripcionGrupo), id_PersonaUsuario);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_LocalidadGrupo g SET g.LocG_DescripcionGrupo = TRIM(LocG_DescripcionGrupo), g.ID_PersonaUsuario = id_PersonaUsuario
      WHERE g.ID_LocalidadGrupo = vId;
    END IF;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_LocalidadGrupo;
  END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_PersonaVehiculo
DROP PROCEDURE IF EXISTS sp_FHL_PersonaVehiculoCab;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaVehiculoCab(IN ID_PersonaVehiculo INT, IN Vit_Descripcion VARCHAR(150), IN Vit_VECO VARCHAR(50),
  IN PersonaOperador VARCHAR(150), IN ID_PersonaUsuario INT)
BEGIN
  SELECT v.ID_PersonaVehiculo, v.ID_PersonaOperador, v.ID_Vehiculo, v.ID_Estatus, v.Pve_FechaRegistro FROM FHL_PersonaVehiculo v
  WHERE IFNULL(ID_PersonaVehiculo, 0) <= 0 OR v.ID_PersonaVehiculo = ID_PersonaVehiculo
  ORDER BY v.ID_PersonaVehiculo;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_PersonaVehiculoCabEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaVehiculoCabEdit(IN ID_PersonaVehiculo INT, IN ID_PersonaOperador INT, IN ID_Vehiculo INT,
  IN ID_PersonaUsuario INT, IN ID_Estatus INT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_PersonaVehiculo, 0);
  IF IFNULL(ID_PersonaOperador, 0) <= 0 OR IFNULL(ID_Vehiculo, 0) <= 0 THEN
    SELECT 1 AS Error, 'El operador y el vehiculo son obligatorios.' AS ErrorDesc, vId AS ID_PersonaVehiculo; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_PersonaVehiculo v WHERE v.ID_PersonaOperador = ID_PersonaOperador AND v.ID_Vehiculo = ID_Vehiculo
             AND v.ID_Estatus = 1 AND v.ID_PersonaVehiculo <> vId) THEN
    SELECT 1 AS Error, 'El vehiculo ya esta asignado al operador.' AS ErrorDesc, vId AS ID_PersonaVehiculo; LEAVE p;
  END IF;
  IF vId = 0 THEN
    INSERT INTO FHL_PersonaVehiculo (ID_PersonaOperador, ID_Vehiculo, ID_Estatus, ID_PersonaUsuario)
    VALUES (ID_PersonaOperador, ID_Vehiculo, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_PersonaVehiculo v SET v.ID_PersonaOperador = ID_PersonaOperador, v.ID_Vehiculo = ID_Vehiculo,
      v.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, v.ID_Estatus), v.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE v.ID_PersonaVehiculo = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_PersonaVehiculo;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_ProductoComportamiento (TipoBusqueda 1 = combo)
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatProductoComportamiento;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatProductoComportamiento(IN ID_ProductoComportamiento INT, IN Pcc_Descripcion VARCHAR(150),
  IN ID_PersonaUsuario INT, IN TipoBusqueda INT)
BEGIN
  SELECT c.ID_ProductoComportamiento, c.Pcc_Descripcion, c.ID_Estatus FROM FHL_ProductoComportamiento c
  WHERE (IFNULL(ID_ProductoComportamiento, 0) <= 0 OR c.ID_ProductoComportamiento = ID_ProductoComportamiento)
    AND (IFNULL(Pcc_Descripcion, '') = '' OR c.Pcc_Descripcion LIKE CONCAT('%', Pcc_Descripcion, '%'))
    AND (IFNULL(TipoBusqueda, 0) <> 1 OR c.ID_Estatus = 1)
  ORDER BY c.Pcc_Descripcion;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_ProductoAlmacen: @Tipo 0 query, 1 save, 2 inactivate
DROP PROCEDURE IF EXISTS sp_FHL_ProductoAlmacen;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProductoAlmacen(IN Tipo INT, IN ID_ProductoAlmacen INT, IN ID_Producto INT, IN ID_Almacen INT,
  IN ID_Estatus INT, IN ID_PersonaUsuario INT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ProductoAlmacen, 0);
  IF Tipo = 0 THEN
    SELECT pa.ID_ProductoAlmacen, pa.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, pa.ID_Almacen, a.Alm_Descripcion, pa.ID_Estatus
    FROM FHL_ProductoAlmacen pa LEFT JOIN FHL_Producto p ON p.ID_Producto = pa.ID_Producto
         LEFT JOIN FHL_Almacen a ON a.ID_Almacen = pa.ID_Almacen
    WHERE (vId <= 0 OR pa.ID_ProductoAlmacen = vId)
      AND (IFNULL(ID_Producto, 0) <= 0 OR pa.ID_Producto = ID_Producto)
      AND (IFNULL(ID_Almacen, 0) <= 0 OR pa.ID_Almacen = ID_Almacen)
    ORDER BY pa.ID_ProductoAlmacen;
  ELSEIF Tipo = 1 THEN
    IF IFNULL(ID_Producto, 0) <= 0 OR IFNULL(ID_Almacen, 0) <= 0 THEN
      SELECT 1 AS Error, 'El producto y el almacen son obligatorios.' AS ErrorDesc, vId AS ID_ProductoAlmacen; LEAVE p;
    END IF;
    IF EXISTS (SELECT 1 FROM FHL_ProductoAlmacen pa WHERE pa.ID_Producto = ID_Producto AND pa.ID_Almacen = ID_Almacen
               AND pa.ID_Estatus = 1 AND pa.ID_ProductoAlmacen <> vId) THEN
      SELECT 1 AS Error, 'El producto ya esta asignado al almacen.' AS ErrorDesc, vId AS ID_ProductoAlmacen; LEAVE p;
    END IF;
    IF vId <= 0 THEN
      INSERT INTO FHL_ProductoAlmacen (ID_Producto, ID_Almacen, ID_Estatus, ID_PersonaUsuario) VALUES (ID_Producto, ID_Almacen, 1, ID_PersonaUsuario);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_ProductoAlmacen pa SET pa.ID_Producto = ID_Producto, pa.ID_Almacen = ID_Almacen, pa.ID_Estatus = 1,
        pa.ID_PersonaUsuario = ID_PersonaUsuario WHERE pa.ID_ProductoAlmacen = vId;
    END IF;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_ProductoAlmacen;
  ELSE
    UPDATE FHL_ProductoAlmacen pa SET pa.ID_Estatus = 2, pa.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE (vId > 0 AND pa.ID_ProductoAlmacen = vId) OR (vId <= 0 AND pa.ID_Producto = ID_Producto AND pa.ID_Almacen = ID_Almacen);
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_ProductoAlmacen;
  END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------- clsFHL_Cat_ProductoCodigo: @Tipo 0 query, 1 save
DROP PROCEDURE IF EXISTS sp_FHL_ProductoCodigo;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProductoCodigo(IN ID_ProductoCodigo INT, IN ID_Producto INT, IN ID_Almacen INT, IN ID_EntidadNegocioGrupo INT,
  IN ID_ValorGrupo INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN Prcd_Descripcion VARCHAR(150), IN Prcd_EAN VARCHAR(50),
  IN Prcd_SKU VARCHAR(50), IN Prcd_PrefijoSerie VARCHAR(30), IN Prcd_PrefijoSerieKit VARCHAR(30), IN Prcd_PrefijoSerieFabrica VARCHAR(30),
  IN Tipo INT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ProductoCodigo, 0);
  IF IFNULL(Tipo, 0) = 0 THEN
    SELECT c.* FROM FHL_ProductoCodigo c
    WHERE (vId <= 0 OR c.ID_ProductoCodigo = vId)
      AND (IFNULL(Prcd_Descripcion, '') = '' OR c.Prcd_Descripcion LIKE CONCAT('%', Prcd_Descripcion, '%'))
    ORDER BY c.Prcd_Descripcion;
    LEAVE p;
  END IF;
  IF IFNULL(TRIM(Prcd_Descripcion), '') = '' THEN
    SELECT 1 AS Error, 'La descripcion del codigo es obligatoria.' AS ErrorDesc, vId AS ID_ProductoCodigo; LEAVE p;
  END IF;
  IF IFNULL(Prcd_EAN, '') <> '' AND EXISTS (SELECT 1 FROM FHL_ProductoCodigo c WHERE c.Prcd_EAN = Prcd_EAN AND c.ID_ProductoCodigo <> vId) THEN
    SELECT 1 AS Error, 'El EAN ya esta registrado.' AS ErrorDesc, vId AS ID_ProductoCodigo; LEAVE p;
  END IF;
  IF vId <= 0 THEN
    INSERT INTO FHL_ProductoCodigo (ID_Producto, ID_Almacen, ID_EntidadNegocioGrupo, ID_ValorGrupo, ID_Estatus, ID_PersonaUsuario,
      Prcd_Descripcion, Prcd_EAN, Prcd_SKU, Prcd_PrefijoSerie, Prcd_PrefijoSerieKit, Prcd_PrefijoSerieFabrica)
    VALUES (NULLIF(ID_Producto, 0), NULLIF(ID_Almacen, 0), NULLIF(ID_EntidadNegocioGrupo, 0), NULLIF(ID_ValorGrupo, 0),
      IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario, TRIM(Prcd_Descripcion), Prcd_EAN, Prcd_SKU,
      Prcd_PrefijoSerie, Prcd_PrefijoSerieKit, Prcd_PrefijoSerieFabrica);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_ProductoCodigo c SET c.ID_Producto = NULLIF(ID_Producto, 0), c.ID_Almacen = NULLIF(ID_Almacen, 0),
      c.ID_EntidadNegocioGrupo = NULLIF(ID_EntidadNegocioGrupo, 0), c.ID_ValorGrupo = NULLIF(ID_ValorGrupo, 0),
      c.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, c.ID_Estatus), c.ID_PersonaUsuario = ID_PersonaUsuario,
      c.Prcd_Descripcion = TRIM(Prcd_Descripcion), c.Prcd_EAN = Prcd_EAN, c.Prcd_SKU = Prcd_SKU, c.Prcd_PrefijoSerie = Prcd_PrefijoSerie,
      c.Prcd_PrefijoSerieKit = Prcd_PrefijoSerieKit, c.Prcd_PrefijoSerieFabrica = Prcd_PrefijoSerieFabrica
    WHERE c.ID_ProductoCodigo = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_ProductoCodigo;
END //
DELIMITER ;
