-- Dock shipping orders: cls_MELVIFEN_Prc_OrdenEmbarque (table MELVIFEN_OrdenEmbarque; its outbound orders: FHL_OrdenSalida.ID_IncidenciaOrdenEmbarque).

-- @Tipo 1 = load one (by id or ticket), 2 = save (new when the id is 0: ticket OEM<id>), 3 = list all.
-- @Error / @ErrorDes arrive as NULL; the save answers Error, ErrorDes, ID_OrdenEmbarque, ID_Incidencia.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenEmbarqueCab;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenEmbarqueCab(IN Tipo INT, IN ID_OrdenEmbarque VARCHAR(20), IN ID_Incidencia VARCHAR(30), IN ID_Procedimiento VARCHAR(20),
  IN ID_Estatus VARCHAR(20), IN ID_Puerta INT, IN ID_PersonaResponsable INT, IN ID_PersonaMontacarguista INT, IN ID_VehiculoTipo INT,
  IN ID_PersonaUsuario VARCHAR(20), IN ID_Transportista VARCHAR(20), IN Ore_Operador VARCHAR(150), IN Ore_Referencia VARCHAR(100),
  IN Ore_FechaEmbarque VARCHAR(40), IN Ore_FechaSalida VARCHAR(40), IN Ore_NumECO VARCHAR(50), IN Ore_NumTractor VARCHAR(50),
  IN Ore_NumRemolque VARCHAR(50), IN Ore_NumPuerta VARCHAR(50), IN Ore_Observaciones VARCHAR(1000), IN Ore_TipoTransporte VARCHAR(100),
  IN Ore_PlacasUnidad VARCHAR(30), IN Ore_RevisionCheckList VARCHAR(10), IN Ore_EquipoSeguridad VARCHAR(10),
  IN Ore_RevisionExteriorUnidad VARCHAR(10), IN Ore_RevisionInteriorUnidad VARCHAR(10), IN Ore_ResponsableInspeccion VARCHAR(150),
  IN ID_Prioridad INT, IN Error INT, IN ErrorDes VARCHAR(250), IN MostrarLog INT, IN NumeroTracking VARCHAR(100))
BEGIN
  DECLARE vId INT DEFAULT NULLIF(CAST(NULLIF(ID_OrdenEmbarque, '') AS SIGNED), 0);
  IF Tipo = 1 THEN
    SELECT o.* FROM MELVIFEN_OrdenEmbarque o WHERE o.ID_OrdenEmbarque = vId OR (vId IS NULL AND o.ID_Incidencia = ID_Incidencia);
  ELSEIF Tipo = 3 THEN
    SELECT o.* FROM MELVIFEN_OrdenEmbarque o WHERE IFNULL(NumeroTracking, '') = '' ORDER BY o.ID_OrdenEmbarque DESC;
  ELSEIF IFNULL(TRIM(Ore_Referencia), '') = '' THEN
    SELECT 1 AS Error, 'Falta la referencia.' AS ErrorDes, IFNULL(vId, 0) AS ID_OrdenEmbarque, ID_Incidencia AS ID_Incidencia;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO MELVIFEN_OrdenEmbarque (ID_Incidencia) VALUES (CONCAT('TMP', UUID_SHORT()));
      SET vId = LAST_INSERT_ID();
      UPDATE MELVIFEN_OrdenEmbarque o SET o.ID_Incidencia = IFNULL(NULLIF(ID_Incidencia, ''), CONCAT('OEM', LPAD(vId, 8, '0'))) WHERE o.ID_OrdenEmbarque = vId;
    END IF;
    UPDATE MELVIFEN_OrdenEmbarque o SET o.ID_Procedimiento = NULLIF(ID_Procedimiento, '0'), o.ID_Estatus = IFNULL(NULLIF(NULLIF(ID_Estatus, '0'), ''), o.ID_Estatus),
      o.ID_Puerta = ID_Puerta, o.ID_PersonaResponsable = ID_PersonaResponsable, o.ID_PersonaMontacarguista = ID_PersonaMontacarguista,
      o.ID_VehiculoTipo = ID_VehiculoTipo, o.ID_PersonaUsuario = ID_PersonaUsuario, o.ID_Transportista = NULLIF(ID_Transportista, '0'),
      o.ID_Prioridad = ID_Prioridad, o.Ore_Operador = Ore_Operador, o.Ore_Referencia = Ore_Referencia, o.Ore_FechaEmbarque = Ore_FechaEmbarque, o.Ore_FechaSalida = Ore_FechaSalida,
      o.Ore_NumECO = Ore_NumECO, o.Ore_NumTractor = Ore_NumTractor, o.Ore_NumRemolque = Ore_NumRemolque, o.Ore_NumPuerta = Ore_NumPuerta,
      o.Ore_Observaciones = Ore_Observaciones, o.Ore_TipoTransporte = Ore_TipoTransporte, o.Ore_PlacasUnidad = Ore_PlacasUnidad,
      o.Ore_RevisionCheckList = (Ore_RevisionCheckList IN ('1', 'True')), o.Ore_EquipoSeguridad = (Ore_EquipoSeguridad IN ('1', 'True')),
      o.Ore_RevisionExteriorUnidad = (Ore_RevisionExteriorUnidad IN ('1', 'True')), o.Ore_RevisionInteriorUnidad = (Ore_RevisionInteriorUnidad IN ('1', 'True')),
      o.Ore_ResponsableInspeccion = Ore_ResponsableInspeccion
    WHERE o.ID_OrdenEmbarque = vId;
    SELECT 0 AS Error, 'Orden guardada.' AS ErrorDes, o.ID_OrdenEmbarque, o.ID_Incidencia FROM MELVIFEN_OrdenEmbarque o WHERE o.ID_OrdenEmbarque = vId;
  END IF;
END //
DELIMITER ;

-- OrdenEmbarqueDesasociar: takes an outbound ticket off its dock shipping order.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenEmbarqueDesaciar;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenEmbarqueDesaciar(IN Tipo INT, IN ID_IncidenciaSalida VARCHAR(30), IN Error INT, IN ErrorDesc VARCHAR(250), IN MostrarLog INT)
BEGIN
  UPDATE FHL_OrdenSalida o SET o.ID_IncidenciaOrdenEmbarque = NULL WHERE o.ID_Incidencia = ID_IncidenciaSalida AND o.ID_IncidenciaOrdenEmbarque IS NOT NULL;
  SELECT IF(ROW_COUNT() > 0, 0, 1) AS Error, IF(ROW_COUNT() > 0, 'Ticket desasociado.', 'El ticket no está en una orden de embarque.') AS ErrorDesc;
END //
DELIMITER ;

-- ConsultaMntEmbarqueCarga: dock shipping orders registered between the dates (status 0 = all) with their outbound tickets.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Mnt_OrdenEmbarque;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Mnt_OrdenEmbarque(IN Tipo INT, IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40), IN Color VARCHAR(30), IN ID_Estatus INT)
BEGIN
  SELECT e.ID_OrdenEmbarque, e.ID_Incidencia, e.Ore_Referencia, e.ID_Estatus, e.Ore_FechaEmbarque, e.Ore_FechaRegistro,
         (SELECT COUNT(*) FROM FHL_OrdenSalida o WHERE o.ID_IncidenciaOrdenEmbarque = e.ID_Incidencia) AS Tickets
  FROM MELVIFEN_OrdenEmbarque e
  WHERE (fn_FHL_FechaTexto(FechaInicio) IS NULL OR e.Ore_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR e.Ore_FechaRegistro <= fn_FHL_FechaTexto(FechaTermino) + INTERVAL 59 SECOND)
    AND (IFNULL(ID_Estatus, 0) <= 0 OR e.ID_Estatus = ID_Estatus)
  ORDER BY e.ID_OrdenEmbarque DESC;
END //
DELIMITER ;

-- CargaGrigSeguimientoOperacion: dock shipping and receiving orders together, by date and status.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Mnt_SeguimientoOperaciones;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Mnt_SeguimientoOperaciones(IN Tipo INT, IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40), IN Color VARCHAR(30), IN ID_Estatus INT)
BEGIN
  SELECT * FROM (
    SELECT 'Embarque' AS Operacion, e.ID_Incidencia, e.Ore_Referencia, e.ID_Estatus, e.Ore_FechaRegistro FROM MELVIFEN_OrdenEmbarque e
    UNION ALL
    SELECT 'Recepcion', r.ID_Incidencia, r.Ore_Referencia, r.ID_Estatus, r.Ore_FechaRegistro FROM MELVIFEN_OrdenRecepcion r) x
  WHERE (fn_FHL_FechaTexto(FechaInicio) IS NULL OR x.Ore_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR x.Ore_FechaRegistro <= fn_FHL_FechaTexto(FechaTermino) + INTERVAL 59 SECOND)
    AND (IFNULL(ID_Estatus, 0) <= 0 OR x.ID_Estatus = ID_Estatus)
  ORDER BY x.Ore_FechaRegistro DESC;
END //
DELIMITER ;
