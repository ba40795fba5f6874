-- Vehicle tracking, service periodicity, overtime.

-- sp_MELVIFEN_VehiculoSeguimiento @opcion, @id_vehiculo, @id_estatus, @id_persona, @Nota, @DescVehiculo, @id_IncidenciaManifiesto
--  1 each vehicle with its last status (status 0 = any, description part), 2 record a status (Std), 3 the statuses
--  (other than @id_estatus), 4 the vehicles, 5 the history of the vehicle (@id_vehiculo) on the manifest ('' = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_VehiculoSeguimiento;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_VehiculoSeguimiento(IN opcion INT, IN id_vehiculo INT, IN id_estatus INT, IN id_persona INT, IN Nota VARCHAR(500),
  IN DescVehiculo VARCHAR(150), IN id_IncidenciaManifiesto VARCHAR(30))
proc: BEGIN
  DROP TEMPORARY TABLE IF EXISTS tmp_VsgEstatus;
  CREATE TEMPORARY TABLE tmp_VsgEstatus (ID_Estatus INT, Est_Descripcion VARCHAR(50));
  INSERT INTO tmp_VsgEstatus VALUES (1, 'Disponible'), (2, 'En ruta'), (3, 'En taller'), (4, 'Fuera de servicio');
  CASE IFNULL(opcion, 1)
    WHEN 1 THEN
      SELECT v.ID_Vehiculo, v.Vit_Descripcion, v.Vit_Placas, s.ID_Estatus, e.Est_Descripcion, s.Vsg_Nota, s.ID_IncidenciaManifiesto, s.Vsg_FechaRegistro
      FROM MELVIFEN_Vehiculo v
        LEFT JOIN MELVIFEN_VehiculoSeguimiento s ON s.ID_VehiculoSeguimiento = (SELECT MAX(x.ID_VehiculoSeguimiento) FROM MELVIFEN_VehiculoSeguimiento x WHERE x.ID_Vehiculo = v.ID_Vehiculo)
        LEFT JOIN tmp_VsgEstatus e ON e.ID_Estatus = s.ID_Estatus
      WHERE (IFNULL(id_vehiculo, 0) = 0 OR v.ID_Vehiculo = id_vehiculo) AND (IFNULL(id_estatus, 0) = 0 OR s.ID_Estatus = id_estatus)
        AND (NULLIF(DescVehiculo, '') IS NULL OR v.Vit_Descripcion LIKE CONCAT('%', DescVehiculo, '%') OR v.Vit_Placas LIKE CONCAT('%', DescVehiculo, '%'))
      ORDER BY v.Vit_Descripcion;
    WHEN 2 THEN
      IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Vehiculo v WHERE v.ID_Vehiculo = id_vehiculo) OR NOT EXISTS (SELECT 1 FROM tmp_VsgEstatus e WHERE e.ID_Estatus = id_estatus) THEN
        SELECT 1 AS Error, 'Faltan un vehículo o un estatus válidos.' AS ErrorDesc;
      ELSE
        INSERT INTO MELVIFEN_VehiculoSeguimiento (ID_Vehiculo, ID_Estatus, ID_Persona, Vsg_Nota, ID_IncidenciaManifiesto)
        VALUES (id_vehiculo, id_estatus, NULLIF(id_persona, 0), Nota, NULLIF(id_IncidenciaManifiesto, ''));
        SELECT 0 AS Error, 'Estatus registrado.' AS ErrorDesc, LAST_INSERT_ID() AS ID_VehiculoSeguimiento;
      END IF;
    WHEN 3 THEN SELECT e.ID_Estatus, e.Est_Descripcion FROM tmp_VsgEstatus e WHERE e.ID_Estatus <> IFNULL(id_estatus, 0) ORDER BY e.ID_Estatus;
    WHEN 4 THEN SELECT v.ID_Vehiculo, v.Vit_Descripcion, v.Vit_Placas FROM MELVIFEN_Vehiculo v WHERE v.ID_Estatus = 1 ORDER BY v.Vit_Descripcion;
    ELSE
      SELECT s.ID_VehiculoSeguimiento, s.ID_Vehiculo, s.ID_Estatus, e.Est_Descripcion, s.ID_Persona, s.Vsg_Nota, s.ID_IncidenciaManifiesto, s.Vsg_FechaRegistro
      FROM MELVIFEN_VehiculoSeguimiento s LEFT JOIN tmp_VsgEstatus e ON e.ID_Estatus = s.ID_Estatus
      WHERE s.ID_Vehiculo = id_vehiculo AND (NULLIF(id_IncidenciaManifiesto, '') IS NULL OR s.ID_IncidenciaManifiesto = id_IncidenciaManifiesto)
      ORDER BY s.ID_VehiculoSeguimiento DESC;
  END CASE;
  DROP TEMPORARY TABLE tmp_VsgEstatus;
END //
DELIMITER ;

-- EXEC sp_FHL_Consulta_Tipo_Periocidad 'descripcion', True|False (for a combo: a leading "Seleccione" row)
DROP PROCEDURE IF EXISTS sp_FHL_Consulta_Tipo_Periocidad;
DELIMITER //
CREATE PROCEDURE sp_FHL_Consulta_Tipo_Periocidad(IN peri_Descripcion VARCHAR(100), IN ParaCombo VARCHAR(5))
BEGIN
  SELECT 0 AS ID_TipoPeriocidad, 'Seleccione' AS peri_Descripcion FROM DUAL WHERE ParaCombo IN ('True', '1')
  UNION ALL
  SELECT t.ID_TipoPeriocidad, t.peri_Descripcion FROM FHL_TipoPeriocidad t
  WHERE NULLIF(TRIM(peri_Descripcion), '') IS NULL OR t.peri_Descripcion LIKE CONCAT('%', TRIM(peri_Descripcion), '%');
END //
DELIMITER ;

-- sp_FHL_PeriocidadServicioCab id (0 = new), procedimiento, vehiculoTipo, tipoPeriocidad, km, tiempo, unidad, 'obs', estatus, usuario,
--   vehiculo, 'ini1', 'ini2', 'fin1', 'fin2'  -> one row: Error, ID_Periocidad, Descripcion (the message)
DROP PROCEDURE IF EXISTS sp_FHL_PeriocidadServicioCab;
DELIMITER //
CREATE PROCEDURE sp_FHL_PeriocidadServicioCab(IN ID_Periocidad INT, IN ID_Procedimiento INT, IN Id_VehiculoTipo INT, IN ID_TipoPeriocidad INT,
  IN pers_Kilometraje INT, IN pers_Tiempo INT, IN pers_TiempoUnidad INT, IN Observaciones VARCHAR(500), IN id_Estatus INT, IN id_PersonaUsuario INT,
  IN Id_Vehiculo INT, IN pers_FechaInicioSemestre1 VARCHAR(30), IN pers_FechaInicioSemestre2 VARCHAR(30), IN pers_FechaTerminoSemestre1 VARCHAR(30),
  IN pers_FechaTerminoSemestre2 VARCHAR(30))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Periocidad, 0);
  IF IFNULL(ID_Procedimiento, 0) <= 0 OR NOT EXISTS (SELECT 1 FROM FHL_TipoPeriocidad t WHERE t.ID_TipoPeriocidad = ID_TipoPeriocidad) THEN
    SELECT 1 AS Error, vId AS ID_Periocidad, 'Faltan el procedimiento o el tipo de periodicidad.' AS Descripcion; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_PeriocidadServicio p WHERE p.ID_Procedimiento = ID_Procedimiento AND p.Id_VehiculoTipo = IFNULL(Id_VehiculoTipo, 0)
             AND p.Id_Vehiculo = IFNULL(Id_Vehiculo, 0) AND p.ID_TipoPeriocidad = ID_TipoPeriocidad AND p.id_Estatus = 1 AND p.ID_Periocidad <> vId) THEN
    SELECT 1 AS Error, vId AS ID_Periocidad, 'Ya existe esa periodicidad para el procedimiento y el vehículo.' AS Descripcion; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO FHL_PeriocidadServicio (ID_Procedimiento, Id_VehiculoTipo, Id_Vehiculo, ID_TipoPeriocidad, pers_Kilometraje, pers_Tiempo, pers_TiempoUnidad,
      Observaciones, id_Estatus, id_PersonaUsuario, pers_FechaInicioSemestre1, pers_FechaInicioSemestre2, pers_FechaTerminoSemestre1, pers_FechaTerminoSemestre2)
    VALUES (ID_Procedimiento, IFNULL(Id_VehiculoTipo, 0), IFNULL(Id_Vehiculo, 0), ID_TipoPeriocidad, IFNULL(pers_Kilometraje, 0), IFNULL(pers_Tiempo, 0),
      IFNULL(pers_TiempoUnidad, 0), Observaciones, IFNULL(id_Estatus, 1), id_PersonaUsuario, DATE(fn_MELVIFEN_PrcTextoAFecha(pers_FechaInicioSemestre1)),
      DATE(fn_MELVIFEN_PrcTextoAFecha(pers_FechaInicioSemestre2)), DATE(fn_MELVIFEN_PrcTextoAFecha(pers_FechaTerminoSemestre1)),
      DATE(fn_MELVIFEN_PrcTextoAFecha(pers_FechaTerminoSemestre2)));
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE FHL_PeriocidadServicio p SET p.ID_Procedimiento = ID_Procedimiento, p.Id_VehiculoTipo = IFNULL(Id_VehiculoTipo, 0), p.Id_Vehiculo = IFNULL(Id_Vehiculo, 0),
      p.ID_TipoPeriocidad = ID_TipoPeriocidad, p.pers_Kilometraje = IFNULL(pers_Kilometraje, 0), p.pers_Tiempo = IFNULL(pers_Tiempo, 0),
      p.pers_TiempoUnidad = IFNULL(pers_TiempoUnidad, 0), p.Observaciones = Observaciones, p.id_Estatus = IFNULL(id_Estatus, p.id_Estatus),
      p.id_PersonaUsuario = id_PersonaUsuario, p.pers_FechaInicioSemestre1 = DATE(fn_MELVIFEN_PrcTextoAFecha(pers_FechaInicioSemestre1)),
      p.pers_FechaInicioSemestre2 = DATE(fn_MELVIFEN_PrcTextoAFecha(pers_FechaInicioSemestre2)),
      p.pers_FechaTerminoSemestre1 = DATE(fn_MELVIFEN_PrcTextoAFecha(pers_FechaTerminoSemestre1)),
      p.pers_FechaTerminoSemestre2 = DATE(fn_MELVIFEN_PrcTextoAFecha(pers_FechaTerminoSemestre2))
    WHERE p.ID_Periocidad = vId;
  END IF;
  SELECT 0 AS Error, vId AS ID_Periocidad, '' AS Descripcion;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Consulta_PeriocidadServicios;
DELIMITER //
CREATE PROCEDURE sp_FHL_Consulta_PeriocidadServicios(IN Observaciones VARCHAR(500))
BEGIN
  SELECT p.*, t.peri_Descripcion FROM FHL_PeriocidadServicio p LEFT JOIN FHL_TipoPeriocidad t ON t.ID_TipoPeriocidad = p.ID_TipoPeriocidad
  WHERE NULLIF(TRIM(Observaciones), '') IS NULL OR p.Observaciones LIKE CONCAT('%', TRIM(Observaciones), '%')
  ORDER BY p.ID_Periocidad;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ConsultaPeriodicadxID;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaPeriodicadxID(IN ID_Periocidad INT)
BEGIN
  SELECT p.*, t.peri_Descripcion FROM FHL_PeriocidadServicio p LEFT JOIN FHL_TipoPeriocidad t ON t.ID_TipoPeriocidad = p.ID_TipoPeriocidad
  WHERE p.ID_Periocidad = ID_Periocidad;
END //
DELIMITER ;

-- sp_MELVIFEN_HorasExtras id (0 = new), persona, supervisor, gerente, estSup, estGer, estatus, usuario, 'ini yyyyMMdd HH:mm', 'fin ...',
--   'fechaSup', 'fechaGer', dobles, triples, 'comSup', 'comGer'  -> Error, ErrorDesc, ID_HorasExtras
DROP PROCEDURE IF EXISTS sp_MELVIFEN_HorasExtras;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_HorasExtras(IN ID_HorasExtras BIGINT, IN ID_Persona INT, IN ID_PersonaSupervisor INT, IN ID_PersonaGerente INT,
  IN ID_EstatusSupervisor INT, IN ID_EstatusGerente INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN hrsx_FechaInicio VARCHAR(30),
  IN hrsx_FechaTermino VARCHAR(30), IN hrsx_FechaSupervisor VARCHAR(30), IN hrsx_FechaGerente VARCHAR(30), IN hrsx_HorasDobles DECIMAL(9,2),
  IN hrsx_HorasTriples DECIMAL(9,2), IN hrsx_ComentarioSupervisor VARCHAR(500), IN hrsx_ComentarioGerente VARCHAR(500))
proc: BEGIN
  DECLARE vId BIGINT DEFAULT IFNULL(ID_HorasExtras, 0);
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(hrsx_FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(hrsx_FechaTermino);
  IF IFNULL(ID_Persona, 0) <= 0 OR vIni IS NULL OR vFin IS NULL OR vFin <= vIni OR YEAR(vIni) = 1900 THEN
    SELECT 1 AS Error, 'Faltan la persona o un horario válido.' AS ErrorDesc, vId AS ID_HorasExtras; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_HorasExtras (ID_Persona, ID_PersonaSupervisor, ID_PersonaGerente, ID_PersonaUsuario, hrsx_FechaInicio, hrsx_FechaTermino,
      hrsx_HorasDobles, hrsx_HorasTriples, hrsx_ComentarioSupervisor, hrsx_ComentarioGerente)
    VALUES (ID_Persona, NULLIF(ID_PersonaSupervisor, 0), NULLIF(ID_PersonaGerente, 0), ID_PersonaUsuario, vIni, vFin, IFNULL(hrsx_HorasDobles, 0),
      IFNULL(hrsx_HorasTriples, 0), NULLIF(hrsx_ComentarioSupervisor, ''), NULLIF(hrsx_ComentarioGerente, ''));
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_HorasExtras h SET h.ID_Persona = ID_Persona, h.ID_PersonaSupervisor = NULLIF(ID_PersonaSupervisor, 0),
      h.ID_PersonaGerente = NULLIF(ID_PersonaGerente, 0), h.ID_PersonaUsuario = ID_PersonaUsuario, h.hrsx_FechaInicio = vIni, h.hrsx_FechaTermino = vFin,
      h.hrsx_HorasDobles = IFNULL(hrsx_HorasDobles, 0), h.hrsx_HorasTriples = IFNULL(hrsx_HorasTriples, 0)
    WHERE h.ID_HorasExtras = vId AND h.ID_Estatus = 1;
    IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM MELVIFEN_HorasExtras h WHERE h.ID_HorasExtras = vId AND h.ID_Estatus = 1) THEN
      SELECT 1 AS Error, 'Las horas extra no existen o ya no están pendientes.' AS ErrorDesc, vId AS ID_HorasExtras; LEAVE proc;
    END IF;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_HorasExtras;
END //
DELIMITER ;

-- exec sp_MELVIFEN_HorasExtrasConsulta persona, 'ini', 'fin', estatus, id   (0 / '19000101' = any)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_HorasExtrasConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_HorasExtrasConsulta(IN ID_Persona INT, IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30), IN ID_Estatus INT, IN ID_HorasExtras BIGINT)
BEGIN
  DECLARE vIni DATETIME DEFAULT NULLIF(fn_MELVIFEN_PrcTextoAFecha(FechaInicio), '1900-01-01');
  DECLARE vFin DATETIME DEFAULT NULLIF(fn_MELVIFEN_PrcTextoAFecha(FechaTermino), '1900-01-01');
  SELECT h.* FROM MELVIFEN_HorasExtras h
  WHERE (IFNULL(ID_Persona, 0) = 0 OR h.ID_Persona = ID_Persona) AND (IFNULL(ID_Estatus, 0) = 0 OR h.ID_Estatus = ID_Estatus)
    AND (IFNULL(ID_HorasExtras, 0) = 0 OR h.ID_HorasExtras = ID_HorasExtras)
    AND (vIni IS NULL OR h.hrsx_FechaInicio >= vIni) AND (vFin IS NULL OR h.hrsx_FechaInicio < vFin + INTERVAL 1 DAY)
  ORDER BY h.hrsx_FechaInicio;
END //
DELIMITER ;

-- exec sp_MELVIFEN_HorasExtrasAutorizacion id, 'SUPERVISOR'|'GERENTE', autorizacion (1 yes / 2 no), usuario, 'comentario'
-- Both yes: authorized (2); any no: rejected (3).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_HorasExtrasAutorizacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_HorasExtrasAutorizacion(IN ID_HorasExtras BIGINT, IN TipoPersona VARCHAR(20), IN Autorizacion INT, IN ID_PersonaUsuario INT, IN Comentario VARCHAR(500))
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_HorasExtras h WHERE h.ID_HorasExtras = ID_HorasExtras AND h.ID_Estatus = 1) THEN
    SELECT 1 AS Error, 'Las horas extra no existen o ya no están pendientes.' AS ErrorDesc; LEAVE proc;
  END IF;
  IF Autorizacion NOT IN (1, 2) OR TipoPersona NOT IN ('SUPERVISOR', 'GERENTE') THEN
    SELECT 1 AS Error, 'Autorización no válida.' AS ErrorDesc; LEAVE proc;
  END IF;
  IF TipoPersona = 'SUPERVISOR' THEN
    UPDATE MELVIFEN_HorasExtras h SET h.ID_EstatusSupervisor = Autorizacion, h.ID_PersonaSupervisor = ID_PersonaUsuario, h.hrsx_FechaSupervisor = NOW(),
      h.hrsx_ComentarioSupervisor = Comentario WHERE h.ID_HorasExtras = ID_HorasExtras;
  ELSE
    UPDATE MELVIFEN_HorasExtras h SET h.ID_EstatusGerente = Autorizacion, h.ID_PersonaGerente = ID_PersonaUsuario, h.hrsx_FechaGerente = NOW(),
      h.hrsx_ComentarioGerente = Comentario WHERE h.ID_HorasExtras = ID_HorasExtras;
  END IF;
  UPDATE MELVIFEN_HorasExtras h SET h.ID_Estatus = CASE WHEN h.ID_EstatusSupervisor = 2 OR h.ID_EstatusGerente = 2 THEN 3
    WHEN h.ID_EstatusSupervisor = 1 AND h.ID_EstatusGerente = 1 THEN 2 ELSE 1 END
  WHERE h.ID_HorasExtras = ID_HorasExtras;
  SELECT 0 AS Error, '' AS ErrorDesc, (SELECT h.ID_Estatus FROM MELVIFEN_HorasExtras h WHERE h.ID_HorasExtras = ID_HorasExtras) AS ID_Estatus;
END //
DELIMITER ;

-- exec sp_MELVIFEN_HorasExtrasReactiva id, persona, usuario: back to pending, authorizations cleared.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_HorasExtrasReactiva;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_HorasExtrasReactiva(IN ID_HorasExtras BIGINT, IN ID_Persona INT, IN ID_PersonaUsuario INT)
BEGIN
  UPDATE MELVIFEN_HorasExtras h SET h.ID_Estatus = 1, h.ID_EstatusSupervisor = 0, h.ID_EstatusGerente = 0, h.hrsx_FechaSupervisor = NULL,
    h.hrsx_FechaGerente = NULL, h.ID_PersonaUsuario = ID_PersonaUsuario
  WHERE h.ID_HorasExtras = ID_HorasExtras AND (IFNULL(ID_Persona, 0) = 0 OR h.ID_Persona = ID_Persona) AND h.ID_Estatus <> 1;
  IF ROW_COUNT() = 0 THEN SELECT 1 AS Error, 'No hay horas extra autorizadas o rechazadas que reactivar.' AS ErrorDesc;
  ELSE SELECT 0 AS Error, '' AS ErrorDesc; END IF;
END //
DELIMITER ;
