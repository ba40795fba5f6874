-- clsFHL_Prc_Seguimiento.AvanzaTicket: the permission check and the advance of a ticket's process.

-- exec fh_Gestion..sp_FH_SeguridadProcesosBolivia @id_entidad, @id_proceso, @id_persona: a row when allowed
DROP PROCEDURE IF EXISTS sp_FH_SeguridadProcesosBolivia;
DELIMITER //
CREATE PROCEDURE sp_FH_SeguridadProcesosBolivia(IN id_entidad INT, IN id_proceso INT, IN id_persona INT)
BEGIN
  SELECT s.ID_Entidad, s.ID_Proceso, s.ID_Persona FROM FH_SeguridadProceso s
  WHERE s.ID_Entidad = id_entidad AND s.ID_Proceso = id_proceso AND s.ID_Persona = id_persona;
END //
DELIMITER ;

-- exec FH_GESTION..Sp_ADS_ActualizaEstatusA @Id_Incidencia, @Id_Proceso, @Id_IncidenciaDetalle, @Id_Persona, @Fecha, @Condicion:
-- first column 0 = process completed, 1 = the date is not valid, 2 = the process was already completed.
DROP PROCEDURE IF EXISTS Sp_ADS_ActualizaEstatusA;
DELIMITER //
CREATE PROCEDURE Sp_ADS_ActualizaEstatusA(IN Id_Incidencia VARCHAR(30), IN Id_Proceso INT, IN Id_IncidenciaDetalle INT, IN Id_Persona INT,
  IN Fecha VARCHAR(30), IN Condicion VARCHAR(5))
BEGIN
  DECLARE f DATETIME DEFAULT COALESCE(STR_TO_DATE(Fecha, '%d/%m/%Y %H:%i:%s'), STR_TO_DATE(Fecha, '%d/%m/%Y %H:%i'), STR_TO_DATE(Fecha, '%d/%m/%Y'),
    STR_TO_DATE(Fecha, '%Y%m%d %H:%i:%s'), STR_TO_DATE(Fecha, '%Y%m%d %H:%i'), STR_TO_DATE(Fecha, '%Y-%m-%d %H:%i:%s'), STR_TO_DATE(Fecha, '%Y-%m-%d'));
  IF f IS NULL OR f > NOW() + INTERVAL 1 DAY THEN
    SELECT 1 AS Resultado, 'Fecha no valida.' AS Descripcion;
  ELSEIF EXISTS (SELECT 1 FROM FH_IncidenciaProceso p WHERE p.ID_Incidencia = Id_Incidencia AND p.ID_Proceso = Id_Proceso) THEN
    SELECT 2 AS Resultado, 'El proceso ya estaba completado.' AS Descripcion;
  ELSE
    INSERT INTO FH_IncidenciaProceso (ID_Incidencia, ID_Proceso, ID_IncidenciaDetalle, ID_Persona, Inp_Fecha, Inp_Condicion)
    VALUES (Id_Incidencia, Id_Proceso, NULLIF(Id_IncidenciaDetalle, -1), Id_Persona, f, Condicion);
    SELECT 0 AS Resultado, 'Proceso completado.' AS Descripcion;
  END IF;
END //
DELIMITER ;
