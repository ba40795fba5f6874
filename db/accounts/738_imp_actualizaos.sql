-- Service-order status update (clsMELVIFEN_Imp_ActualizaOS.ActualizaOS), one call per sheet line (positional:
-- 'Ticket','OS','TipoOS','Cac','Status', Incidencia, Operador, 'Contacto', 'Notas', ID_Persona): the line of that ticket
-- and OS takes the status, incidence and operator (it is added when new). A status other than RECOLECTADO /
-- NO RECOLECTADO is refused (error 2). Answers error.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ActualizaOSDetalle;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ActualizaOSDetalle(IN Ticket VARCHAR(50), IN OS VARCHAR(50), IN TipoOS VARCHAR(100), IN Cac VARCHAR(50),
  IN Estatus VARCHAR(50), IN Incidencia VARCHAR(20), IN Operador VARCHAR(20), IN Contacto VARCHAR(150), IN Notas VARCHAR(500),
  IN ID_Persona VARCHAR(20))
BEGIN
  IF UPPER(TRIM(Estatus)) NOT IN ('RECOLECTADO', 'NO RECOLECTADO') THEN
    SELECT 2 AS error, CONCAT('Estatus no valido: ', Estatus) AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_OrdenServicioDetalle (Osd_Ticket, Osd_OS, Osd_TipoServicio, Osd_Cac, Osd_Estatus, ID_Incidencia,
      ID_PersonaOperador, Osd_Contacto, Osd_Notas, ID_PersonaUsuario, Osd_FechaActualizacion)
    VALUES (Ticket, OS, TipoOS, Cac, UPPER(TRIM(Estatus)), Incidencia + 0, Operador + 0, Contacto, Notas, ID_Persona + 0, NOW())
    ON DUPLICATE KEY UPDATE Osd_TipoServicio = VALUES(Osd_TipoServicio), Osd_Cac = VALUES(Osd_Cac), Osd_Estatus = VALUES(Osd_Estatus),
      ID_Incidencia = VALUES(ID_Incidencia), ID_PersonaOperador = VALUES(ID_PersonaOperador), Osd_Contacto = VALUES(Osd_Contacto),
      Osd_Notas = VALUES(Osd_Notas), ID_PersonaUsuario = VALUES(ID_PersonaUsuario), Osd_FechaActualizacion = NOW();
    SELECT 0 AS error, 'Datos Guardados' AS ErrorDesc;
  END IF;
END //
DELIMITER ;
