-- FH_DISTRIBUCION (after 639_fecha.sql): the ticket lookup (clsMELVIFEN_Incidencia) and the vehicle-service reasons.

-- EXEC sp_MELVIFEN_IncidenciaExistencia @ID_Incidencia = '...', @DevolverSet = 1 -> ID_PersonaEntidad, ID_Proceso, Pem_BaseDatos (no row: unknown ticket)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IncidenciaExistencia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IncidenciaExistencia(IN ID_Incidencia VARCHAR(30), IN DevolverSet INT)
BEGIN
  SELECT i.ID_Incidencia, i.ID_PersonaEntidad, i.ID_Proceso, IFNULL(p.Pem_BaseDatos, '') AS Pem_BaseDatos
  FROM MELVIFEN_Incidencia i LEFT JOIN FH_ADS.FHL_PersonaEntidad p ON p.ID_PersonaEntidad = i.ID_PersonaEntidad
  WHERE i.ID_Incidencia = TRIM(ID_Incidencia);
END //
DELIMITER ;

-- exec sp_OrdServicioVehicularInternoConsulta 'text' : the reasons that contain the text ('' = all)
DROP PROCEDURE IF EXISTS sp_OrdServicioVehicularInternoConsulta;
DELIMITER //
CREATE PROCEDURE sp_OrdServicioVehicularInternoConsulta(IN mot_MotivoServicioVehicular VARCHAR(200))
BEGIN
  SELECT m.ID_MotivoOrdServVehicular, m.mot_MotivoServicioVehicular, m.ID_Estatus, m.ID_PersonaUsuario, m.mot_FechaRegistro
  FROM FHL_MotivoOrdServVehicular m
  WHERE NULLIF(TRIM(mot_MotivoServicioVehicular), '') IS NULL OR m.mot_MotivoServicioVehicular LIKE CONCAT('%', TRIM(mot_MotivoServicioVehicular), '%')
  ORDER BY m.mot_MotivoServicioVehicular;
END //
DELIMITER ;

-- exec sp_FHL_sp_FHL_Cat_OrdServicioVehicularInterno id (0 = new), usuario, 'motivo', 'yyyyMMdd HH:mm:ss', estatus
-- (the name really repeats its prefix). Returns the row's ID_MotivoOrdServVehicular; a blank or repeated reason is refused
-- with an error (the class reports the exception's message).
DROP PROCEDURE IF EXISTS sp_FHL_sp_FHL_Cat_OrdServicioVehicularInterno;
DELIMITER //
CREATE PROCEDURE sp_FHL_sp_FHL_Cat_OrdServicioVehicularInterno(IN ID_MotivoOrdServVehicular INT, IN ID_PersonaUsuario INT,
  IN mot_MotivoServicioVehicular VARCHAR(200), IN mot_FechaRegistro VARCHAR(30), IN ID_Estatus INT)
BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_MotivoOrdServVehicular, 0);
  IF NULLIF(TRIM(mot_MotivoServicioVehicular), '') IS NULL THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'Falta el motivo del servicio vehicular.';
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_MotivoOrdServVehicular m WHERE m.mot_MotivoServicioVehicular = TRIM(mot_MotivoServicioVehicular) AND m.ID_MotivoOrdServVehicular <> vId) THEN
    SIGNAL SQLSTATE '45000' SET MESSAGE_TEXT = 'El motivo del servicio vehicular ya existe.';
  END IF;
  IF vId = 0 THEN
    INSERT INTO FHL_MotivoOrdServVehicular (ID_PersonaUsuario, mot_MotivoServicioVehicular, mot_FechaRegistro, ID_Estatus)
    VALUES (ID_PersonaUsuario, TRIM(mot_MotivoServicioVehicular), fn_MELVIFEN_PrcTextoAFecha(mot_FechaRegistro), IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1));
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_MotivoOrdServVehicular m SET m.mot_MotivoServicioVehicular = TRIM(mot_MotivoServicioVehicular), m.ID_PersonaUsuario = ID_PersonaUsuario,
      m.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, m.ID_Estatus)
    WHERE m.ID_MotivoOrdServVehicular = vId;
  END IF;
  SELECT vId AS ID_MotivoOrdServVehicular, 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;
