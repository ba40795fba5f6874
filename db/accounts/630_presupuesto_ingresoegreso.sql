-- A date helper; budget allocation (clsMELVIFEN_Prc_AsignacionPresupuesto);
-- income/expense of a ticket and the billing reports (clsMELVIFEN_Prc_IngresoEgreso, clsMELVIFEN_RegistroIngresoEgreso).

-- 'yyyyMMdd', 'yyyyMMdd HH:mm[:ss[.fff]]' or 'dd/MM/yyyy[ HH:mm]' -> DATETIME; '' / NULL / year 1 ('00010101') -> NULL.
DROP FUNCTION IF EXISTS fn_MELVIFEN_PrcTextoAFecha;
DELIMITER //
CREATE FUNCTION fn_MELVIFEN_PrcTextoAFecha(v VARCHAR(40)) RETURNS DATETIME DETERMINISTIC
BEGIN
  DECLARE d DATETIME;
  SET v = NULLIF(TRIM(v), '');
  IF v IS NULL THEN RETURN NULL; END IF;
  IF v LIKE '%/%' THEN
    SET d = STR_TO_DATE(v, IF(LENGTH(v) > 10, '%d/%m/%Y %H:%i', '%d/%m/%Y'));
  ELSE
    SET d = STR_TO_DATE(RPAD(REPLACE(REPLACE(SUBSTRING_INDEX(v, '.', 1), ' ', ''), ':', ''), 14, '0'), '%Y%m%d%H%i%s');
  END IF;
  RETURN IF(YEAR(d) < 1753, NULL, d);
END //
DELIMITER ;

-- Load one allocation:  EXEC sp_MELVIFEN_AsignacionPresupuestoConsulta <id>
-- List:                 EXEC ... 0,<procedimiento>,<monto>,<familia>,<tipo>,<vehiculo>,'yyyyMMdd','yyyyMMdd'
--                       (0 = any; allocations that overlap the date range)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_AsignacionPresupuestoConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_AsignacionPresupuestoConsulta(
  IN ID_AsignacionPresupuesto INT, IN ID_Procedimiento INT, IN Apr_MontoAsignado DECIMAL(18,4),
  IN ID_VehiculoFamilia INT, IN ID_VehiculoTipo INT, IN ID_Vehiculo INT,
  IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30))
BEGIN
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaTermino);
  SELECT a.ID_AsignacionPresupuesto, a.ID_PersonaUsuario, a.ID_VehiculoFamilia, a.ID_VehiculoTipo, a.ID_Vehiculo,
         a.ID_Procedimiento, a.ID_Estatus, a.Apr_FechaInicio, a.Apr_FechaTermino, a.Apr_MontoAsignado
  FROM MELVIFEN_AsignacionPresupuesto a
  WHERE (IFNULL(ID_AsignacionPresupuesto, 0) > 0 AND a.ID_AsignacionPresupuesto = ID_AsignacionPresupuesto)
     OR (IFNULL(ID_AsignacionPresupuesto, 0) <= 0
         AND (IFNULL(ID_Procedimiento, 0) = 0 OR a.ID_Procedimiento = ID_Procedimiento)
         AND (IFNULL(Apr_MontoAsignado, 0) = 0 OR a.Apr_MontoAsignado = Apr_MontoAsignado)
         AND (IFNULL(ID_VehiculoFamilia, 0) = 0 OR a.ID_VehiculoFamilia = ID_VehiculoFamilia)
         AND (IFNULL(ID_VehiculoTipo, 0) = 0 OR a.ID_VehiculoTipo = ID_VehiculoTipo)
         AND (IFNULL(ID_Vehiculo, 0) = 0 OR a.ID_Vehiculo = ID_Vehiculo)
         AND (vIni IS NULL OR a.Apr_FechaTermino >= DATE(vIni))
         AND (vFin IS NULL OR a.Apr_FechaInicio <= DATE(vFin)))
  ORDER BY a.ID_AsignacionPresupuesto;
END //
DELIMITER ;

-- Save (id 0 = new):  EXEC sp_MELVIFEN_AsignacionPresupuestoEdit id, estatus, procedimiento, usuario, 'ini', 'fin', monto, familia, tipo, vehiculo
-- Status change:      EXEC ... id, estatus    (estatus 3 deletes the allocation)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_AsignacionPresupuestoEdit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_AsignacionPresupuestoEdit(
  IN ID_AsignacionPresupuesto INT, IN ID_Estatus INT, IN ID_Procedimiento INT, IN ID_PersonaUsuario INT,
  IN Apr_FechaInicio VARCHAR(30), IN Apr_FechaTermino VARCHAR(30), IN Apr_MontoAsignado DECIMAL(18,4),
  IN ID_VehiculoFamilia INT, IN ID_VehiculoTipo INT, IN ID_Vehiculo INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_AsignacionPresupuesto, 0);
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(Apr_FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(Apr_FechaTermino);
  IF vId > 0 AND NOT EXISTS (SELECT 1 FROM MELVIFEN_AsignacionPresupuesto a WHERE a.ID_AsignacionPresupuesto = vId) THEN
    SELECT 1 AS Error, 'La asignación de presupuesto no existe.' AS ErrorDesc, vId AS ID_AsignacionPresupuesto; LEAVE proc;
  END IF;
  IF ID_Procedimiento IS NULL THEN                       -- status change / delete
    IF vId <= 0 THEN SELECT 1 AS Error, 'Falta la asignación de presupuesto.' AS ErrorDesc, 0 AS ID_AsignacionPresupuesto; LEAVE proc; END IF;
    IF ID_Estatus = 3 THEN
      DELETE FROM MELVIFEN_AsignacionPresupuesto WHERE MELVIFEN_AsignacionPresupuesto.ID_AsignacionPresupuesto = vId;
    ELSE
      UPDATE MELVIFEN_AsignacionPresupuesto a SET a.ID_Estatus = ID_Estatus WHERE a.ID_AsignacionPresupuesto = vId;
    END IF;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_AsignacionPresupuesto; LEAVE proc;
  END IF;
  IF IFNULL(ID_Procedimiento, 0) <= 0 OR vIni IS NULL OR vFin IS NULL OR vFin < vIni OR IFNULL(Apr_MontoAsignado, 0) <= 0 THEN
    SELECT 1 AS Error, 'Faltan el procedimiento, el monto o un periodo válido.' AS ErrorDesc, vId AS ID_AsignacionPresupuesto; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_AsignacionPresupuesto (ID_Estatus, ID_Procedimiento, ID_PersonaUsuario, ID_VehiculoFamilia, ID_VehiculoTipo,
      ID_Vehiculo, Apr_FechaInicio, Apr_FechaTermino, Apr_MontoAsignado)
    VALUES (IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_Procedimiento, ID_PersonaUsuario, IFNULL(ID_VehiculoFamilia, 0),
      IFNULL(ID_VehiculoTipo, 0), IFNULL(ID_Vehiculo, 0), vIni, vFin, Apr_MontoAsignado);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_AsignacionPresupuesto a SET a.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, a.ID_Estatus),
      a.ID_Procedimiento = ID_Procedimiento, a.ID_PersonaUsuario = ID_PersonaUsuario, a.ID_VehiculoFamilia = IFNULL(ID_VehiculoFamilia, 0),
      a.ID_VehiculoTipo = IFNULL(ID_VehiculoTipo, 0), a.ID_Vehiculo = IFNULL(ID_Vehiculo, 0), a.Apr_FechaInicio = vIni,
      a.Apr_FechaTermino = vFin, a.Apr_MontoAsignado = Apr_MontoAsignado
    WHERE a.ID_AsignacionPresupuesto = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_AsignacionPresupuesto;
END //
DELIMITER ;

-- Income/expense lines of a ticket (not the inactive ones, status 2); NULL ticket = all, NULL id = all.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IngresoEgresoConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IngresoEgresoConsulta(IN ID_Incidencia VARCHAR(30), IN ID_IngresoEgreso INT)
BEGIN
  SELECT ie.*, t.Iet_Descripcion
  FROM MELVIFEN_IngresoEgreso ie LEFT JOIN MELVIFEN_IngresoEgresoTipo t ON t.ID_IngresoEgresoTipo = ie.ID_IngresoEgresoTipo
  WHERE ie.ID_Estatus <> 2
    AND (NULLIF(ID_Incidencia, '') IS NULL OR ie.ID_Incidencia = ID_Incidencia)
    AND (IFNULL(ID_IngresoEgreso, 0) <= 0 OR ie.ID_IngresoEgreso = ID_IngresoEgreso)
  ORDER BY ie.ID_IngresoEgreso;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_IngresoEgresoConsultaInactivos;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IngresoEgresoConsultaInactivos(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT ie.* FROM MELVIFEN_IngresoEgreso ie
  WHERE ie.ID_Estatus = 2 AND (NULLIF(ID_Incidencia, '') IS NULL OR ie.ID_Incidencia = ID_Incidencia)
  ORDER BY ie.ID_IngresoEgreso;
END //
DELIMITER ;

-- The ticket's own data and its income/expense totals.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IncidenciaInfo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IncidenciaInfo(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT i.ID_Incidencia, i.ID_PersonaEntidad, i.ID_Proceso, i.ID_EntidadNegocio, i.ID_Estatus, i.Inc_Referencia, i.Inc_FechaRegistro,
         (SELECT IFNULL(SUM(ie.Ieg_Importe), 0) FROM MELVIFEN_IngresoEgreso ie WHERE ie.ID_Incidencia = i.ID_Incidencia AND ie.ID_Estatus <> 2) AS Importe
  FROM MELVIFEN_Incidencia i
  WHERE NULLIF(ID_Incidencia, '') IS NULL OR i.ID_Incidencia = ID_Incidencia;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_IngresoEgresoTipoConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IngresoEgresoTipoConsulta()
BEGIN
  SELECT ID_IngresoEgresoTipo, Iet_Descripcion FROM MELVIFEN_IngresoEgresoTipo ORDER BY ID_IngresoEgresoTipo;
END //
DELIMITER ;

-- Save one line: @Id_IngresoEgreso 0 = new (ticket and concept required). On an update only the values sent
-- change, and amounts of 0 leave the stored ones (clsFHL_Ax_Gasto records the AX send with the amounts unset).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IngresoEgreso;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IngresoEgreso(
  IN Id_IngresoEgreso INT, IN Id_Incidencia VARCHAR(30), IN Id_PersonaRegistra INT, IN Id_PersonaAutoriza INT,
  IN ID_Concepto INT, IN ID_Estatus INT, IN Ieg_Documento VARCHAR(100), IN Ieg_Cantidad INT,
  IN Ieg_PrecioUnitario DECIMAL(18,2), IN Ieg_Importe DECIMAL(18,2), IN Ieg_ImporteConIva DECIMAL(18,2), IN Ieg_Iva DECIMAL(18,2),
  IN Ieg_FechaGasto VARCHAR(30), IN Ieg_FechaAutorizacion VARCHAR(30), IN Id_IngresoEgresoTipo INT, IN ID_EntidadNegocio INT,
  IN ID_EstatusRegistro INT, IN Ieg_IvaUnitario DECIMAL(18,2), IN ID_GrupoImpuesto INT, IN ID_Moneda INT, IN Ieg_MesAplicacion INT,
  IN Ieg_AxConsecutivoPV BIGINT, IN Ieg_AxNoInventario BIGINT, IN Ieg_AxNoLinea INT, IN Ieg_AxSigAsiento BIGINT, IN Ieg_AxRecID BIGINT,
  IN Ieg_FechaEnvioAxapta VARCHAR(30), IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30), IN Ieg_AxRecIDPadre BIGINT,
  IN Ieg_FolioGasto VARCHAR(50), IN ID_PersonaEntidad INT, IN Ieg_MontoSolicitado DECIMAL(18,2), IN ID_Empresa INT,
  IN ID_EntidadCuentaContable INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(Id_IngresoEgreso, 0);
  DECLARE vEnvio DATETIME(3) DEFAULT IF(NULLIF(TRIM(Ieg_FechaEnvioAxapta), '') IS NULL, NULL,
    STR_TO_DATE(TRIM(Ieg_FechaEnvioAxapta), IF(TRIM(Ieg_FechaEnvioAxapta) LIKE '%.%', '%Y%m%d %H:%i:%s.%f', '%Y%m%d %H:%i:%s')));
  IF vId = 0 THEN
    IF NULLIF(TRIM(Id_Incidencia), '') IS NULL OR ID_Concepto IS NULL THEN
      SELECT 1 AS Error, 'Faltan el ticket o el concepto.' AS ErrorDesc, 0 AS ID_IngresoEgreso; LEAVE proc;
    END IF;
    INSERT INTO MELVIFEN_IngresoEgreso (ID_Incidencia, ID_PersonaRegistra, ID_PersonaAutoriza, ID_Concepto, ID_Estatus, Ieg_Documento,
      Ieg_Cantidad, Ieg_PrecioUnitario, Ieg_Importe, Ieg_ImporteConIva, Ieg_Iva, Ieg_IvaUnitario, Ieg_FechaGasto, Ieg_FechaAutorizacion,
      ID_IngresoEgresoTipo, ID_EntidadNegocio, ID_EstatusRegistro, ID_GrupoImpuesto, ID_Moneda, Ieg_MesAplicacion, Ieg_AxConsecutivoPV,
      Ieg_AxNoInventario, Ieg_AxNoLinea, Ieg_AxSigAsiento, Ieg_AxRecID, Ieg_AxRecIDPadre, Ieg_FechaEnvioAxapta, Ieg_FolioGasto,
      ID_PersonaEntidad, Ieg_MontoSolicitado, ID_Empresa, ID_EntidadCuentaContable)
    VALUES (TRIM(Id_Incidencia), Id_PersonaRegistra, Id_PersonaAutoriza, ID_Concepto, IFNULL(ID_Estatus, 1), Ieg_Documento,
      IFNULL(Ieg_Cantidad, 0), IFNULL(Ieg_PrecioUnitario, 0), IFNULL(Ieg_Importe, 0), IFNULL(Ieg_ImporteConIva, 0), IFNULL(Ieg_Iva, 0),
      IFNULL(Ieg_IvaUnitario, 0), fn_MELVIFEN_PrcTextoAFecha(Ieg_FechaGasto), fn_MELVIFEN_PrcTextoAFecha(Ieg_FechaAutorizacion),
      Id_IngresoEgresoTipo, ID_EntidadNegocio, ID_EstatusRegistro, ID_GrupoImpuesto, ID_Moneda, Ieg_MesAplicacion, Ieg_AxConsecutivoPV,
      Ieg_AxNoInventario, Ieg_AxNoLinea, Ieg_AxSigAsiento, Ieg_AxRecID, Ieg_AxRecIDPadre, vEnvio, Ieg_FolioGasto,
      ID_PersonaEntidad, IFNULL(Ieg_MontoSolicitado, 0), ID_Empresa, ID_EntidadCuentaContable);
    SET vId = LAST_INSERT_ID();
  ELSE
    IF NOT EXISTS (SELECT 1 FROM MELVIFEN_IngresoEgreso x WHERE x.ID_IngresoEgreso = vId) THEN
      SELECT 1 AS Error, 'El ingreso/egreso no existe.' AS ErrorDesc, vId AS ID_IngresoEgreso; LEAVE proc;
    END IF;
    UPDATE MELVIFEN_IngresoEgreso x SET
      x.ID_PersonaRegistra = IFNULL(Id_PersonaRegistra, x.ID_PersonaRegistra), x.ID_PersonaAutoriza = IFNULL(Id_PersonaAutoriza, x.ID_PersonaAutoriza),
      x.ID_Concepto = IFNULL(ID_Concepto, x.ID_Concepto), x.ID_Estatus = IFNULL(ID_Estatus, x.ID_Estatus),
      x.Ieg_Documento = IFNULL(Ieg_Documento, x.Ieg_Documento), x.Ieg_Cantidad = IFNULL(NULLIF(Ieg_Cantidad, 0), x.Ieg_Cantidad),
      x.Ieg_PrecioUnitario = IFNULL(NULLIF(Ieg_PrecioUnitario, 0), x.Ieg_PrecioUnitario), x.Ieg_Importe = IFNULL(NULLIF(Ieg_Importe, 0), x.Ieg_Importe),
      x.Ieg_ImporteConIva = IFNULL(NULLIF(Ieg_ImporteConIva, 0), x.Ieg_ImporteConIva), x.Ieg_Iva = IFNULL(NULLIF(Ieg_Iva, 0), x.Ieg_Iva),
      x.Ieg_IvaUnitario = IFNULL(NULLIF(Ieg_IvaUnitario, 0), x.Ieg_IvaUnitario),
      x.Ieg_FechaGasto = IFNULL(fn_MELVIFEN_PrcTextoAFecha(Ieg_FechaGasto), x.Ieg_FechaGasto),
      x.Ieg_FechaAutorizacion = IFNULL(fn_MELVIFEN_PrcTextoAFecha(Ieg_FechaAutorizacion), x.Ieg_FechaAutorizacion),
      x.ID_IngresoEgresoTipo = IFNULL(Id_IngresoEgresoTipo, x.ID_IngresoEgresoTipo), x.ID_EntidadNegocio = IFNULL(ID_EntidadNegocio, x.ID_EntidadNegocio),
      x.ID_EstatusRegistro = IFNULL(ID_EstatusRegistro, x.ID_EstatusRegistro), x.ID_GrupoImpuesto = IFNULL(ID_GrupoImpuesto, x.ID_GrupoImpuesto),
      x.ID_Moneda = IFNULL(ID_Moneda, x.ID_Moneda), x.Ieg_MesAplicacion = IFNULL(Ieg_MesAplicacion, x.Ieg_MesAplicacion),
      x.Ieg_AxConsecutivoPV = IFNULL(Ieg_AxConsecutivoPV, x.Ieg_AxConsecutivoPV), x.Ieg_AxNoInventario = IFNULL(Ieg_AxNoInventario, x.Ieg_AxNoInventario),
      x.Ieg_AxNoLinea = IFNULL(Ieg_AxNoLinea, x.Ieg_AxNoLinea), x.Ieg_AxSigAsiento = IFNULL(Ieg_AxSigAsiento, x.Ieg_AxSigAsiento),
      x.Ieg_AxRecID = IFNULL(Ieg_AxRecID, x.Ieg_AxRecID), x.Ieg_AxRecIDPadre = IFNULL(Ieg_AxRecIDPadre, x.Ieg_AxRecIDPadre),
      x.Ieg_FechaEnvioAxapta = IFNULL(vEnvio, x.Ieg_FechaEnvioAxapta), x.Ieg_FolioGasto = IFNULL(Ieg_FolioGasto, x.Ieg_FolioGasto),
      x.ID_PersonaEntidad = IFNULL(ID_PersonaEntidad, x.ID_PersonaEntidad),
      x.Ieg_MontoSolicitado = IFNULL(NULLIF(Ieg_MontoSolicitado, 0), x.Ieg_MontoSolicitado),
      x.ID_Empresa = IFNULL(ID_Empresa, x.ID_Empresa), x.ID_EntidadCuentaContable = IFNULL(ID_EntidadCuentaContable, x.ID_EntidadCuentaContable)
    WHERE x.ID_IngresoEgreso = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_IngresoEgreso;
END //
DELIMITER ;

-- Exec ActualizaEstatusIngresoEgreso id,'ticket',estatus
DROP PROCEDURE IF EXISTS ActualizaEstatusIngresoEgreso;
DELIMITER //
CREATE PROCEDURE ActualizaEstatusIngresoEgreso(IN ID_IngresoEgreso INT, IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT)
BEGIN
  UPDATE MELVIFEN_IngresoEgreso x SET x.ID_Estatus = ID_Estatus
  WHERE x.ID_IngresoEgreso = ID_IngresoEgreso AND (NULLIF(TRIM(ID_Incidencia), '') IS NULL OR x.ID_Incidencia = TRIM(ID_Incidencia));
  IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM MELVIFEN_IngresoEgreso x WHERE x.ID_IngresoEgreso = ID_IngresoEgreso
                                     AND (NULLIF(TRIM(ID_Incidencia), '') IS NULL OR x.ID_Incidencia = TRIM(ID_Incidencia))) THEN
    SELECT 1 AS Error, 'El ingreso/egreso no existe en el ticket.' AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Exec sp_MELVIFEN_ActualizaAxIngresoEgreso id, consecutivoPV, noInventario, noLinea, sigAsiento
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ActualizaAxIngresoEgreso;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ActualizaAxIngresoEgreso(IN ID_IngresoEgreso INT, IN Ieg_AxConsecutivoPV BIGINT,
  IN Ieg_AxNoInventario BIGINT, IN Ieg_AxNoLinea INT, IN Ieg_AxSigAsiento BIGINT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_IngresoEgreso x WHERE x.ID_IngresoEgreso = ID_IngresoEgreso) THEN
    SELECT 1 AS Error, 'El ingreso/egreso no existe.' AS ErrorDesc;
  ELSE
    UPDATE MELVIFEN_IngresoEgreso x SET x.Ieg_AxConsecutivoPV = Ieg_AxConsecutivoPV, x.Ieg_AxNoInventario = Ieg_AxNoInventario,
      x.Ieg_AxNoLinea = Ieg_AxNoLinea, x.Ieg_AxSigAsiento = Ieg_AxSigAsiento
    WHERE x.ID_IngresoEgreso = ID_IngresoEgreso;
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Lines not yet sent to AX, registered in the range; estatus 0 = any, referencia '' = any ticket reference.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PrcPedidoVentaConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PrcPedidoVentaConsulta(IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30), IN ID_Estatus INT, IN Referencia VARCHAR(100))
BEGIN
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaTermino);
  SELECT ie.ID_IngresoEgreso, ie.ID_Incidencia, i.Inc_Referencia, ie.ID_Concepto, ie.ID_Estatus, ie.Ieg_Cantidad, ie.Ieg_Importe,
         ie.Ieg_ImporteConIva, ie.Ieg_FechaRegistro
  FROM MELVIFEN_IngresoEgreso ie LEFT JOIN MELVIFEN_Incidencia i ON i.ID_Incidencia = ie.ID_Incidencia
  WHERE ie.Ieg_FechaEnvioAxapta IS NULL AND ie.ID_Estatus <> 2
    AND (vIni IS NULL OR ie.Ieg_FechaRegistro >= vIni) AND (vFin IS NULL OR ie.Ieg_FechaRegistro <= vFin)
    AND (IFNULL(ID_Estatus, 0) <= 0 OR ie.ID_Estatus = ID_Estatus)
    AND (NULLIF(TRIM(Referencia), '') IS NULL OR i.Inc_Referencia = TRIM(Referencia))
  ORDER BY ie.ID_IngresoEgreso;
END //
DELIMITER ;

-- Charges to send to the accounts: @ID_Reporte 1 calculation (the lines), 2 report (lines with the ticket), 3 grouped by ticket.
-- '' / NULL / 0 = no filter. Also called as  Exec sp_MELVIFEN_FacturacionEnvioCuentas 1,'ticket'.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_FacturacionEnvioCuentas;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_FacturacionEnvioCuentas(IN ID_Reporte INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaRegistra INT,
  IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30), IN ID_Estatus INT, IN Referencia VARCHAR(100),
  IN ID_EntidadNegocioFiltro INT, IN ID_PersonaEntidad INT)
BEGIN
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaTermino);
  DROP TEMPORARY TABLE IF EXISTS tmp_FacturacionEnvio;
  CREATE TEMPORARY TABLE tmp_FacturacionEnvio AS
    SELECT ie.ID_IngresoEgreso, ie.ID_Incidencia, i.Inc_Referencia, ie.ID_Concepto, ie.ID_IngresoEgresoTipo, ie.ID_Estatus,
           ie.Ieg_Cantidad, ie.Ieg_PrecioUnitario, ie.Ieg_Importe, ie.Ieg_Iva, ie.Ieg_ImporteConIva, ie.Ieg_FechaRegistro, ie.Ieg_FechaEnvioAxapta
    FROM MELVIFEN_IngresoEgreso ie LEFT JOIN MELVIFEN_Incidencia i ON i.ID_Incidencia = ie.ID_Incidencia
    WHERE ie.ID_Estatus <> 2
      AND (NULLIF(TRIM(ID_Incidencia), '') IS NULL OR ie.ID_Incidencia = TRIM(ID_Incidencia))
      AND (IFNULL(ID_PersonaRegistra, 0) <= 0 OR ie.ID_PersonaRegistra = ID_PersonaRegistra)
      AND (vIni IS NULL OR ie.Ieg_FechaRegistro >= vIni) AND (vFin IS NULL OR ie.Ieg_FechaRegistro <= vFin)
      AND (IFNULL(ID_Estatus, 0) <= 0 OR ie.ID_Estatus = ID_Estatus)
      AND (NULLIF(TRIM(Referencia), '') IS NULL OR i.Inc_Referencia = TRIM(Referencia))
      AND (IFNULL(ID_PersonaEntidad, 0) <= 0 OR ie.ID_PersonaEntidad = ID_PersonaEntidad OR i.ID_PersonaEntidad = ID_PersonaEntidad)
      AND (ID_EntidadNegocioFiltro IS NULL OR ie.ID_EntidadNegocio = ID_EntidadNegocioFiltro);
  IF IFNULL(ID_Reporte, 1) = 3 THEN
    SELECT t.ID_Incidencia, MAX(t.Inc_Referencia) AS Inc_Referencia, COUNT(*) AS Partidas, SUM(t.Ieg_Importe) AS Ieg_Importe,
           SUM(t.Ieg_Iva) AS Ieg_Iva, SUM(t.Ieg_ImporteConIva) AS Ieg_ImporteConIva
    FROM tmp_FacturacionEnvio t GROUP BY t.ID_Incidencia ORDER BY t.ID_Incidencia;
  ELSE
    SELECT * FROM tmp_FacturacionEnvio t ORDER BY t.ID_Incidencia, t.ID_IngresoEgreso;
  END IF;
  -- the billing calculation (report 1, clsMELVIFEN_Prc_Facturacion.GeneraCalculo) reads its result from the last table
  IF IFNULL(ID_Reporte, 1) = 1 THEN
    SELECT 0 AS Error, CONCAT((SELECT COUNT(*) FROM tmp_FacturacionEnvio), ' partidas calculadas') AS ErrorDesc;
  END IF;
  DROP TEMPORARY TABLE tmp_FacturacionEnvio;
END //
DELIMITER ;

-- Standard billing report: the lines with their ticket (NULL = no filter).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RTP_Facturacion_Std;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RTP_Facturacion_Std(IN ID_Incidencia VARCHAR(30), IN ID_PersonaRegistra INT, IN FechaInicio VARCHAR(30),
  IN FechaTermino VARCHAR(30), IN ID_Estatus INT, IN Referencia VARCHAR(100), IN ID_PersonaEntidad INT)
BEGIN
  CALL sp_MELVIFEN_FacturacionEnvioCuentas(2, ID_Incidencia, ID_PersonaRegistra, FechaInicio, FechaTermino, ID_Estatus, Referencia, NULL, ID_PersonaEntidad);
END //
DELIMITER ;

-- Import vs billing: each ticket with that reference registered in the range and what was billed on it.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RPT_ImportacionFacturacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RPT_ImportacionFacturacion(IN Referencia VARCHAR(100), IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30))
BEGIN
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaInicio);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaTermino);
  SELECT i.ID_Incidencia, i.Inc_Referencia, i.Inc_FechaRegistro,
         (SELECT COUNT(*) FROM MELVIFEN_IngresoEgreso ie WHERE ie.ID_Incidencia = i.ID_Incidencia AND ie.ID_Estatus <> 2) AS Partidas,
         (SELECT IFNULL(SUM(ie.Ieg_Importe), 0) FROM MELVIFEN_IngresoEgreso ie WHERE ie.ID_Incidencia = i.ID_Incidencia AND ie.ID_Estatus <> 2) AS Facturado
  FROM MELVIFEN_Incidencia i
  WHERE (NULLIF(TRIM(Referencia), '') IS NULL OR i.Inc_Referencia = TRIM(Referencia))
    AND (vIni IS NULL OR i.Inc_FechaRegistro >= vIni) AND (vFin IS NULL OR i.Inc_FechaRegistro <= vFin)
  ORDER BY i.ID_Incidencia;
END //
DELIMITER ;
