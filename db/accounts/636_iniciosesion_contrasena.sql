-- Password change of clsMELVIFEN_Prc_InicioSesion (ActualizaContraseña / ActualizaContraseñaGlobal).
-- The sign-in procedures and MELVIFEN_Persona (Per_Contrasena) are the web app's (300_web_inicio.sql).

-- sp_MELVIFEN_InicioSesionUsuarioContraseña <ID_Persona>,'<nueva>': in this account's database.
DROP PROCEDURE IF EXISTS `sp_MELVIFEN_InicioSesionUsuarioContraseña`;
DELIMITER //
CREATE PROCEDURE `sp_MELVIFEN_InicioSesionUsuarioContraseña`(IN ID_Persona INT, IN Contrasena VARCHAR(100))
proc: BEGIN
  IF NULLIF(TRIM(Contrasena), '') IS NULL THEN SELECT 1 AS Error, 'Falta la contraseña nueva.' AS ErrorDesc; LEAVE proc; END IF;
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Persona p WHERE p.ID_Persona = ID_Persona) THEN
    SELECT 1 AS Error, 'El usuario no existe.' AS ErrorDesc; LEAVE proc;
  END IF;
  UPDATE MELVIFEN_Persona p SET p.Per_Contrasena = Contrasena WHERE p.ID_Persona = ID_Persona;
  SELECT 0 AS Error, 'Contraseña actualizada.' AS ErrorDesc;
END //
DELIMITER ;

-- sp_MELVIFEN_InicioSesionUsuarioContraseñaGlobal <ID_Persona>,'<nueva>': in every account database (FH_ADS.FHL_PersonaEntidad.Pem_BaseDatos)
-- that holds that user. Error 1 when none does.
DROP PROCEDURE IF EXISTS `sp_MELVIFEN_InicioSesionUsuarioContraseñaGlobal`;
DELIMITER //
CREATE PROCEDURE `sp_MELVIFEN_InicioSesionUsuarioContraseñaGlobal`(IN ID_Persona INT, IN Contrasena VARCHAR(100))
proc: BEGIN
  DECLARE vDb VARCHAR(100);
  DECLARE vFin INT DEFAULT 0;
  DECLARE vCuantas INT DEFAULT 0;
  DECLARE c CURSOR FOR SELECT DISTINCT t.TABLE_SCHEMA FROM information_schema.TABLES t
    JOIN FH_ADS.FHL_PersonaEntidad e ON e.Pem_BaseDatos = t.TABLE_SCHEMA WHERE t.TABLE_NAME = 'MELVIFEN_Persona';
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET vFin = 1;
  IF NULLIF(TRIM(Contrasena), '') IS NULL THEN SELECT 1 AS Error, 'Falta la contraseña nueva.' AS ErrorDesc; LEAVE proc; END IF;
  SET @pwd = Contrasena, @per = ID_Persona;
  OPEN c;
  l: LOOP
    FETCH c INTO vDb;
    IF vFin = 1 THEN LEAVE l; END IF;
    SET @sql = CONCAT('UPDATE `', REPLACE(vDb, '`', ''), '`.MELVIFEN_Persona SET Per_Contrasena = ? WHERE ID_Persona = ?');
    PREPARE s FROM @sql;
    EXECUTE s USING @pwd, @per;
    DEALLOCATE PREPARE s;
    SET @sql = CONCAT('SELECT COUNT(*) INTO @n FROM `', REPLACE(vDb, '`', ''), '`.MELVIFEN_Persona WHERE ID_Persona = ?');
    PREPARE s FROM @sql;
    EXECUTE s USING @per;
    DEALLOCATE PREPARE s;
    SET vCuantas = vCuantas + @n;
  END LOOP;
  CLOSE c;
  IF vCuantas = 0 THEN SELECT 1 AS Error, 'El usuario no existe.' AS ErrorDesc;
  ELSE SELECT 0 AS Error, CONCAT('Contraseña actualizada en ', vCuantas, ' cuenta(s).') AS ErrorDesc; END IF;
END //
DELIMITER ;
