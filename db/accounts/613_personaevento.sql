-- Employee events: clsFHL_Cat_PersonaEvento (table FHL_PersonaEvento; employees are MELVIFEN_Persona).

-- GuardaPersonaEvento: new when @id_incidencia is '' (ticket PEV<id>); a closed ticket or an end before the start is refused.
-- Returns Error, ErrorDesc, ID_Incidencia.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaEventoCabEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEventoCabEdit(IN id_incidencia VARCHAR(30), IN ID_PersonaEmpleado INT, IN ID_EstatusEvento INT, IN ID_PersonaUsuario INT,
  IN Pev_FechaInicial VARCHAR(40), IN Pev_FechaTermino VARCHAR(40), IN Pev_Nota VARCHAR(1000), IN Pev_GocedeSueldo VARCHAR(10),
  IN ID_EstatusIncidencia VARCHAR(10), IN Id_PersonaFisica VARCHAR(20), IN Pev_Motivo VARCHAR(500), IN Pev_CantidadDias VARCHAR(10),
  IN Pev_Referencia VARCHAR(100), IN Id_Procedimiento INT, IN Pev_periodo VARCHAR(50))
BEGIN
  DECLARE vId INT DEFAULT NULL;
  DECLARE vEst INT DEFAULT NULL;
  SELECT e.ID_PersonaEvento, e.ID_EstatusIncidencia INTO vId, vEst FROM FHL_PersonaEvento e WHERE e.ID_Incidencia = NULLIF(id_incidencia, '');
  IF vEst = 2 THEN
    SELECT 1 AS Error, 'El ticket ya está terminado.' AS ErrorDesc, id_incidencia AS ID_Incidencia;
  ELSEIF IFNULL(ID_PersonaEmpleado, 0) <= 0 THEN
    SELECT 2 AS Error, 'Falta el empleado.' AS ErrorDesc, id_incidencia AS ID_Incidencia;
  ELSEIF fn_FHL_FechaTexto(Pev_FechaTermino) < fn_FHL_FechaTexto(Pev_FechaInicial) THEN
    SELECT 3 AS Error, 'La fecha de término es anterior a la inicial.' AS ErrorDesc, id_incidencia AS ID_Incidencia;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_PersonaEvento (ID_Incidencia, ID_PersonaEmpleado) VALUES (CONCAT('TMP', UUID_SHORT()), ID_PersonaEmpleado);
      SET vId = LAST_INSERT_ID();
      UPDATE FHL_PersonaEvento e SET e.ID_Incidencia = IFNULL(NULLIF(id_incidencia, ''), CONCAT('PEV', LPAD(vId, 8, '0'))) WHERE e.ID_PersonaEvento = vId;
    END IF;
    UPDATE FHL_PersonaEvento e SET e.ID_PersonaEmpleado = ID_PersonaEmpleado, e.ID_EstatusEvento = ID_EstatusEvento, e.ID_PersonaUsuario = ID_PersonaUsuario,
      e.Pev_FechaInicial = fn_FHL_FechaTexto(Pev_FechaInicial), e.Pev_FechaTermino = fn_FHL_FechaTexto(Pev_FechaTermino), e.Pev_Nota = Pev_Nota,
      e.Pev_GocedeSueldo = Pev_GocedeSueldo, e.ID_EstatusIncidencia = IFNULL(NULLIF(NULLIF(ID_EstatusIncidencia, '0'), ''), 1),
      e.ID_PersonaFisica = NULLIF(Id_PersonaFisica, '0'), e.Pev_Motivo = Pev_Motivo, e.Pev_CantidadDias = Pev_CantidadDias,
      e.Pev_Referencia = Pev_Referencia, e.ID_Procedimiento = Id_Procedimiento, e.Pev_Periodo = Pev_periodo
    WHERE e.ID_PersonaEvento = vId;
    SELECT 0 AS Error, 'Evento guardado.' AS ErrorDesc, e.ID_Incidencia FROM FHL_PersonaEvento e WHERE e.ID_PersonaEvento = vId;
  END IF;
END //
DELIMITER ;

-- CargaPersonaEvento: '' / 0 = any; dates as typed bound the start; RazonSocial = part of the employee's name.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaEventoCab;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEventoCab(IN ID_Incidencia VARCHAR(30), IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40), IN RazonSocial VARCHAR(150),
  IN ID_EstatusEvento VARCHAR(10), IN ID_PersonaUsuario VARCHAR(10), IN ID_NumeroEmpleado VARCHAR(20), IN ID_Estatus INT)
BEGIN
  SELECT e.*, p.Per_Nombre, p.Per_NumeroEmpleado FROM FHL_PersonaEvento e LEFT JOIN MELVIFEN_Persona p ON p.ID_Persona = e.ID_PersonaEmpleado
  WHERE (IFNULL(ID_Incidencia, '') = '' OR e.ID_Incidencia = ID_Incidencia)
    AND (fn_FHL_FechaTexto(FechaInicio) IS NULL OR e.Pev_FechaInicial >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR e.Pev_FechaInicial < fn_FHL_FechaTexto(FechaTermino) + INTERVAL 1 DAY)
    AND (IFNULL(RazonSocial, '') = '' OR CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) LIKE CONCAT('%', RazonSocial, '%'))
    AND (IFNULL(ID_EstatusEvento, '') IN ('', '0') OR e.ID_EstatusEvento = ID_EstatusEvento)
    AND (IFNULL(ID_NumeroEmpleado, '') IN ('', '0') OR p.Per_NumeroEmpleado = ID_NumeroEmpleado OR e.ID_PersonaEmpleado = ID_NumeroEmpleado)
    AND (ID_Estatus IS NULL OR e.ID_EstatusIncidencia = ID_Estatus)
  ORDER BY e.ID_PersonaEvento DESC;
END //
DELIMITER ;

-- TerminaTicket: closes the ticket. Std.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaEventoTerminaTicket;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEventoTerminaTicket(IN ID_Incidencia VARCHAR(30))
BEGIN
  UPDATE FHL_PersonaEvento e SET e.ID_EstatusIncidencia = 2, e.Pev_FechaCierre = NOW() WHERE e.ID_Incidencia = ID_Incidencia AND e.ID_EstatusIncidencia <> 2;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Error, IF(ROW_COUNT() > 0, 'Ticket terminado.', 'El ticket no existe o ya está terminado.') AS ErrorDesc;
END //
DELIMITER ;

-- CargaPersonaInfo: the employee and the days of events taken (closed tickets) and open.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaEventoCabEditPersona;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEventoCabEditPersona(IN ID_PersonaEmpleado VARCHAR(20))
BEGIN
  SELECT ID_PersonaEmpleado AS ID_PersonaEmpleado, p.Per_Nombre, p.Per_Paterno, p.Per_Materno, p.Per_NumeroEmpleado,
         (SELECT IFNULL(SUM(e.Pev_CantidadDias), 0) FROM FHL_PersonaEvento e WHERE e.ID_PersonaEmpleado = ID_PersonaEmpleado AND e.ID_EstatusIncidencia = 2) AS DiasTomados,
         (SELECT COUNT(*) FROM FHL_PersonaEvento e WHERE e.ID_PersonaEmpleado = ID_PersonaEmpleado AND e.ID_EstatusIncidencia = 1) AS EventosAbiertos
  FROM (SELECT 1) x LEFT JOIN MELVIFEN_Persona p ON p.ID_Persona = ID_PersonaEmpleado;
END //
DELIMITER ;
