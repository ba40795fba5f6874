-- clsMELVIFEN_Cat_Persona.PersonaCabEditGlobal, in every account database and in FH_ADS (db/FH_ADS/ links to this
-- script and to tables/MELVIFEN_Persona.sql): there the class also sends the AX-vendor fields.
-- PersonaCabEditGlobal: EXEC sp_MELVIFEN_PersonaCabEditGlobal <OptWeb>,<ID_Persona>,'<ID_Estatus>','<Per_Nombre>',
--   '<Per_Paterno>','<Per_Materno>','<Per_Alias>','<Per_Contrasena>','<Per_Correo>','<Per_RazonSocial>',
--   '<Per_Direccion>','<Per_RFC>',<ID_PersonaUsuario> [FH_ADS only: @Per_CodigoAx_Proveedor, @ID_EntidadNegocioTipo, @Per_Marcacion]
-- OptWeb 3 = read the person (ID_Persona 0 = everyone); otherwise save: ID_Persona 0 = new, else update.
-- Refuses a save without a name or alias, or with an alias another person has.
-- Last result: Error, ErrorDesc, ID_Persona.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaCabEditGlobal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaCabEditGlobal(IN OptWeb INT, IN ID_Persona INT, IN ID_Estatus VARCHAR(10),
  IN Per_Nombre VARCHAR(100), IN Per_Paterno VARCHAR(100), IN Per_Materno VARCHAR(100), IN Per_Alias VARCHAR(100),
  IN Per_Contrasena VARCHAR(100), IN Per_Correo VARCHAR(200), IN Per_RazonSocial VARCHAR(200),
  IN Per_Direccion VARCHAR(300), IN Per_RFC VARCHAR(20), IN ID_PersonaUsuario INT,
  IN Per_CodigoAx_Proveedor VARCHAR(50), IN ID_EntidadNegocioTipo INT, IN Per_Marcacion VARCHAR(50))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Persona, 0);
  DECLARE vEst INT DEFAULT IF(IFNULL(ID_Estatus, '') IN ('', '0'), 1, CAST(ID_Estatus AS SIGNED));
  IF OptWeb = 3 THEN
    SELECT p.* FROM MELVIFEN_Persona p WHERE vId = 0 OR p.ID_Persona = vId;
    LEAVE proc;
  END IF;
  IF IFNULL(Per_Nombre, '') = '' OR IFNULL(Per_Alias, '') = '' THEN
    SELECT 1 AS Error, 'El nombre y el alias son obligatorios' AS ErrorDesc, vId AS ID_Persona; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_Persona p WHERE p.Per_Alias = Per_Alias AND p.ID_Persona <> vId) THEN
    SELECT 1 AS Error, CONCAT('El alias ', Per_Alias, ' ya existe') AS ErrorDesc, vId AS ID_Persona; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_Persona (ID_Estatus, Per_Nombre, Per_Paterno, Per_Materno, Per_Alias, Per_Contrasena,
      Per_Correo, Per_RazonSocial, Per_Direccion, Per_RFC, ID_PersonaUsuario, Per_CodigoAx_Proveedor,
      ID_EntidadNegocioTipo, Per_Marcacion)
    VALUES (vEst, Per_Nombre, Per_Paterno, Per_Materno, Per_Alias, Per_Contrasena, Per_Correo, Per_RazonSocial,
      Per_Direccion, Per_RFC, ID_PersonaUsuario, Per_CodigoAx_Proveedor, ID_EntidadNegocioTipo, Per_Marcacion);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_Persona p SET p.ID_Estatus = vEst, p.Per_Nombre = Per_Nombre, p.Per_Paterno = Per_Paterno,
      p.Per_Materno = Per_Materno, p.Per_Alias = Per_Alias, p.Per_Contrasena = Per_Contrasena,
      p.Per_Correo = Per_Correo, p.Per_RazonSocial = Per_RazonSocial, p.Per_Direccion = Per_Direccion,
      p.Per_RFC = Per_RFC, p.ID_PersonaUsuario = ID_PersonaUsuario,
      p.Per_CodigoAx_Proveedor = IFNULL(Per_CodigoAx_Proveedor, p.Per_CodigoAx_Proveedor),
      p.ID_EntidadNegocioTipo = IFNULL(ID_EntidadNegocioTipo, p.ID_EntidadNegocioTipo),
      p.Per_Marcacion = IFNULL(Per_Marcacion, p.Per_Marcacion)
    WHERE p.ID_Persona = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Persona;
END //
DELIMITER ;
