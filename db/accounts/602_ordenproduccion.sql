-- Production orders: clsFHL_Prc_OrdenProduccion and clsFHL_Prc_OrdenProduccionTarima (run on their DataBase property).
-- Saves return one row Error / ErrorDesc (+ the ids). Order ID_Estatus 1 = captured, 2 = split, 3 = executing.

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccion(IN ID_OrdenProduccion INT, IN ID_Incidencia VARCHAR(30), IN ID_Procedimiento INT,
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN Opr_Referencia VARCHAR(100), IN Opr_FechaInicioProduccion VARCHAR(40),
  IN Opr_FechaTerminoProduccion VARCHAR(40), IN Opr_Observaciones VARCHAR(1000))
BEGIN
  DECLARE vId INT DEFAULT NULL;
  DECLARE vEst INT DEFAULT NULL;
  SELECT o.ID_OrdenProduccion, o.ID_Estatus INTO vId, vEst FROM FHL_OrdenProduccion o
  WHERE o.ID_OrdenProduccion = ID_OrdenProduccion OR (ID_OrdenProduccion IS NULL AND o.ID_Incidencia = ID_Incidencia);
  IF vEst > 1 THEN
    SELECT 1 AS Error, 'La orden de producción ya fue dividida o está en ejecución.' AS ErrorDesc, vId AS ID_OrdenProduccion, ID_Incidencia AS ID_Incidencia;
  ELSEIF IFNULL(TRIM(Opr_Referencia), '') = '' AND vId IS NULL THEN
    SELECT 2 AS Error, 'Falta la referencia de la orden de producción.' AS ErrorDesc, 0 AS ID_OrdenProduccion, '' AS ID_Incidencia;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_OrdenProduccion (ID_Incidencia) VALUES (IFNULL(NULLIF(ID_Incidencia, ''), CONCAT('TMP', UUID_SHORT())));
      SET vId = LAST_INSERT_ID();
      UPDATE FHL_OrdenProduccion o SET o.ID_Incidencia = CONCAT('OP', LPAD(vId, 8, '0')) WHERE o.ID_OrdenProduccion = vId AND o.ID_Incidencia LIKE 'TMP%';
    END IF;
    UPDATE FHL_OrdenProduccion o SET o.ID_Procedimiento = IFNULL(ID_Procedimiento, o.ID_Procedimiento),
      o.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, o.ID_PersonaUsuario), o.Opr_Referencia = IFNULL(Opr_Referencia, o.Opr_Referencia),
      o.Opr_FechaInicioProduccion = IFNULL(fn_FHL_FechaTexto(Opr_FechaInicioProduccion), o.Opr_FechaInicioProduccion),
      o.Opr_FechaTerminoProduccion = IFNULL(fn_FHL_FechaTexto(Opr_FechaTerminoProduccion), o.Opr_FechaTerminoProduccion),
      o.Opr_Observaciones = IFNULL(Opr_Observaciones, o.Opr_Observaciones)
    WHERE o.ID_OrdenProduccion = vId;
    SELECT 0 AS Error, 'Orden de producción guardada.' AS ErrorDesc, o.ID_OrdenProduccion, o.ID_Incidencia
    FROM FHL_OrdenProduccion o WHERE o.ID_OrdenProduccion = vId;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionDet;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionDet(IN ID_OrdenProduccionDetalle INT, IN ID_Incidencia VARCHAR(30), IN ID_Producto INT,
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN Opd_Cantidad INT, IN Opd_Gtin14Case VARCHAR(50), IN Opd_Gtin12 VARCHAR(50),
  IN Opd_PesoEnG VARCHAR(50), IN Opd_MuestreoEnLineaPorcentaje INT, IN Opd_MuestreoFueraLineaPorcentaje INT,
  IN Opd_MaximaDuracionLoteDias INT, IN Opd_PiezasPorPersonaPorDia INT, IN Opd_Unidades VARCHAR(50),
  IN Opd_ConsumerCommodity VARCHAR(100), IN Opd_CantidadCajas INT, IN Opd_FechaCaducidad VARCHAR(40))
BEGIN
  DECLARE vOp INT DEFAULT NULL;
  DECLARE vEst INT;
  DECLARE vId INT DEFAULT ID_OrdenProduccionDetalle;
  SELECT o.ID_OrdenProduccion, o.ID_Estatus INTO vOp, vEst FROM FHL_OrdenProduccion o WHERE o.ID_Incidencia = ID_Incidencia;
  IF vId IS NOT NULL AND vOp IS NULL THEN
    SELECT o.ID_OrdenProduccion, o.ID_Estatus INTO vOp, vEst FROM FHL_OrdenProduccion o
      JOIN FHL_OrdenProduccionDetalle d ON d.ID_OrdenProduccion = o.ID_OrdenProduccion WHERE d.ID_OrdenProduccionDetalle = vId;
  END IF;
  IF vOp IS NULL THEN
    SELECT 1 AS Error, 'No existe la orden de producción.' AS ErrorDesc, 0 AS ID_OrdenProduccionDetalle;
  ELSEIF vEst > 1 THEN
    SELECT 2 AS Error, 'La orden de producción ya fue dividida o está en ejecución.' AS ErrorDesc, 0 AS ID_OrdenProduccionDetalle;
  ELSEIF vId IS NULL AND (IFNULL(ID_Producto, 0) <= 0 OR IFNULL(Opd_Cantidad, 0) <= 0) THEN
    SELECT 3 AS Error, 'Faltan el producto o la cantidad.' AS ErrorDesc, 0 AS ID_OrdenProduccionDetalle;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_OrdenProduccionDetalle (ID_OrdenProduccion, ID_Incidencia, ID_Producto) SELECT vOp, o.ID_Incidencia, ID_Producto
      FROM FHL_OrdenProduccion o WHERE o.ID_OrdenProduccion = vOp;
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE FHL_OrdenProduccionDetalle d SET d.ID_Producto = IFNULL(ID_Producto, d.ID_Producto), d.ID_Estatus = IFNULL(ID_Estatus, d.ID_Estatus),
      d.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, d.ID_PersonaUsuario), d.Opd_Cantidad = IFNULL(Opd_Cantidad, d.Opd_Cantidad),
      d.Opd_CantidadCajas = IFNULL(Opd_CantidadCajas, d.Opd_CantidadCajas), d.Opd_Gtin14Case = IFNULL(Opd_Gtin14Case, d.Opd_Gtin14Case),
      d.Opd_Gtin12 = IFNULL(Opd_Gtin12, d.Opd_Gtin12), d.Opd_PesoEnG = IFNULL(Opd_PesoEnG, d.Opd_PesoEnG),
      d.Opd_MuestreoEnLineaPorcentaje = IFNULL(Opd_MuestreoEnLineaPorcentaje, d.Opd_MuestreoEnLineaPorcentaje),
      d.Opd_MuestreoFueraLineaPorcentaje = IFNULL(Opd_MuestreoFueraLineaPorcentaje, d.Opd_MuestreoFueraLineaPorcentaje),
      d.Opd_MaximaDuracionLoteDias = IFNULL(Opd_MaximaDuracionLoteDias, d.Opd_MaximaDuracionLoteDias),
      d.Opd_PiezasPorPersonaPorDia = IFNULL(Opd_PiezasPorPersonaPorDia, d.Opd_PiezasPorPersonaPorDia),
      d.Opd_Unidades = IFNULL(Opd_Unidades, d.Opd_Unidades), d.Opd_ConsumerCommodity = IFNULL(Opd_ConsumerCommodity, d.Opd_ConsumerCommodity),
      d.Opd_FechaCaducidad = IFNULL(Opd_FechaCaducidad, d.Opd_FechaCaducidad)
    WHERE d.ID_OrdenProduccionDetalle = vId;
    SELECT 0 AS Error, 'Detalle guardado.' AS ErrorDesc, vId AS ID_OrdenProduccionDetalle;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionSuministro;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionSuministro(IN ID_OrdenProduccionSuministro INT, IN ID_Incidencia VARCHAR(30), IN ID_Producto INT, IN ID_PersonaUsuario INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenProduccion o WHERE o.ID_Incidencia = ID_Incidencia) OR IFNULL(ID_Producto, 0) <= 0 THEN
    SELECT 1 AS Error, 'Faltan la orden de producción o el producto.' AS ErrorDesc, 0 AS ID_OrdenProduccionSuministro;
  ELSEIF ID_OrdenProduccionSuministro IS NULL THEN
    INSERT INTO FHL_OrdenProduccionSuministro (ID_Incidencia, ID_Producto, ID_PersonaUsuario) VALUES (ID_Incidencia, ID_Producto, ID_PersonaUsuario);
    SELECT 0 AS Error, 'Suministro guardado.' AS ErrorDesc, LAST_INSERT_ID() AS ID_OrdenProduccionSuministro;
  ELSE
    UPDATE FHL_OrdenProduccionSuministro s SET s.ID_Producto = ID_Producto, s.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE s.ID_OrdenProduccionSuministro = ID_OrdenProduccionSuministro;
    SELECT 0 AS Error, 'Suministro guardado.' AS ErrorDesc, ID_OrdenProduccionSuministro AS ID_OrdenProduccionSuministro;
  END IF;
END //
DELIMITER ;

-- A line's stations may not add up to more than 100 %.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionEstacionProduccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionEstacionProduccion(IN ID_OrdenProduccionEstacionProduccion INT, IN ID_OrdenProduccionDetalle INT,
  IN ID_EstacionProduccion INT, IN Ope_Porcentaje INT, IN Ope_CantidadTarimas INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vSuma INT DEFAULT 0;
  SELECT IFNULL(SUM(e.Ope_Porcentaje), 0) INTO vSuma FROM FHL_OrdenProduccionEstacionProduccion e
  WHERE e.ID_OrdenProduccionDetalle = ID_OrdenProduccionDetalle AND e.ID_OrdenProduccionEstacionProduccion <> IFNULL(ID_OrdenProduccionEstacionProduccion, 0);
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenProduccionDetalle d WHERE d.ID_OrdenProduccionDetalle = ID_OrdenProduccionDetalle) OR IFNULL(ID_EstacionProduccion, 0) <= 0 THEN
    SELECT 1 AS Error, 'Faltan el detalle de la orden o la estación.' AS ErrorDesc, 0 AS ID_OrdenProduccionEstacionProduccion;
  ELSEIF vSuma + IFNULL(Ope_Porcentaje, 0) > 100 THEN
    SELECT 2 AS Error, CONCAT('Las estaciones suman más del 100% (', vSuma + IFNULL(Ope_Porcentaje, 0), '%).') AS ErrorDesc, 0 AS ID_OrdenProduccionEstacionProduccion;
  ELSEIF ID_OrdenProduccionEstacionProduccion IS NULL THEN
    INSERT INTO FHL_OrdenProduccionEstacionProduccion (ID_OrdenProduccionDetalle, ID_EstacionProduccion, Ope_Porcentaje, Ope_CantidadTarimas, ID_PersonaUsuario)
    VALUES (ID_OrdenProduccionDetalle, ID_EstacionProduccion, IFNULL(Ope_Porcentaje, 0), IFNULL(Ope_CantidadTarimas, 1), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Estación asignada.' AS ErrorDesc, LAST_INSERT_ID() AS ID_OrdenProduccionEstacionProduccion;
  ELSE
    UPDATE FHL_OrdenProduccionEstacionProduccion e SET e.ID_EstacionProduccion = ID_EstacionProduccion, e.Ope_Porcentaje = IFNULL(Ope_Porcentaje, 0),
      e.Ope_CantidadTarimas = IFNULL(Ope_CantidadTarimas, 1), e.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE e.ID_OrdenProduccionEstacionProduccion = ID_OrdenProduccionEstacionProduccion;
    SELECT 0 AS Error, 'Estación asignada.' AS ErrorDesc, ID_OrdenProduccionEstacionProduccion AS ID_OrdenProduccionEstacionProduccion;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionDespejeLinea;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionDespejeLinea(IN ID_Incidencia VARCHAR(30), IN ID_DespejeLineaConcepto INT, IN Odl_FechaDespejeLinea VARCHAR(40), IN ID_PersonaUsuario INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenProduccion o WHERE o.ID_Incidencia = ID_Incidencia) OR IFNULL(ID_DespejeLineaConcepto, 0) <= 0 THEN
    SELECT 1 AS Error, 'Faltan la orden de producción o el concepto.' AS ErrorDesc;
  ELSE
    INSERT INTO FHL_OrdenProduccionDespejeLinea (ID_Incidencia, ID_DespejeLineaConcepto, Odl_FechaDespejeLinea, ID_PersonaUsuario)
    VALUES (ID_Incidencia, ID_DespejeLineaConcepto, IFNULL(fn_FHL_FechaTexto(Odl_FechaDespejeLinea), NOW()), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Despeje de línea guardado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionDespejeLineaEliminaSeleccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionDespejeLineaEliminaSeleccion(IN ID_Incidencia VARCHAR(30))
BEGIN
  DELETE l FROM FHL_OrdenProduccionDespejeLinea l WHERE l.ID_Incidencia = ID_Incidencia;
  SELECT 0 AS Error, CONCAT(ROW_COUNT(), ' concepto(s) eliminados.') AS ErrorDesc;
END //
DELIMITER ;

-- DivideOrdenDeProduccion: each station assignment makes its Ope_CantidadTarimas pallets (clave <ticket>-<n>), sharing
-- Opd_Cantidad * Ope_Porcentaje / 100. Refused when already split or without stations.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionDividir;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionDividir(IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vOp INT DEFAULT NULL;
  DECLARE vEst INT;
  DECLARE vEstaciones INT DEFAULT 0;
  SELECT o.ID_OrdenProduccion, o.ID_Estatus INTO vOp, vEst FROM FHL_OrdenProduccion o WHERE o.ID_Incidencia = ID_Incidencia;
  SELECT COUNT(*) INTO vEstaciones FROM FHL_OrdenProduccionEstacionProduccion e
    JOIN FHL_OrdenProduccionDetalle d ON d.ID_OrdenProduccionDetalle = e.ID_OrdenProduccionDetalle WHERE d.ID_OrdenProduccion = vOp;
  IF vOp IS NULL THEN
    SELECT 1 AS Error, 'No existe la orden de producción.' AS ErrorDesc;
  ELSEIF vEst > 1 THEN
    SELECT 2 AS Error, 'La orden de producción ya fue dividida.' AS ErrorDesc;
  ELSEIF vEstaciones = 0 THEN
    SELECT 3 AS Error, 'La orden de producción no tiene estaciones asignadas.' AS ErrorDesc;
  ELSE
    INSERT INTO FHL_OrdenProduccionTarima (ID_Incidencia, ID_OrdenProduccionDetalle, ID_OrdenProduccionEstacionProduccion, ID_Producto, Opt_Clave, Opt_Cantidad)
    WITH RECURSIVE n AS (SELECT 1 AS i UNION ALL SELECT i + 1 FROM n WHERE i < 1000)
    SELECT ID_Incidencia, d.ID_OrdenProduccionDetalle, e.ID_OrdenProduccionEstacionProduccion, d.ID_Producto,
           CONCAT(ID_Incidencia, '-', e.ID_OrdenProduccionEstacionProduccion, '-', n.i),
           d.Opd_Cantidad * e.Ope_Porcentaje / 100 / GREATEST(e.Ope_CantidadTarimas, 1)
    FROM FHL_OrdenProduccionDetalle d
    JOIN FHL_OrdenProduccionEstacionProduccion e ON e.ID_OrdenProduccionDetalle = d.ID_OrdenProduccionDetalle
    JOIN n ON n.i <= GREATEST(e.Ope_CantidadTarimas, 1)
    WHERE d.ID_OrdenProduccion = vOp;
    UPDATE FHL_OrdenProduccion o SET o.ID_Estatus = 2 WHERE o.ID_OrdenProduccion = vOp;
    SELECT 0 AS Error, CONCAT('Orden dividida en ', ROW_COUNT() * 0 + (SELECT COUNT(*) FROM FHL_OrdenProduccionTarima t WHERE t.ID_Incidencia = ID_Incidencia), ' tarimas.') AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Ejecuta: a split order starts executing. Refused when not split yet or already executing.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionEjecuta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionEjecuta(IN ID_PersonaUsuario INT, IN ID_Incidencia VARCHAR(30))
BEGIN
  DECLARE vOp INT DEFAULT NULL;
  DECLARE vEst INT;
  SELECT o.ID_OrdenProduccion, o.ID_Estatus INTO vOp, vEst FROM FHL_OrdenProduccion o WHERE o.ID_Incidencia = ID_Incidencia;
  IF vOp IS NULL THEN
    SELECT 1 AS Error, 'No existe la orden de producción.' AS ErrorDesc;
  ELSEIF vEst = 1 THEN
    SELECT 2 AS Error, 'La orden de producción no ha sido dividida.' AS ErrorDesc;
  ELSEIF vEst = 3 THEN
    SELECT 3 AS Error, 'La orden de producción ya está en ejecución.' AS ErrorDesc;
  ELSE
    UPDATE FHL_OrdenProduccion o SET o.ID_Estatus = 3, o.Opr_FechaEjecucion = NOW(),
      o.Opr_FechaInicioProduccion = IFNULL(o.Opr_FechaInicioProduccion, NOW()) WHERE o.ID_OrdenProduccion = vOp;
    SELECT 0 AS Error, 'Orden de producción en ejecución.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- GeneraTicketEnvio: an outbound order (FHL_OrdenSalida) with one line per product made. Refused unless executing, or twice.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionTicketEnvio;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionTicketEnvio(IN ID_OrdenProduccion INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vTicket VARCHAR(30);
  DECLARE vEst INT DEFAULT NULL;
  DECLARE vEnvio VARCHAR(30);
  DECLARE vOs INT;
  SELECT o.ID_Incidencia, o.ID_Estatus, o.ID_IncidenciaEnvio INTO vTicket, vEst, vEnvio FROM FHL_OrdenProduccion o WHERE o.ID_OrdenProduccion = ID_OrdenProduccion;
  IF vEst IS NULL THEN
    SELECT 1 AS Error, 'No existe la orden de producción.' AS ErrorDesc, '' AS ID_Incidencia;
  ELSEIF vEst <> 3 THEN
    SELECT 2 AS Error, 'La orden de producción no está en ejecución.' AS ErrorDesc, '' AS ID_Incidencia;
  ELSEIF vEnvio IS NOT NULL THEN
    SELECT 3 AS Error, CONCAT('El ticket de envío ya fue generado: ', vEnvio) AS ErrorDesc, vEnvio AS ID_Incidencia;
  ELSE
    START TRANSACTION;
    INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_PersonaUsuario, Osa_Referencia) VALUES (CONCAT('TMP', UUID_SHORT()), ID_PersonaUsuario, vTicket);
    SET vOs = LAST_INSERT_ID(), vEnvio = fn_FHL_TicketSalida(NULL, vOs);
    UPDATE FHL_OrdenSalida s SET s.ID_Incidencia = vEnvio WHERE s.ID_OrdenSalida = vOs;
    INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad)
    SELECT vOs, vEnvio, d.ID_Producto, ID_PersonaUsuario, SUM(d.Opd_Cantidad) FROM FHL_OrdenProduccionDetalle d
    WHERE d.ID_OrdenProduccion = ID_OrdenProduccion GROUP BY d.ID_Producto;
    UPDATE FHL_OrdenProduccion o SET o.ID_IncidenciaEnvio = vEnvio WHERE o.ID_OrdenProduccion = ID_OrdenProduccion;
    COMMIT;
    SELECT 0 AS Error, CONCAT('Ticket de envío ', vEnvio, ' generado.') AS ErrorDesc, vEnvio AS ID_Incidencia;
  END IF;
END //
DELIMITER ;

-- ConsultaCab / ConsultaCabListadoGrid / EnEjecucion (reads CantidadTarimas of the last table).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionConsulta(IN ID_OrdenProduccion INT, IN ID_Incidencia VARCHAR(30), IN ID_Procedimiento INT,
  IN ID_Estatus INT, IN Opr_Referencia VARCHAR(100), IN Opr_FechaInicio VARCHAR(40), IN Opr_FechaTermino VARCHAR(40))
BEGIN
  SELECT o.*, (SELECT COUNT(*) FROM FHL_OrdenProduccionTarima t WHERE t.ID_Incidencia = o.ID_Incidencia) AS CantidadTarimas,
         IF(o.ID_Estatus = 3, (SELECT COUNT(*) FROM FHL_OrdenProduccionTarima t WHERE t.ID_Incidencia = o.ID_Incidencia), 0) AS CantidadTarimasEnEjecucion
  FROM FHL_OrdenProduccion o
  WHERE (ID_OrdenProduccion IS NULL OR o.ID_OrdenProduccion = ID_OrdenProduccion)
    AND (ID_Incidencia IS NULL OR o.ID_Incidencia = ID_Incidencia)
    AND (ID_Procedimiento IS NULL OR o.ID_Procedimiento = ID_Procedimiento)
    AND (ID_Estatus IS NULL OR o.ID_Estatus = ID_Estatus)
    AND (Opr_Referencia IS NULL OR o.Opr_Referencia LIKE CONCAT('%', Opr_Referencia, '%'))
    AND (fn_FHL_FechaTexto(Opr_FechaInicio) IS NULL OR o.Opr_FechaRegistro >= fn_FHL_FechaTexto(Opr_FechaInicio))
    AND (fn_FHL_FechaTexto(Opr_FechaTermino) IS NULL OR o.Opr_FechaRegistro <= fn_FHL_FechaTexto(Opr_FechaTermino))
  ORDER BY o.ID_OrdenProduccion DESC;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionDetConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionDetConsulta(IN ID_OrdenProduccionDetalle INT, IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT d.*, p.Prd_ClaveProducto, p.Prd_Descripcion FROM FHL_OrdenProduccionDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  WHERE (ID_OrdenProduccionDetalle IS NULL OR d.ID_OrdenProduccionDetalle = ID_OrdenProduccionDetalle)
    AND (ID_Incidencia IS NULL OR d.ID_Incidencia = ID_Incidencia)
    AND (ID_OrdenProduccionDetalle IS NOT NULL OR ID_Incidencia IS NOT NULL)
  ORDER BY d.ID_OrdenProduccionDetalle;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionSuministroConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionSuministroConsulta(IN ID_OrdenProduccionSuministro INT, IN ID_Incidencia VARCHAR(30), IN ID_Producto INT)
BEGIN
  SELECT s.*, p.Prd_ClaveProducto, p.Prd_Descripcion FROM FHL_OrdenProduccionSuministro s LEFT JOIN FHL_Producto p ON p.ID_Producto = s.ID_Producto
  WHERE (ID_OrdenProduccionSuministro IS NULL OR s.ID_OrdenProduccionSuministro = ID_OrdenProduccionSuministro)
    AND (ID_Incidencia IS NULL OR s.ID_Incidencia = ID_Incidencia) AND (ID_Producto IS NULL OR s.ID_Producto = ID_Producto)
  ORDER BY s.ID_OrdenProduccionSuministro;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionEstacionProduccionConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionEstacionProduccionConsulta(IN ID_OrdenProduccionEstacionProduccion INT, IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT e.*, d.ID_Incidencia, d.ID_Producto, d.Opd_Cantidad FROM FHL_OrdenProduccionEstacionProduccion e
  JOIN FHL_OrdenProduccionDetalle d ON d.ID_OrdenProduccionDetalle = e.ID_OrdenProduccionDetalle
  WHERE (ID_OrdenProduccionEstacionProduccion IS NULL OR e.ID_OrdenProduccionEstacionProduccion = ID_OrdenProduccionEstacionProduccion)
    AND (ID_Incidencia IS NULL OR d.ID_Incidencia = ID_Incidencia)
  ORDER BY e.ID_OrdenProduccionEstacionProduccion;
END //
DELIMITER ;

-- The stations of the order are valid when each line's stations add up to 100 %: one row per line (Valida 1/0).
DROP PROCEDURE IF EXISTS sp_OrdenProduccionEstacionProduccionValida;
DELIMITER //
CREATE PROCEDURE sp_OrdenProduccionEstacionProduccionValida(IN ID_Incidencia VARCHAR(30), IN DevuelveSet INT)
BEGIN
  SELECT d.ID_OrdenProduccionDetalle, d.ID_Producto, IFNULL(SUM(e.Ope_Porcentaje), 0) AS Porcentaje,
         IF(IFNULL(SUM(e.Ope_Porcentaje), 0) = 100, 1, 0) AS Valida
  FROM FHL_OrdenProduccionDetalle d LEFT JOIN FHL_OrdenProduccionEstacionProduccion e ON e.ID_OrdenProduccionDetalle = d.ID_OrdenProduccionDetalle
  WHERE d.ID_Incidencia = ID_Incidencia GROUP BY d.ID_OrdenProduccionDetalle, d.ID_Producto;
END //
DELIMITER ;

-- ConsultaDisponible: the stock of each supply of the order (posted receipt lines).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionConsultaDisponible;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionConsultaDisponible(IN ID_Incidencia VARCHAR(30), IN DevuelveSet INT)
BEGIN
  SELECT s.ID_Producto, (SELECT IFNULL(SUM(d.Oed_CantidadRecibida - d.Oed_CantidadApartada - d.Oed_CantidadSalida), 0)
          FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Producto = s.ID_Producto AND d.Oed_FechaAfectacionInventario IS NOT NULL) AS Disponible
  FROM FHL_OrdenProduccionSuministro s WHERE s.ID_Incidencia = ID_Incidencia ORDER BY s.ID_Producto;
END //
DELIMITER ;

-- ConsultaPropuestos: per line, the pieces left to assign to stations.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionSugerido;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionSugerido(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT d.ID_OrdenProduccionDetalle, d.ID_Producto, d.Opd_Cantidad,
         d.Opd_Cantidad * (100 - IFNULL((SELECT SUM(e.Ope_Porcentaje) FROM FHL_OrdenProduccionEstacionProduccion e
                                      WHERE e.ID_OrdenProduccionDetalle = d.ID_OrdenProduccionDetalle), 0)) / 100 AS CantidadPropuesta
  FROM FHL_OrdenProduccionDetalle d WHERE d.ID_Incidencia = ID_Incidencia ORDER BY d.ID_OrdenProduccionDetalle;
END //
DELIMITER ;

-- ConsultaValidacionBasica: the order's problems, one row each (none = ready to split).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionValidacionBasica;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionValidacionBasica(IN ID_Incidencia VARCHAR(30), IN DevuelveSet INT)
BEGIN
  SELECT 'La orden no tiene productos.' AS Validacion FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM FHL_OrdenProduccionDetalle d WHERE d.ID_Incidencia = ID_Incidencia)
  UNION ALL
  SELECT CONCAT('El producto ', d.ID_Producto, ' no tiene estaciones al 100%.') FROM FHL_OrdenProduccionDetalle d
  WHERE d.ID_Incidencia = ID_Incidencia
    AND IFNULL((SELECT SUM(e.Ope_Porcentaje) FROM FHL_OrdenProduccionEstacionProduccion e WHERE e.ID_OrdenProduccionDetalle = d.ID_OrdenProduccionDetalle), 0) <> 100;
END //
DELIMITER ;

-- Pallets: from clsFHL_Prc_OrdenProduccion (ticket / station) and clsFHL_Prc_OrdenProduccionTarima (ticket / clave).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionTarimaConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionTarimaConsulta(IN ID_Incidencia VARCHAR(30), IN ID_OrdenProduccionEstacionProduccion INT, IN Opt_Clave VARCHAR(50))
BEGIN
  SELECT t.* FROM FHL_OrdenProduccionTarima t
  WHERE (ID_Incidencia IS NULL OR t.ID_Incidencia = ID_Incidencia)
    AND (ID_OrdenProduccionEstacionProduccion IS NULL OR t.ID_OrdenProduccionEstacionProduccion = ID_OrdenProduccionEstacionProduccion)
    AND (Opt_Clave IS NULL OR t.Opt_Clave = Opt_Clave)
    AND (ID_Incidencia IS NOT NULL OR ID_OrdenProduccionEstacionProduccion IS NOT NULL OR Opt_Clave IS NOT NULL)
  ORDER BY t.ID_OrdenProduccionTarima;
END //
DELIMITER ;

-- The pallets still to finish (ID_Proceso 0).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionTarimasAProducir;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionTarimasAProducir(IN ID_Incidencia VARCHAR(30), IN ID_OrdenProduccionDetalle INT)
BEGIN
  SELECT t.* FROM FHL_OrdenProduccionTarima t
  WHERE t.ID_Proceso = 0 AND (ID_Incidencia IS NULL OR t.ID_Incidencia = ID_Incidencia)
    AND (ID_OrdenProduccionDetalle IS NULL OR t.ID_OrdenProduccionDetalle = ID_OrdenProduccionDetalle)
    AND (ID_Incidencia IS NOT NULL OR ID_OrdenProduccionDetalle IS NOT NULL)
  ORDER BY t.ID_OrdenProduccionTarima;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionDespejeLineaConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionDespejeLineaConsulta(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT l.* FROM FHL_OrdenProduccionDespejeLinea l WHERE l.ID_Incidencia = ID_Incidencia ORDER BY l.ID_OrdenProduccionDespejeLinea;
END //
DELIMITER ;

-- Pallet tracking (clsFHL_Prc_OrdenProduccionTarima).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionTarimaSeguimientoConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionTarimaSeguimientoConsulta(IN Opt_Clave VARCHAR(50))
BEGIN
  SELECT t.Opt_Clave, t.ID_Incidencia, t.ID_Producto, t.Opt_Cantidad, t.ID_Proceso AS ID_ProcesoActual,
         s.ID_Proceso, s.ID_PersonaUsuario, s.Opts_FInicioProceso, s.Opts_FFinProceso
  FROM FHL_OrdenProduccionTarima t LEFT JOIN FHL_OrdenProduccionTarimaSeguimiento s ON s.Opt_Clave = t.Opt_Clave
  WHERE t.Opt_Clave = Opt_Clave ORDER BY s.ID_OrdenProduccionTarimaSeguimiento;
END //
DELIMITER ;

-- AvanzaProceso: the pallet moves to step ID_Proceso (default: the next one); a step not after the current one is refused.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionTarimaSeguimientoAvanza;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionTarimaSeguimientoAvanza(IN Opt_Clave VARCHAR(50), IN ID_Proceso INT, IN ID_PersonaUsuario INT, IN Opts_FFinProceso VARCHAR(40))
BEGIN
  DECLARE vActual INT DEFAULT NULL;
  DECLARE vNuevo INT;
  SELECT t.ID_Proceso INTO vActual FROM FHL_OrdenProduccionTarima t WHERE t.Opt_Clave = Opt_Clave;
  SET vNuevo = IFNULL(ID_Proceso, vActual + 1);
  IF vActual IS NULL THEN
    SELECT 1 AS Error, 'No existe la tarima.' AS ErrorDesc;
  ELSEIF vNuevo <= vActual THEN
    SELECT 2 AS Error, CONCAT('La tarima ya pasó por el proceso ', vActual, '.') AS ErrorDesc;
  ELSE
    UPDATE FHL_OrdenProduccionTarimaSeguimiento s SET s.Opts_FFinProceso = NOW() WHERE s.Opt_Clave = Opt_Clave AND s.Opts_FFinProceso IS NULL;
    INSERT INTO FHL_OrdenProduccionTarimaSeguimiento (Opt_Clave, ID_Proceso, ID_PersonaUsuario, Opts_FFinProceso)
    VALUES (Opt_Clave, vNuevo, ID_PersonaUsuario, fn_FHL_FechaTexto(Opts_FFinProceso));
    UPDATE FHL_OrdenProduccionTarima t SET t.ID_Proceso = vNuevo WHERE t.Opt_Clave = Opt_Clave;
    SELECT 0 AS Error, CONCAT('Tarima en el proceso ', vNuevo, '.') AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_RPT_DetalleComponentesTarima;
DELIMITER //
CREATE PROCEDURE sp_FHL_RPT_DetalleComponentesTarima(IN Opt_Clave VARCHAR(50), IN ConsultaContraSolicitado INT)
BEGIN
  SELECT t.Opt_Clave, t.ID_Producto, t.Opt_Cantidad, s.ID_Producto AS ID_ProductoComponente, p.Prd_Descripcion
  FROM FHL_OrdenProduccionTarima t JOIN FHL_OrdenProduccionSuministro s ON s.ID_Incidencia = t.ID_Incidencia
  LEFT JOIN FHL_Producto p ON p.ID_Producto = s.ID_Producto
  WHERE t.Opt_Clave = Opt_Clave ORDER BY s.ID_OrdenProduccionSuministro;
END //
DELIMITER ;

-- BuscaTarimas: by FH/client code of the production pallet ('' = any; components codes match the production order ticket).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenProduccionBuscaTarima;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenProduccionBuscaTarima(IN TarimaComponentesFH VARCHAR(50), IN TarimaComponentesCliente VARCHAR(50),
  IN TarimaProduccionFH VARCHAR(50), IN TarimaProduccionCliente VARCHAR(50))
BEGIN
  SELECT t.* FROM FHL_OrdenProduccionTarima t
  WHERE (IFNULL(TarimaProduccionFH, '') = '' OR t.Opt_Clave = TarimaProduccionFH)
    AND (IFNULL(TarimaProduccionCliente, '') = '' OR t.Opt_ClaveCliente = TarimaProduccionCliente)
    AND (IFNULL(TarimaComponentesFH, '') = '' OR t.ID_Incidencia = TarimaComponentesFH)
    AND (IFNULL(TarimaComponentesCliente, '') = '' OR t.ID_Incidencia = TarimaComponentesCliente)
    AND CONCAT(IFNULL(TarimaComponentesFH, ''), IFNULL(TarimaComponentesCliente, ''), IFNULL(TarimaProduccionFH, ''), IFNULL(TarimaProduccionCliente, '')) <> ''
  ORDER BY t.ID_OrdenProduccionTarima;
END //
DELIMITER ;
