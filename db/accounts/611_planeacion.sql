-- Fleet planning status: clsFHL_Prc_Planeacion (table FHL_Planeacion). Positional; 0 / '' / NULL = all;
-- the dates ('yyyyMMdd HH:mm:ss') bound the planned start.

DROP PROCEDURE IF EXISTS sp_FHL_PlaneacionEstatusConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_PlaneacionEstatusConsulta(IN ID_Persona INT, IN ID_Vehiculo INT, IN ID_VehiculoTipo INT, IN ID_Incidencia VARCHAR(30),
  IN Referencia VARCHAR(100), IN Pla_FechaInicio VARCHAR(40), IN Pla_FechaTermino VARCHAR(40), IN ID_PersonaSupervisor INT)
BEGIN
  SELECT p.*, CASE p.ID_Estatus WHEN 1 THEN 'Planeado' WHEN 2 THEN 'En proceso' ELSE 'Terminado' END AS Estatus
  FROM FHL_Planeacion p
  WHERE (IFNULL(ID_Persona, 0) <= 0 OR p.ID_Persona = ID_Persona) AND (IFNULL(ID_Vehiculo, 0) <= 0 OR p.ID_Vehiculo = ID_Vehiculo)
    AND (IFNULL(ID_VehiculoTipo, 0) <= 0 OR p.ID_VehiculoTipo = ID_VehiculoTipo)
    AND (IFNULL(ID_Incidencia, '') = '' OR p.ID_Incidencia = ID_Incidencia)
    AND (IFNULL(Referencia, '') = '' OR p.Pla_Referencia LIKE CONCAT('%', Referencia, '%'))
    AND (fn_FHL_FechaTexto(Pla_FechaInicio) IS NULL OR p.Pla_FechaInicio >= fn_FHL_FechaTexto(Pla_FechaInicio))
    AND (fn_FHL_FechaTexto(Pla_FechaTermino) IS NULL OR p.Pla_FechaInicio <= fn_FHL_FechaTexto(Pla_FechaTermino))
    AND (ID_PersonaSupervisor IS NULL OR p.ID_PersonaSupervisor = ID_PersonaSupervisor)
  ORDER BY p.Pla_FechaInicio;
END //
DELIMITER ;

-- By day: how many plans per day and status.
DROP PROCEDURE IF EXISTS sp_FHL_PlaneacionEstatusConsultaDia;
DELIMITER //
CREATE PROCEDURE sp_FHL_PlaneacionEstatusConsultaDia(IN ID_Persona INT, IN ID_Vehiculo INT, IN ID_VehiculoTipo INT, IN ID_Incidencia VARCHAR(30),
  IN Referencia VARCHAR(100), IN Pla_FechaInicio VARCHAR(40), IN Pla_FechaTermino VARCHAR(40), IN ID_PersonaSupervisor INT)
BEGIN
  SELECT DATE(p.Pla_FechaInicio) AS Dia, SUM(p.ID_Estatus = 1) AS Planeados, SUM(p.ID_Estatus = 2) AS EnProceso, SUM(p.ID_Estatus = 3) AS Terminados
  FROM FHL_Planeacion p
  WHERE (IFNULL(ID_Persona, 0) <= 0 OR p.ID_Persona = ID_Persona) AND (IFNULL(ID_Vehiculo, 0) <= 0 OR p.ID_Vehiculo = ID_Vehiculo)
    AND (IFNULL(ID_VehiculoTipo, 0) <= 0 OR p.ID_VehiculoTipo = ID_VehiculoTipo)
    AND (IFNULL(ID_Incidencia, '') = '' OR p.ID_Incidencia = ID_Incidencia)
    AND (IFNULL(Referencia, '') = '' OR p.Pla_Referencia LIKE CONCAT('%', Referencia, '%'))
    AND (fn_FHL_FechaTexto(Pla_FechaInicio) IS NULL OR p.Pla_FechaInicio >= fn_FHL_FechaTexto(Pla_FechaInicio))
    AND (fn_FHL_FechaTexto(Pla_FechaTermino) IS NULL OR p.Pla_FechaInicio <= fn_FHL_FechaTexto(Pla_FechaTermino))
    AND (ID_PersonaSupervisor IS NULL OR p.ID_PersonaSupervisor = ID_PersonaSupervisor)
  GROUP BY DATE(p.Pla_FechaInicio) ORDER BY Dia;
END //
DELIMITER ;

-- The day grid: each plan between the two times.
DROP PROCEDURE IF EXISTS sp_FHL_PlaneacionEstatusConsultaDiaGrid;
DELIMITER //
CREATE PROCEDURE sp_FHL_PlaneacionEstatusConsultaDiaGrid(IN Pla_FechaInicio VARCHAR(40), IN Pla_FechaTermino VARCHAR(40), IN ID_PersonaSupervisor INT)
BEGIN
  SELECT p.* FROM FHL_Planeacion p
  WHERE p.Pla_FechaInicio BETWEEN fn_FHL_FechaTexto(Pla_FechaInicio) AND fn_FHL_FechaTexto(Pla_FechaTermino)
    AND (ID_PersonaSupervisor IS NULL OR p.ID_PersonaSupervisor = ID_PersonaSupervisor)
  ORDER BY p.Pla_FechaInicio;
END //
DELIMITER ;
