-- Vehicle service orders: clsFHL_Prc_OrdenServicioVehicular (table FHL_OrdenServicioVehicular).

-- CargaOrdenServicioVehicular and the "service scheduled" notice (only @ID_Incidencia): the orders with the notice's columns
-- (ECO, Vit_Descripcion, PersonaOperador, Pro_Nombre, Osv_FechaInicio, Osv_FechaEstimadaTerminoVehiculo).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenServicioVehicularCab;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenServicioVehicularCab(IN ID_OrdenServicioVehicular INT, IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT,
  IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40), IN Referencia VARCHAR(100), IN SoloMantto INT, IN ID_Vehiculo INT)
BEGIN
  SELECT s.*, IFNULL(v.Vit_VECO, CAST(s.ID_Vehiculo AS CHAR)) AS ECO, IFNULL(v.Vit_Descripcion, '') AS Vit_Descripcion,
         IFNULL(CAST(s.ID_PersonaOperador AS CHAR), '') AS PersonaOperador, IFNULL(p.Pro_Nombre, '') AS Pro_Nombre
  FROM FHL_OrdenServicioVehicular s
  LEFT JOIN MELVIFEN_Vehiculo v ON v.ID_Vehiculo = s.ID_Vehiculo
  LEFT JOIN FHL_Procedimiento p ON p.ID_Procedimiento = s.ID_Procedimiento
  WHERE (ID_OrdenServicioVehicular IS NULL OR s.ID_OrdenServicioVehicular = ID_OrdenServicioVehicular)
    AND (ID_Incidencia IS NULL OR s.ID_Incidencia = ID_Incidencia)
    AND (ID_Estatus IS NULL OR s.ID_Estatus = ID_Estatus)
    AND (fn_FHL_FechaTexto(FechaInicio) IS NULL OR s.Osv_FechaInicio >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR s.Osv_FechaInicio <= fn_FHL_FechaTexto(FechaTermino))
    AND (Referencia IS NULL OR s.Osv_Documento LIKE CONCAT('%', Referencia, '%') OR s.ID_Incidencia = Referencia)
    AND (IFNULL(SoloMantto, 0) = 0 OR s.ID_Estatus IN (1, 2))
    AND (ID_Vehiculo IS NULL OR s.ID_Vehiculo = ID_Vehiculo)
  ORDER BY s.ID_OrdenServicioVehicular DESC;
END //
DELIMITER ;

-- GuardarServicioVehicular: new when the id is NULL (ticket OSV<id>). Needs the vehicle and the start; the end cannot come before it.
-- Returns Error, ErrorDesc, ID_OrdenServicioVehicular, ID_Incidencia.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenServicioVehicularCabEdit;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenServicioVehicularCabEdit(IN ID_OrdenServicioVehicular INT, IN ID_Incidencia VARCHAR(30), IN ID_Vehiculo INT,
  IN ID_Procedimiento INT, IN ID_PersonaUsuariuo INT, IN ID_EntidadNegocioProveedor INT, IN ID_Moneda INT, IN ID_PersonaOperador INT,
  IN ID_Estatus INT, IN Osv_ContactoProveedor VARCHAR(150), IN Osv_FechaInicio VARCHAR(40), IN Osv_FechaTermino VARCHAR(40),
  IN Osv_FechaEstimadaTerminoVehiculo VARCHAR(40), IN Osv_FechaEstimadaTerminoOperador VARCHAR(40), IN Osv_Documento VARCHAR(100),
  IN Osv_Importe DECIMAL(18,2), IN Osv_ImporteIVA DECIMAL(18,2), IN Osv_Kilometraje INT, IN Inc_Notas VARCHAR(1000), IN ID_PersonaEntidad INT,
  IN ID_NivelCombustible INT, IN Osv_TrabajoARealizar VARCHAR(1000), IN Osv_PreAprobar INT, IN ID_MotivoOrdServVehicular INT)
BEGIN
  DECLARE vId INT DEFAULT ID_OrdenServicioVehicular;
  IF vId IS NULL AND ID_Incidencia IS NOT NULL THEN
    SELECT s.ID_OrdenServicioVehicular INTO vId FROM FHL_OrdenServicioVehicular s WHERE s.ID_Incidencia = ID_Incidencia;
  END IF;
  IF ID_Vehiculo IS NULL OR fn_FHL_FechaTexto(Osv_FechaInicio) IS NULL THEN
    SELECT 1 AS Error, 'Faltan el vehículo o la fecha de inicio.' AS ErrorDesc, IFNULL(vId, 0) AS ID_OrdenServicioVehicular, ID_Incidencia AS ID_Incidencia;
  ELSEIF fn_FHL_FechaTexto(Osv_FechaTermino) < fn_FHL_FechaTexto(Osv_FechaInicio) THEN
    SELECT 2 AS Error, 'La fecha de término es anterior a la de inicio.' AS ErrorDesc, IFNULL(vId, 0) AS ID_OrdenServicioVehicular, ID_Incidencia AS ID_Incidencia;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_OrdenServicioVehicular (ID_Incidencia) VALUES (CONCAT('TMP', UUID_SHORT()));
      SET vId = LAST_INSERT_ID();
      UPDATE FHL_OrdenServicioVehicular s SET s.ID_Incidencia = IFNULL(ID_Incidencia, CONCAT('OSV', LPAD(vId, 8, '0'))) WHERE s.ID_OrdenServicioVehicular = vId;
    END IF;
    UPDATE FHL_OrdenServicioVehicular s SET s.ID_Vehiculo = ID_Vehiculo, s.ID_Procedimiento = ID_Procedimiento, s.ID_PersonaUsuario = ID_PersonaUsuariuo,
      s.ID_EntidadNegocioProveedor = ID_EntidadNegocioProveedor, s.ID_Moneda = ID_Moneda, s.ID_PersonaOperador = ID_PersonaOperador,
      s.ID_Estatus = IFNULL(ID_Estatus, s.ID_Estatus), s.Osv_ContactoProveedor = Osv_ContactoProveedor,
      s.Osv_FechaInicio = fn_FHL_FechaTexto(Osv_FechaInicio), s.Osv_FechaTermino = fn_FHL_FechaTexto(Osv_FechaTermino),
      s.Osv_FechaEstimadaTerminoVehiculo = fn_FHL_FechaTexto(Osv_FechaEstimadaTerminoVehiculo),
      s.Osv_FechaEstimadaTerminoOperador = fn_FHL_FechaTexto(Osv_FechaEstimadaTerminoOperador), s.Osv_Documento = Osv_Documento,
      s.Osv_Importe = Osv_Importe, s.Osv_ImporteIVA = Osv_ImporteIVA, s.Osv_Kilometraje = Osv_Kilometraje, s.Inc_Notas = Inc_Notas,
      s.ID_PersonaEntidad = ID_PersonaEntidad, s.ID_NivelCombustible = ID_NivelCombustible, s.Osv_TrabajoARealizar = Osv_TrabajoARealizar,
      s.Osv_PreAprobar = IFNULL(Osv_PreAprobar, 0), s.ID_MotivoOrdServVehicular = ID_MotivoOrdServVehicular
    WHERE s.ID_OrdenServicioVehicular = vId;
    SELECT 0 AS Error, 'Orden de servicio guardada.' AS ErrorDesc, s.ID_OrdenServicioVehicular, s.ID_Incidencia
    FROM FHL_OrdenServicioVehicular s WHERE s.ID_OrdenServicioVehicular = vId;
  END IF;
END //
DELIMITER ;

-- The vehicles whose type the procedure serves (FHL_ProcedimientoVehiculoTipo).
DROP PROCEDURE IF EXISTS sp_FHL_CargaComboVehiculoProcedimiento;
DELIMITER //
CREATE PROCEDURE sp_FHL_CargaComboVehiculoProcedimiento(IN ID_Procedimiento INT)
BEGIN
  SELECT v.ID_Vehiculo, v.Vit_VECO, v.Vit_Descripcion, v.Vit_Placas FROM MELVIFEN_Vehiculo v
  WHERE v.ID_VehiculoTipo IN (SELECT t.ID_VehiculoTipo FROM FHL_ProcedimientoVehiculoTipo t WHERE t.ID_Procedimiento = ID_Procedimiento)
  ORDER BY v.Vit_Descripcion;
END //
DELIMITER ;

-- VAT rates offered on a service order.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaIVA;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaIVA()
BEGIN
  SELECT 16 AS ID_IVA, '16%' AS Descripcion, 0.16 AS Tasa UNION ALL SELECT 8, '8%', 0.08 UNION ALL SELECT 0, '0%', 0.00;
END //
DELIMITER ;

-- The procedure's process steps (FH_ADS.FHL_ProcedimientoDetalle), in order.
DROP PROCEDURE IF EXISTS sp_FHL_CargaGridProcedimientoDetalle;
DELIMITER //
CREATE PROCEDURE sp_FHL_CargaGridProcedimientoDetalle(IN ID_Procedimiento INT)
BEGIN
  SELECT d.* FROM FH_ADS.FHL_ProcedimientoDetalle d WHERE d.ID_Procedimiento = ID_Procedimiento ORDER BY d.Det_Secuencia;
END //
DELIMITER ;
