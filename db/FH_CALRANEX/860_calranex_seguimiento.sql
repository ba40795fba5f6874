-- clsFHL_Prc_Seguimiento's jobs on FH_CALRANEX: the 3B18 follow-up capture (MAWB, product type/FOB, job number,
-- freight/weight), the comments of a ticket and the carrier (Averitt) tracking. Saves answer Error (0 = ok) and Descripcion.

-- exec sp_FHL_GuardaMAWB @id_Incidencia, @ClaveProducto, @MAWB, @Fecha ('yyyyMMdd')
DROP PROCEDURE IF EXISTS sp_FHL_GuardaMAWB;
DELIMITER //
CREATE PROCEDURE sp_FHL_GuardaMAWB(IN id_Incidencia VARCHAR(30), IN ClaveProducto VARCHAR(50), IN MAWB VARCHAR(50), IN Fecha VARCHAR(30))
BEGIN
  IF IFNULL(TRIM(MAWB), '') = '' THEN
    SELECT 1 AS Error, 'Falta el MAWB.' AS Descripcion;
  ELSEIF NOT EXISTS (SELECT 1 FROM B2B_3B18CAB c WHERE c.ID_Incidencia = id_Incidencia) THEN
    SELECT 1 AS Error, CONCAT('El ticket ', id_Incidencia, ' no tiene 3B18.') AS Descripcion;
  ELSE
    UPDATE B2B_3B18CAB c SET c.C3b18_MAWB = TRIM(MAWB), c.C3b18_ClaveProducto = ClaveProducto, c.C3b18_FechaMAWB = STR_TO_DATE(Fecha, '%Y%m%d')
    WHERE c.ID_Incidencia = id_Incidencia;
    SELECT 0 AS Error, 'MAWB guardado.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- exec sp_FHL_GuardaTipoProducto3b18 @id_Incidencia, @ID_Persona, @TipoProducto, @fob
DROP PROCEDURE IF EXISTS sp_FHL_GuardaTipoProducto3b18;
DELIMITER //
CREATE PROCEDURE sp_FHL_GuardaTipoProducto3b18(IN id_Incidencia VARCHAR(30), IN ID_Persona INT, IN TipoProducto VARCHAR(100), IN fob VARCHAR(30))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM B2B_3B18CAB c WHERE c.ID_Incidencia = id_Incidencia) THEN
    SELECT 1 AS Error, CONCAT('El ticket ', id_Incidencia, ' no tiene 3B18.') AS Descripcion;
  ELSE
    UPDATE B2B_3B18CAB c SET c.C3b18_TipoProducto = TipoProducto, c.C3b18_FOB = CAST(fob AS DECIMAL(18,4)), c.ID_PersonaUsuario = ID_Persona
    WHERE c.ID_Incidencia = id_Incidencia;
    SELECT 0 AS Error, 'Tipo de producto guardado.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- exec sp_FHL_GuardarJobNumber3b18 @id_Incidencia, @ID_Persona, @job
DROP PROCEDURE IF EXISTS sp_FHL_GuardarJobNumber3b18;
DELIMITER //
CREATE PROCEDURE sp_FHL_GuardarJobNumber3b18(IN id_Incidencia VARCHAR(30), IN ID_Persona INT, IN job VARCHAR(50))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM B2B_3B18CAB c WHERE c.ID_Incidencia = id_Incidencia) THEN
    SELECT 1 AS Error, CONCAT('El ticket ', id_Incidencia, ' no tiene 3B18.') AS Descripcion;
  ELSE
    UPDATE B2B_3B18CAB c SET c.C3b18_JobNumber = job, c.ID_PersonaUsuario = ID_Persona WHERE c.ID_Incidencia = id_Incidencia;
    SELECT 0 AS Error, 'Job number guardado.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- exec sp_FHL_GuardarFletePesoAduana @id_Incidencia, @flete, @peso (numbers as text)
DROP PROCEDURE IF EXISTS sp_FHL_GuardarFletePesoAduana;
DELIMITER //
CREATE PROCEDURE sp_FHL_GuardarFletePesoAduana(IN id_Incidencia VARCHAR(30), IN flete VARCHAR(30), IN peso VARCHAR(30))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM B2B_3B18CAB c WHERE c.ID_Incidencia = id_Incidencia) THEN
    SELECT 1 AS Error, CONCAT('El ticket ', id_Incidencia, ' no tiene 3B18.') AS Descripcion;
  ELSEIF IFNULL(TRIM(flete), '') NOT RLIKE '^[0-9]+(\\.[0-9]+)?$' OR IFNULL(TRIM(peso), '') NOT RLIKE '^[0-9]+(\\.[0-9]+)?$' THEN
    SELECT 1 AS Error, 'El flete y el peso deben ser numeros.' AS Descripcion;
  ELSE
    UPDATE B2B_3B18CAB c SET c.C3b18_Flete = CAST(flete AS DECIMAL(18,4)), c.C3b18_Peso = CAST(peso AS DECIMAL(18,4)) WHERE c.ID_Incidencia = id_Incidencia;
    SELECT 0 AS Error, 'Flete y peso guardados.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- exec dbo.sp_guardarcomentarios @comentario, @salesorder, @ID_PERSONA
DROP PROCEDURE IF EXISTS sp_guardarcomentarios;
DELIMITER //
CREATE PROCEDURE sp_guardarcomentarios(IN comentario VARCHAR(1000), IN salesorder VARCHAR(50), IN ID_PERSONA INT)
BEGIN
  IF IFNULL(TRIM(comentario), '') = '' OR IFNULL(TRIM(salesorder), '') = '' THEN
    SELECT 1 AS Error, 'Faltan el comentario o la orden.' AS Descripcion;
  ELSE
    INSERT INTO FHL_Comentario (Com_SalesOrder, Com_Comentario, ID_Persona) VALUES (TRIM(salesorder), TRIM(comentario), ID_PERSONA);
    SELECT 0 AS Error, 'Comentario guardado.' AS Descripcion, LAST_INSERT_ID() AS ID_Comentario;
  END IF;
END //
DELIMITER ;

-- exec dbo.sp_comentarios @id_Incidencia: the ticket's comments, oldest first
DROP PROCEDURE IF EXISTS sp_comentarios;
DELIMITER //
CREATE PROCEDURE sp_comentarios(IN id_Incidencia VARCHAR(50))
BEGIN
  SELECT c.ID_Comentario, c.Com_Comentario AS Comentario, c.ID_Persona, c.Com_Fecha AS Fecha
  FROM FHL_Comentario c WHERE c.Com_SalesOrder = TRIM(id_Incidencia) ORDER BY c.ID_Comentario;
END //
DELIMITER ;

-- exec sp_FHL_SeguimientoServicios @RMA, @ID_Carrier, @tra_Mensaje, @tra_FechaMensaje ('yyyyMMdd HH:mm'), @tra_Lugar:
-- first column 0 = stored; an event already stored is refused.
DROP PROCEDURE IF EXISTS sp_FHL_SeguimientoServicios;
DELIMITER //
CREATE PROCEDURE sp_FHL_SeguimientoServicios(IN RMA VARCHAR(50), IN ID_Carrier INT, IN tra_Mensaje VARCHAR(250), IN tra_FechaMensaje VARCHAR(30), IN tra_Lugar VARCHAR(150))
BEGIN
  DECLARE f DATETIME DEFAULT STR_TO_DATE(tra_FechaMensaje, '%Y%m%d %H:%i');
  IF IFNULL(TRIM(RMA), '') = '' OR f IS NULL THEN
    SELECT 1 AS Error, 'Faltan la guia o la fecha.' AS Descripcion;
  ELSEIF EXISTS (SELECT 1 FROM FHL_Tracking t WHERE t.Tra_RMA = RMA AND t.ID_Carrier = ID_Carrier AND t.Tra_FechaMensaje = f AND t.Tra_Mensaje = tra_Mensaje) THEN
    SELECT 1 AS Error, 'El evento ya estaba registrado.' AS Descripcion;
  ELSE
    INSERT INTO FHL_Tracking (Tra_RMA, ID_Carrier, Tra_Mensaje, Tra_FechaMensaje, Tra_Lugar) VALUES (TRIM(RMA), ID_Carrier, tra_Mensaje, f, tra_Lugar);
    SELECT 0 AS Error, 'Evento guardado.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- exec sp_FHL_SeguimientoConsultaRMA @RMA: its events, newest first
DROP PROCEDURE IF EXISTS sp_FHL_SeguimientoConsultaRMA;
DELIMITER //
CREATE PROCEDURE sp_FHL_SeguimientoConsultaRMA(IN RMA VARCHAR(50))
BEGIN
  SELECT t.Tra_RMA AS RMA, t.ID_Carrier, t.Tra_Mensaje, t.Tra_FechaMensaje, t.Tra_Lugar
  FROM FHL_Tracking t WHERE t.Tra_RMA = TRIM(RMA) ORDER BY t.Tra_FechaMensaje DESC, t.ID_Tracking DESC;
END //
DELIMITER ;

-- sp_FHL_ConsultaGuia @Ticket: the ticket's carrier guide (first column)
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaGuia;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaGuia(IN Ticket VARCHAR(50))
BEGIN
  SELECT g.Tg_Guia AS Guia, g.ID_Carrier FROM FHL_TicketGuia g WHERE g.Tg_Ticket = TRIM(Ticket);
END //
DELIMITER ;
