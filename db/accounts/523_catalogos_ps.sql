-- Catalogs P..S (clsMELVIFEN_Cat_Puerta, _Puesto, _RegConteo, _RelacionLaboral, _Roll, _Seguridad,
-- _ServiciosAdicionales). Every account database.

-- Puerta.Consulta: EXEC sp_MELVIFEN_Puerta_Consulta @ID_Puerta=n|NULL,@ID_Estatus=n|NULL,@Pue_Descripcion='s'|NULL
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Puerta_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Puerta_Consulta(IN ID_Puerta INT, IN ID_Estatus INT, IN Pue_Descripcion VARCHAR(100))
BEGIN
  SELECT p.ID_Puerta, p.Pue_Descripcion, p.ID_Estatus, p.ID_PersonaUsuario FROM MELVIFEN_Puerta p
  WHERE (ID_Puerta IS NULL OR p.ID_Puerta = ID_Puerta) AND (ID_Estatus IS NULL OR p.ID_Estatus = ID_Estatus)
    AND (Pue_Descripcion IS NULL OR p.Pue_Descripcion LIKE CONCAT('%', Pue_Descripcion, '%'))
  ORDER BY p.Pue_Descripcion;
END //
DELIMITER ;

-- Puesto.CargaCombo: exec sp_MELVIFEN_Puesto 0
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Puesto;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Puesto(IN tipo INT)
BEGIN
  SELECT ID_Puesto, Pue_Descripcion FROM MELVIFEN_Puesto ORDER BY Pue_Descripcion;
END //
DELIMITER ;

-- RelacionLaboral.CargaCombo: Exec sp_MELVIFEN_RelacionLaboral 0
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RelacionLaboral;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RelacionLaboral(IN tipo INT)
BEGIN
  SELECT ID_RelacionLaboral, Rlab_Descripcion FROM MELVIFEN_RelacionLaboral ORDER BY Rlab_Descripcion;
END //
DELIMITER ;

-- RegConteo.CargaCombo: sp_MELVIFEN_ConsultaCatInventarioConteo <Id_Estatus> : the counts in that status (0 = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatInventarioConteo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatInventarioConteo(IN ID_Estatus INT)
BEGIN
  SELECT c.ID_InventarioConteo, c.Inv_Referencia, c.ID_Estatus FROM MELVIFEN_InventarioConteo c
  WHERE IFNULL(ID_Estatus, 0) = 0 OR c.ID_Estatus = ID_Estatus
  ORDER BY c.ID_InventarioConteo DESC;
END //
DELIMITER ;

-- RegConteo.CargaComboUsuario: sp_MELVIFEN_ConsultaPersonaConteo : the people who have counted.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaPersonaConteo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaPersonaConteo()
BEGIN
  SELECT DISTINCT p.ID_Persona, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre
  FROM MELVIFEN_InventarioConteo c JOIN MELVIFEN_Persona p ON p.ID_Persona = c.ID_PersonaUsuario
  ORDER BY Nombre;
END //
DELIMITER ;

-- Roll.CargaRoll: sp_MELVIFEN_RollConsulta <ID_Roll>,<Rol_Estatus>,'<Rol_Nombre>',<TipoBusqueda>,<Persona>,<ID_PersonaUsuario>,<ID_PersonaEntidad>
-- 0 / '' = any; Persona > 0 = that person's role; ID_PersonaEntidad > 0 = that organisation's roles (and the shared ones).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RollConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RollConsulta(IN ID_Roll INT, IN Rol_Estatus INT, IN Rol_Nombre VARCHAR(100), IN TipoBusqueda INT,
  IN Persona INT, IN ID_PersonaUsuario INT, IN ID_PersonaEntidad INT)
BEGIN
  SELECT r.ID_Roll, r.ID_Jerarquia, r.ID_Giro, r.Rol_Estatus, r.Rol_Nombre, r.Rol_Nombre_EN_US, r.ID_PersonaEntidad
  FROM MELVIFEN_Roll r
  WHERE (IFNULL(ID_Roll, 0) = 0 OR r.ID_Roll = ID_Roll)
    AND (IFNULL(Rol_Estatus, 0) = 0 OR r.Rol_Estatus = Rol_Estatus)
    AND (IFNULL(Rol_Nombre, '') = '' OR r.Rol_Nombre LIKE CONCAT('%', Rol_Nombre, '%'))
    AND (IFNULL(Persona, 0) = 0 OR r.ID_Roll IN (SELECT p.ID_Roll FROM MELVIFEN_Persona p WHERE p.ID_Persona = Persona))
    AND (IFNULL(ID_PersonaEntidad, 0) = 0 OR IFNULL(r.ID_PersonaEntidad, 0) IN (0, ID_PersonaEntidad))
  ORDER BY r.Rol_Nombre;
END //
DELIMITER ;

-- Roll.CargaRollGlobal: sp_MELVIFEN_RollConsultaGlobal <ID_PersonaEntidad> : the active roles of that organisation (0 = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RollConsultaGlobal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RollConsultaGlobal(IN ID_PersonaEntidad INT)
BEGIN
  SELECT r.ID_Roll, r.Rol_Nombre, r.Rol_Nombre_EN_US, r.ID_PersonaEntidad FROM MELVIFEN_Roll r
  WHERE r.Rol_Estatus = 1 AND (IFNULL(ID_PersonaEntidad, 0) = 0 OR r.ID_PersonaEntidad = ID_PersonaEntidad)
  ORDER BY r.Rol_Nombre;
END //
DELIMITER ;

-- Seguridad.CargaSeguridadCab: EXECUTE sp_MELVIFEN_SeguridadCab <ID_Persona>,<ID_Roll>,<ID_Aplicacion>,<ID_Modulo>
-- The menu entries of the application/module (0 = all) with the permissions of that person (or, with
-- ID_Persona 0, of that role).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_SeguridadCab;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_SeguridadCab(IN ID_Persona INT, IN ID_Roll INT, IN ID_Aplicacion INT, IN ID_Modulo INT)
BEGIN
  SELECT m.ID_Menu, m.ID_Aplicacion, m.ID_Modulo, m.Men_Descripcion, m.Men_URL,
         IFNULL(s.Per_Lectura, 0) AS Per_Lectura, IFNULL(s.Per_Escritura, 0) AS Per_Escritura,
         IFNULL(s.Per_Visible, 0) AS Per_Visible, s.ID_Permiso
  FROM MELVIFEN_Menu m
  LEFT JOIN MELVIFEN_Permiso s ON s.ID_Menu = m.ID_Menu AND s.ID_Persona = IFNULL(ID_Persona, 0)
       AND s.ID_Roll = IF(IFNULL(ID_Persona, 0) = 0, IFNULL(ID_Roll, 0), 0)
  WHERE (IFNULL(ID_Aplicacion, 0) = 0 OR m.ID_Aplicacion = ID_Aplicacion) AND (IFNULL(ID_Modulo, 0) = 0 OR m.ID_Modulo = ID_Modulo)
  ORDER BY m.ID_Aplicacion, m.ID_Modulo, m.Men_Descripcion;
END //
DELIMITER ;

-- Seguridad.CargaSeguridadCabEdit: EXECUTE sp_MELVIFEN_SeguridadCabEdit <ID_Persona>,<ID_Roll>,<ID_Aplicacion>,<ID_Modulo>,
--   <ID_Menu>,'<Per_Lectura>','<Per_Escritura>','<Per_Visible>','<Opt>'
-- Saves the permission of the person (or, with ID_Persona 0, of the role) on the menu entry; flags '1'/'True' = yes.
-- Opt 'B' (baja) takes the permission away. Refuses an unknown menu entry or neither person nor role.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_SeguridadCabEdit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_SeguridadCabEdit(IN ID_Persona INT, IN ID_Roll INT, IN ID_Aplicacion INT, IN ID_Modulo INT,
  IN ID_Menu INT, IN Per_Lectura VARCHAR(10), IN Per_Escritura VARCHAR(10), IN Per_Visible VARCHAR(10), IN Opt VARCHAR(10))
proc: BEGIN
  DECLARE vPer INT DEFAULT IFNULL(ID_Persona, 0);
  DECLARE vRol INT DEFAULT IF(IFNULL(ID_Persona, 0) = 0, IFNULL(ID_Roll, 0), 0);
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Menu m WHERE m.ID_Menu = ID_Menu) THEN
    SELECT 1 AS Error, CONCAT('No existe la opcion de menu ', IFNULL(ID_Menu, '')) AS ErrorDesc; LEAVE proc;
  END IF;
  IF vPer = 0 AND vRol = 0 THEN
    SELECT 1 AS Error, 'Indique la persona o el rol' AS ErrorDesc; LEAVE proc;
  END IF;
  IF UPPER(TRIM(IFNULL(Opt, ''))) = 'B' THEN
    DELETE FROM MELVIFEN_Permiso WHERE MELVIFEN_Permiso.ID_Persona = vPer AND MELVIFEN_Permiso.ID_Roll = vRol
      AND MELVIFEN_Permiso.ID_Menu = ID_Menu;
  ELSE
    INSERT INTO MELVIFEN_Permiso (ID_Persona, ID_Roll, ID_Menu, Per_Lectura, Per_Escritura, Per_Visible)
    VALUES (vPer, vRol, ID_Menu, TRIM(Per_Lectura) IN ('1', 'True'), TRIM(Per_Escritura) IN ('1', 'True'), TRIM(Per_Visible) IN ('1', 'True'))
    ON DUPLICATE KEY UPDATE Per_Lectura = VALUES(Per_Lectura), Per_Escritura = VALUES(Per_Escritura), Per_Visible = VALUES(Per_Visible);
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- Seguridad.CargaSeguridadMenuOpcion: every menu entry.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_SeguridadMenuOpcion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_SeguridadMenuOpcion()
BEGIN
  SELECT m.ID_Menu, m.ID_Aplicacion, m.ID_Modulo, m.ID_Padre, m.Men_Descripcion, m.Men_URL FROM MELVIFEN_Menu m
  ORDER BY m.ID_Aplicacion, m.ID_Modulo, m.Men_Descripcion;
END //
DELIMITER ;

-- Seguridad.CargaSeguridadMenuPersona: the active people, to give permissions to.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_SeguridadMenuPersona;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_SeguridadMenuPersona()
BEGIN
  SELECT p.ID_Persona, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre, p.Per_Alias, p.ID_Roll
  FROM MELVIFEN_Persona p WHERE p.ID_Estatus <> 2 ORDER BY Nombre;
END //
DELIMITER ;

-- Seguridad.CargaSeguridadMenuPersonaRoll: EXECUTE sp_MELVIFEN_SeguridadMenuPersonaRoll <ID_Roll>,<TipoBusqueda>,<ID_Persona>,<ID_PersonaUsuario>,<ID_PersonaEntidad>
-- TipoBusqueda 1: the people of the role (ID_Persona narrows); otherwise the roles (of the organisation when > 0).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_SeguridadMenuPersonaRoll;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_SeguridadMenuPersonaRoll(IN ID_Roll INT, IN TipoBusqueda INT, IN ID_Persona INT,
  IN ID_PersonaUsuario INT, IN ID_PersonaEntidad INT)
BEGIN
  IF TipoBusqueda = 1 THEN
    SELECT p.ID_Persona, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre, p.ID_Roll
    FROM MELVIFEN_Persona p
    WHERE p.ID_Roll = ID_Roll AND p.ID_Estatus <> 2 AND (IFNULL(ID_Persona, 0) = 0 OR p.ID_Persona = ID_Persona)
    ORDER BY Nombre;
  ELSE
    SELECT r.ID_Roll, r.Rol_Nombre FROM MELVIFEN_Roll r
    WHERE r.Rol_Estatus = 1 AND (IFNULL(ID_PersonaEntidad, 0) = 0 OR IFNULL(r.ID_PersonaEntidad, 0) IN (0, ID_PersonaEntidad))
    ORDER BY r.Rol_Nombre;
  END IF;
END //
DELIMITER ;

-- Seguridad.CargaSeguridadMenuAplicacion: the applications.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_SeguridadMenuAplicacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_SeguridadMenuAplicacion()
BEGIN
  SELECT ID_Aplicacion, Apl_Descripcion FROM MELVIFEN_Aplicacion ORDER BY Apl_Descripcion;
END //
DELIMITER ;

-- Seguridad.CargaSeguridadMenuModulo: EXECUTE sp_MELVIFEN_SeguridadMenuModulo <ID_Aplicacion> : that application's modules.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_SeguridadMenuModulo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_SeguridadMenuModulo(IN ID_Aplicacion INT)
BEGIN
  SELECT m.ID_Modulo, m.Mod_Descripcion FROM MELVIFEN_Modulo m WHERE m.ID_Aplicacion = ID_Aplicacion ORDER BY m.Mod_Descripcion;
END //
DELIMITER ;

-- ServiciosAdicionales.CargaCombo: Exec sp_MELVIFEN_ConsultaServiciosAdicionales 1 : the active services.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaServiciosAdicionales;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaServiciosAdicionales(IN tipo INT)
BEGIN
  SELECT s.ID_ServicioAdicional, s.Sea_Descripcion, s.Sea_IncluyeMonto, s.Sea_IncluyePersona
  FROM MELVIFEN_ServicioAdicional s WHERE s.ID_Estatus = 1 ORDER BY s.Sea_Descripcion;
END //
DELIMITER ;
