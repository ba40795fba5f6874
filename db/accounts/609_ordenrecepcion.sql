-- Dock receiving orders: cls_MELVIFEN_Prc_OrdenRecepcion (table MELVIFEN_OrdenRecepcion; receipts: FHL_OrdenEntrada.ID_IncidenciaOrdenRecepcion).

-- @Tipo 1 = load one (by id or ticket), 2 = save (new when the id is 0: ticket ORE<id>), 3 = list all.
-- @Error / @ErrorDes arrive as NULL; the save answers Error, ErrorDes, ID_OrdenRecepcion, ID_Incidencia.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenRecepcionCab;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenRecepcionCab(IN Tipo INT, IN ID_OrdenRecepcion VARCHAR(20), IN ID_Incidencia VARCHAR(30), IN ID_Procedimiento VARCHAR(20),
  IN ID_Estatus VARCHAR(20), IN ID_Puerta INT, IN ID_PersonaResponsable INT, IN ID_PersonaMontacarguista INT, IN ID_VehiculoTipo INT,
  IN ID_PersonaUsuario VARCHAR(20), IN ID_Transportista VARCHAR(20), IN Ore_Operador VARCHAR(150), IN Ore_Referencia VARCHAR(100),
  IN Ore_FechaLlegada VARCHAR(40), IN Ore_FechaDescarga VARCHAR(40), IN Ore_FechaDescargaTermino VARCHAR(40), IN Ore_NumECO VARCHAR(50), IN Ore_NumTractor VARCHAR(50),
  IN Ore_NumRemolque VARCHAR(50), IN Ore_NumPuerta VARCHAR(50), IN Ore_Observaciones VARCHAR(1000), IN Ore_TipoTransporte VARCHAR(100),
  IN Ore_PlacasUnidad VARCHAR(30), IN Ore_RevisionCheckList VARCHAR(10), IN Ore_EquipoSeguridad VARCHAR(10),
  IN Ore_RevisionExteriorUnidad VARCHAR(10), IN Ore_RevisionInteriorUnidad VARCHAR(10), IN Ore_ResponsableInspeccion VARCHAR(150),
  IN ID_Prioridad INT, IN Error INT, IN ErrorDes VARCHAR(250), IN MostrarLog INT, IN NumeroTracking VARCHAR(100))
BEGIN
  DECLARE vId INT DEFAULT NULLIF(CAST(NULLIF(ID_OrdenRecepcion, '') AS SIGNED), 0);
  IF Tipo = 1 THEN
    SELECT o.* FROM MELVIFEN_OrdenRecepcion o WHERE o.ID_OrdenRecepcion = vId OR (vId IS NULL AND o.ID_Incidencia = ID_Incidencia);
  ELSEIF Tipo = 3 THEN
    SELECT o.* FROM MELVIFEN_OrdenRecepcion o WHERE IFNULL(NumeroTracking, '') = '' OR o.NumeroTracking = NumeroTracking ORDER BY o.ID_OrdenRecepcion DESC;
  ELSEIF IFNULL(TRIM(Ore_Referencia), '') = '' THEN
    SELECT 1 AS Error, 'Falta la referencia.' AS ErrorDes, IFNULL(vId, 0) AS ID_OrdenRecepcion, ID_Incidencia AS ID_Incidencia;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO MELVIFEN_OrdenRecepcion (ID_Incidencia) VALUES (CONCAT('TMP', UUID_SHORT()));
      SET vId = LAST_INSERT_ID();
      UPDATE MELVIFEN_OrdenRecepcion o SET o.ID_Incidencia = IFNULL(NULLIF(ID_Incidencia, ''), CONCAT('ORE', LPAD(vId, 8, '0'))) WHERE o.ID_OrdenRecepcion = vId;
    END IF;
    UPDATE MELVIFEN_OrdenRecepcion o SET o.ID_Procedimiento = NULLIF(ID_Procedimiento, '0'), o.ID_Estatus = IFNULL(NULLIF(NULLIF(ID_Estatus, '0'), ''), o.ID_Estatus),
      o.ID_Puerta = ID_Puerta, o.ID_PersonaResponsable = ID_PersonaResponsable, o.ID_PersonaMontacarguista = ID_PersonaMontacarguista,
      o.ID_VehiculoTipo = ID_VehiculoTipo, o.ID_PersonaUsuario = ID_PersonaUsuario, o.ID_Transportista = NULLIF(ID_Transportista, '0'),
      o.ID_Prioridad = ID_Prioridad, o.Ore_Operador = Ore_Operador, o.Ore_Referencia = Ore_Referencia, o.Ore_FechaLlegada = Ore_FechaLlegada, o.Ore_FechaDescarga = Ore_FechaDescarga,
      o.Ore_FechaDescargaTermino = Ore_FechaDescargaTermino, o.NumeroTracking = IFNULL(NumeroTracking, o.NumeroTracking),
      o.Ore_NumECO = Ore_NumECO, o.Ore_NumTractor = Ore_NumTractor, o.Ore_NumRemolque = Ore_NumRemolque, o.Ore_NumPuerta = Ore_NumPuerta,
      o.Ore_Observaciones = Ore_Observaciones, o.Ore_TipoTransporte = Ore_TipoTransporte, o.Ore_PlacasUnidad = Ore_PlacasUnidad,
      o.Ore_RevisionCheckList = (Ore_RevisionCheckList IN ('1', 'True')), o.Ore_EquipoSeguridad = (Ore_EquipoSeguridad IN ('1', 'True')),
      o.Ore_RevisionExteriorUnidad = (Ore_RevisionExteriorUnidad IN ('1', 'True')), o.Ore_RevisionInteriorUnidad = (Ore_RevisionInteriorUnidad IN ('1', 'True')),
      o.Ore_ResponsableInspeccion = Ore_ResponsableInspeccion
    WHERE o.ID_OrdenRecepcion = vId;
    SELECT 0 AS Error, 'Orden guardada.' AS ErrorDes, o.ID_OrdenRecepcion, o.ID_Incidencia FROM MELVIFEN_OrdenRecepcion o WHERE o.ID_OrdenRecepcion = vId;
  END IF;
END //
DELIMITER ;

-- ConsultaMntRecepcion / Consulta_OrdenRecepcion_SinEntrada: receiving orders by date (dd/MM/yyyy text or yyyyMMdd HH:mm), status,
-- tickets; with their receipt (ID_Incidencia_OE) when there is one; Muestra_Todo 0 = only those without a receipt.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Mnt_OrdenRecepcion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Mnt_OrdenRecepcion(IN Tipo INT, IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40), IN Color VARCHAR(30),
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN ID_Incidencia_OE VARCHAR(30), IN ID_Incidencia_OR VARCHAR(30), IN ID_Estatus_OR INT, IN Muestra_Todo INT)
BEGIN
  SELECT r.ID_OrdenRecepcion, r.ID_Incidencia AS ID_Incidencia_OR, r.Ore_Referencia, r.ID_Estatus AS ID_Estatus_OR, r.Ore_FechaLlegada,
         e.ID_Incidencia AS ID_Incidencia_OE, e.ID_Estatus, r.Ore_FechaRegistro
  FROM MELVIFEN_OrdenRecepcion r LEFT JOIN FHL_OrdenEntrada e ON e.ID_IncidenciaOrdenRecepcion = r.ID_Incidencia
  WHERE (fn_FHL_FechaTexto(FechaInicio) IS NULL OR r.Ore_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR r.Ore_FechaRegistro < fn_FHL_FechaTexto(FechaTermino) + INTERVAL IF(LENGTH(FechaTermino) <= 10, 1440, 1) MINUTE)
    AND (IFNULL(ID_Incidencia_OR, '') = '' OR r.ID_Incidencia = ID_Incidencia_OR)
    AND (IFNULL(ID_Incidencia_OE, '') = '' OR e.ID_Incidencia = ID_Incidencia_OE)
    AND (IFNULL(ID_Estatus_OR, 0) = 0 OR r.ID_Estatus = ID_Estatus_OR)
    AND (IFNULL(ID_Estatus, 0) <= 0 OR e.ID_Estatus = ID_Estatus)
    AND (Muestra_Todo IS NULL OR Muestra_Todo <> 0 OR e.ID_OrdenEntrada IS NULL)
  ORDER BY r.ID_OrdenRecepcion DESC;
END //
DELIMITER ;
