-- Catalogs F..M (clsMELVIFEN_Cat_Fabricante, _FormaPago, _ManifiestoTipo, _Marca, _MaterialPeligroso,
-- _Menu, _Moneda, _Municipio, _NivelCombustible, _Parentesco). Every account database.

-- Fabricante.CargaCombo: sp_MELVIFEN_Fabricante @tipo=0,@ID_PersonaUsuario=n
-- The manufacturers registered by that user (0/NULL = every user's).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Fabricante;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Fabricante(IN tipo INT, IN ID_PersonaUsuario INT)
BEGIN
  SELECT ID_Fabricante, Fab_Descripcion FROM MELVIFEN_Fabricante
  WHERE ID_Estatus = 1 AND (IFNULL(ID_PersonaUsuario, 0) = 0 OR MELVIFEN_Fabricante.ID_PersonaUsuario = ID_PersonaUsuario)
  ORDER BY Fab_Descripcion;
END //
DELIMITER ;

-- Marca.CargaCombo: sp_MELVIFEN_Marca @tipo=0,@ID_PesonaUsuario=n (the parameter is spelt as the code sends it)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Marca;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Marca(IN tipo INT, IN ID_PesonaUsuario INT)
BEGIN
  SELECT ID_Marca, ID_Fabricante, Mar_Descripcion FROM MELVIFEN_Marca
  WHERE ID_Estatus = 1 AND (IFNULL(ID_PesonaUsuario, 0) = 0 OR ID_PersonaUsuario = ID_PesonaUsuario)
  ORDER BY Mar_Descripcion;
END //
DELIMITER ;

-- FormaPago.CargaCombo: Exec sp_MELVIFEN_ConsultaCatFormaPago
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatFormaPago;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatFormaPago()
BEGIN
  SELECT ID_FormaPago, Fop_Descripcion FROM MELVIFEN_FormaPago WHERE ID_Estatus = 1 ORDER BY Fop_Descripcion;
END //
DELIMITER ;

-- ManifiestoTipo.Consulta: @ID_ManifiestoTipo = n|NULL, @Mat_Nombre = 's'|NULL (part of the name)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ManifiestoTipo_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ManifiestoTipo_Consulta(IN ID_ManifiestoTipo INT, IN Mat_Nombre VARCHAR(100))
BEGIN
  SELECT m.ID_ManifiestoTipo, m.Mat_Nombre, m.ID_Estatus FROM MELVIFEN_ManifiestoTipo m
  WHERE (ID_ManifiestoTipo IS NULL OR m.ID_ManifiestoTipo = ID_ManifiestoTipo)
    AND (IFNULL(Mat_Nombre, '') = '' OR m.Mat_Nombre LIKE CONCAT('%', Mat_Nombre, '%'))
  ORDER BY m.Mat_Nombre;
END //
DELIMITER ;

-- MaterialPeligroso: tipo 0 combo (@tipo=0,@id_PersonaUsuario=n); positional tipo, user, id, name:
--   1,0,<id>,''      load one;   1,0,0,'<name>'  search by part of the name;
--   2,<user>,<id>,'<name>'  save (id 0 = new); refuses a blank name or a name another material has.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_MaterialPeligroso;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_MaterialPeligroso(IN tipo INT, IN id_PersonaUsuario INT,
  IN ID_MaterialPeligroso INT, IN MatP_Nombre VARCHAR(200))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_MaterialPeligroso, 0);
  DECLARE vNom VARCHAR(200) DEFAULT TRIM(IFNULL(MatP_Nombre, ''));
  IF tipo = 0 THEN
    SELECT m.ID_MaterialPeligroso, m.MatP_Nombre FROM MELVIFEN_MaterialPeligroso m ORDER BY m.MatP_Nombre;
  ELSEIF tipo = 1 THEN
    SELECT m.ID_MaterialPeligroso, m.MatP_Nombre, m.ID_PersonaUsuario, m.MatP_FechaRegistro
    FROM MELVIFEN_MaterialPeligroso m
    WHERE (vId = 0 OR m.ID_MaterialPeligroso = vId) AND (vNom = '' OR m.MatP_Nombre LIKE CONCAT('%', vNom, '%'))
    ORDER BY m.MatP_Nombre;
  ELSE
    IF vNom = '' THEN
      SELECT 1 AS Error, 'El nombre del material es obligatorio' AS ErrorDesc, vId AS ID_MaterialPeligroso; LEAVE proc;
    END IF;
    IF EXISTS (SELECT 1 FROM MELVIFEN_MaterialPeligroso m WHERE m.MatP_Nombre = vNom AND m.ID_MaterialPeligroso <> vId) THEN
      SELECT 1 AS Error, CONCAT('Ya existe el material ', vNom) AS ErrorDesc, vId AS ID_MaterialPeligroso; LEAVE proc;
    END IF;
    IF vId = 0 THEN
      INSERT INTO MELVIFEN_MaterialPeligroso (MatP_Nombre, ID_PersonaUsuario) VALUES (vNom, id_PersonaUsuario);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE MELVIFEN_MaterialPeligroso m SET m.MatP_Nombre = vNom, m.ID_PersonaUsuario = id_PersonaUsuario
      WHERE m.ID_MaterialPeligroso = vId;
    END IF;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_MaterialPeligroso;
  END IF;
END //
DELIMITER ;

-- Menu.MuestraMenuReportes: Exec sp_MELVIFEN_MuestraMenuReportes '<Men_Descripcion>'
-- The menu entries that open a page (Men_URL set) whose description holds the text ('' = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_MuestraMenuReportes;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_MuestraMenuReportes(IN Men_Descripcion VARCHAR(150))
BEGIN
  SELECT m.ID_Menu, m.ID_Aplicacion, m.ID_Modulo, m.ID_Padre, m.ID_MenuTipo, m.Men_Descripcion,
         m.Men_URL, m.Men_Imagen, m.Men_Target, m.Men_en_US
  FROM MELVIFEN_Menu m
  WHERE IFNULL(m.Men_URL, '') <> ''
    AND (IFNULL(Men_Descripcion, '') = '' OR m.Men_Descripcion LIKE CONCAT('%', Men_Descripcion, '%'))
  ORDER BY m.Men_Descripcion;
END //
DELIMITER ;

-- Moneda.CargaCombo: sp_MELVIFEN_ConsultaCatModena @ParaCombo=1,@id_Moneda=-88888,@Descripcion='',@ID_PersonaUsuario=n
-- (-88888/NULL = every currency; '' = any description)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatModena;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatModena(IN ParaCombo INT, IN id_Moneda INT, IN Descripcion VARCHAR(100),
  IN ID_PersonaUsuario INT)
BEGIN
  SELECT m.ID_Moneda, m.Mon_Clave, m.Mon_Descripcion FROM MELVIFEN_Moneda m
  WHERE m.ID_Estatus = 1 AND (IFNULL(id_Moneda, -88888) = -88888 OR m.ID_Moneda = id_Moneda)
    AND (IFNULL(Descripcion, '') = '' OR m.Mon_Descripcion LIKE CONCAT('%', Descripcion, '%'))
  ORDER BY m.Mon_Descripcion;
END //
DELIMITER ;

-- Moneda.CargaComboMonedasFacturacion: the currencies offered when invoicing.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatModenaFacturacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatModenaFacturacion()
BEGIN
  SELECT m.ID_Moneda, m.Mon_Clave, m.Mon_Descripcion FROM MELVIFEN_Moneda m
  WHERE m.ID_Estatus = 1 AND m.Mon_Facturacion = 1 ORDER BY m.Mon_Descripcion;
END //
DELIMITER ;

-- Municipio.CargaCombo: exec sp_MELVIFEN_Municipios 0,'<ID_Pais>','<ID_Estados>' : the state's municipalities.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Municipios;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Municipios(IN tipo INT, IN ID_Pais VARCHAR(10), IN ID_Estados INT)
BEGIN
  SELECT m.ID_Municipios, m.Mun_Descripcion FROM MELVIFEN_Municipios m
  WHERE m.ID_Pais = ID_Pais AND m.ID_Estados = ID_Estados ORDER BY m.Mun_Descripcion;
END //
DELIMITER ;

-- NivelCombustible.CargaCombo (session database): EXEC sp_MELVIFEN_NivelCombustibleConsulta
DROP PROCEDURE IF EXISTS sp_MELVIFEN_NivelCombustibleConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_NivelCombustibleConsulta()
BEGIN
  SELECT ID_NivelCombustible, Nic_Descripcion FROM MELVIFEN_NivelCombustible ORDER BY ID_NivelCombustible;
END //
DELIMITER ;

-- Parentesco.CargaCombo: exec sp_MELVIFEN_Parentesco 0
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Parentesco;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Parentesco(IN tipo INT)
BEGIN
  SELECT ID_Parentesco, Par_Descripcion FROM MELVIFEN_Parentesco ORDER BY Par_Descripcion;
END //
DELIMITER ;
