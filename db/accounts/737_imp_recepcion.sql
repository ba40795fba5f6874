-- Production-order import (clsMELVIFEN_Imp_OrdenProduccion.OrdenProducionBelnenor) and relocation/RMA import
-- (clsMELVIFEN_Imp_OrdenReubicacion.OrdenDeEntradaArchivoGaldeviaEr), both in Recepcion.cs: each line is staged with its
-- line number (a line whose product is unknown is refused), then the generation makes the real orders from the file's
-- lines and marks each line's result.

-- A date as typed in a sheet (dd/MM/yyyy [HH:mm], yyyyMMdd, yyyy-MM-dd); NULL otherwise.
DROP FUNCTION IF EXISTS fn_MELVIFEN_ImpFechaTexto;
DELIMITER //
CREATE FUNCTION fn_MELVIFEN_ImpFechaTexto(t VARCHAR(50)) RETURNS DATETIME DETERMINISTIC
BEGIN
  SET t = TRIM(t);
  IF t IS NULL OR t = '' THEN RETURN NULL; END IF;
  IF t REGEXP '^[0-9]{1,2}/[0-9]{1,2}/[0-9]{4} [0-9]{1,2}:[0-9]{2}' THEN RETURN STR_TO_DATE(LEFT(t, 16), '%d/%m/%Y %H:%i'); END IF;
  IF t REGEXP '^[0-9]{1,2}/[0-9]{1,2}/[0-9]{4}' THEN RETURN STR_TO_DATE(SUBSTRING_INDEX(t, ' ', 1), '%d/%m/%Y'); END IF;
  IF t REGEXP '^[0-9]{8}' THEN RETURN STR_TO_DATE(LEFT(t, 8), '%Y%m%d'); END IF;
  IF t REGEXP '^[0-9]{4}-[0-9]{2}-[0-9]{2}' THEN RETURN STR_TO_DATE(LEFT(t, 10), '%Y-%m-%d'); END IF;
  RETURN NULL;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpOrdenProduccion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpOrdenProduccion(IN ID_PersonaUsuario VARCHAR(20), IN ImpPro_Procedimiento VARCHAR(50),
  IN ImpPro_Referencia VARCHAR(100), IN ImpPro_FechaInicio VARCHAR(50), IN ImpPro_FechaTermino VARCHAR(50),
  IN ImpPro_FechaEjecucion VARCHAR(50), IN ImpPro_Observaciones VARCHAR(1000), IN ImpPro_Producto VARCHAR(50),
  IN ImpPro_Lote VARCHAR(100), IN ImpPro_Cantidad VARCHAR(30), IN ImpPro_CantidadPresentacion VARCHAR(30),
  IN ImpPro_CantidadCajas VARCHAR(30), IN ImpPro_FechaCaducidad VARCHAR(40), IN ImpPro_LineaExcel VARCHAR(20),
  IN ImpPro_Archivo VARCHAR(255))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = ImpPro_Producto) THEN
    SELECT 1 AS Error, CONCAT('No existe el producto ', ImpPro_Producto) AS ErrorDesc;
  ELSEIF fn_MELVIFEN_ImpFechaTexto(ImpPro_FechaInicio) IS NULL OR fn_MELVIFEN_ImpFechaTexto(ImpPro_FechaTermino) IS NULL THEN
    SELECT 1 AS Error, 'Las fechas de inicio y termino deben ser dd/mm/aaaa' AS ErrorDesc;
  ELSEIF IFNULL(ImpPro_Cantidad + 0, 0) <= 0 THEN
    SELECT 1 AS Error, 'La cantidad debe ser mayor a cero' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImpOrdenProduccion (ID_PersonaUsuario, ImpPro_Procedimiento, ImpPro_Referencia, ImpPro_FechaInicio,
      ImpPro_FechaTermino, ImpPro_FechaEjecucion, ImpPro_Observaciones, ImpPro_Producto, ImpPro_Lote, ImpPro_Cantidad,
      ImpPro_CantidadPresentacion, ImpPro_CantidadCajas, ImpPro_FechaCaducidad, ImpPro_LineaExcel, ImpPro_Archivo)
    VALUES (ID_PersonaUsuario + 0, ImpPro_Procedimiento, ImpPro_Referencia, fn_MELVIFEN_ImpFechaTexto(ImpPro_FechaInicio),
      fn_MELVIFEN_ImpFechaTexto(ImpPro_FechaTermino), fn_MELVIFEN_ImpFechaTexto(ImpPro_FechaEjecucion), ImpPro_Observaciones,
      ImpPro_Producto, ImpPro_Lote, ImpPro_Cantidad + 0, NULLIF(ImpPro_CantidadPresentacion, '') + 0, ImpPro_CantidadCajas + 0,
      ImpPro_FechaCaducidad, ImpPro_LineaExcel + 0, ImpPro_Archivo);
    SELECT 0 AS Error, 'Linea registrada' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- One production order (FHL_OrdenProduccion, ID_Incidencia 'OPI<n>') per reference (column B) of the file, one line
-- (FHL_OrdenProduccionDetalle) per staged line.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraImpOrdenProduccion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraImpOrdenProduccion(IN Archivo VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  UPDATE MELVIFEN_ImpOrdenProduccion i
    JOIN (SELECT IFNULL(x.ImpPro_Referencia, '') AS r, MIN(x.ID_ImpOrdenProduccion) AS n FROM MELVIFEN_ImpOrdenProduccion x
           WHERE x.ImpPro_Archivo = Archivo GROUP BY IFNULL(x.ImpPro_Referencia, '')) g ON g.r = IFNULL(i.ImpPro_Referencia, '')
     SET i.ID_Incidencia = CONCAT('OPI', g.n)
   WHERE i.ImpPro_Archivo = Archivo;
  INSERT INTO FHL_OrdenProduccion (ID_Incidencia, ID_Procedimiento, ID_PersonaUsuario, Opr_Referencia, Opr_FechaInicioProduccion,
    Opr_FechaTerminoProduccion, Opr_Observaciones, Opr_FechaEjecucion)
  SELECT i.ID_Incidencia, MAX(IF(i.ImpPro_Procedimiento REGEXP '^[0-9]+$', i.ImpPro_Procedimiento + 0, NULL)), ID_PersonaUsuario + 0,
         MAX(i.ImpPro_Referencia), MIN(i.ImpPro_FechaInicio), MAX(i.ImpPro_FechaTermino), MAX(i.ImpPro_Observaciones), MAX(i.ImpPro_FechaEjecucion)
    FROM MELVIFEN_ImpOrdenProduccion i WHERE i.ImpPro_Archivo = Archivo GROUP BY i.ID_Incidencia;
  INSERT INTO FHL_OrdenProduccionDetalle (ID_OrdenProduccion, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Opd_Cantidad,
    Opd_CantidadCajas, Opd_FechaCaducidad)
  SELECT o.ID_OrdenProduccion, i.ID_Incidencia, (SELECT MIN(p.ID_Producto) FROM FHL_Producto p WHERE p.Prd_ClaveProducto = i.ImpPro_Producto),
         ID_PersonaUsuario + 0, i.ImpPro_Cantidad, i.ImpPro_CantidadCajas, i.ImpPro_FechaCaducidad
    FROM MELVIFEN_ImpOrdenProduccion i JOIN FHL_OrdenProduccion o ON o.ID_Incidencia = i.ID_Incidencia
   WHERE i.ImpPro_Archivo = Archivo;
  UPDATE MELVIFEN_ImpOrdenProduccion i SET i.ImpPro_EstatusConsumo = CONCAT('Orden ', i.ID_Incidencia) WHERE i.ImpPro_Archivo = Archivo;
  SELECT 0 AS Error, 'Se genero la orden de produccion' AS ErrorDesc;
END //
DELIMITER ;

-- Positional: 0, '', IDPersona, part number, serial, country of origin, QTY EA, VALUE USD, line, NULL, file, almacen,
-- id_localidad, RMA number. Answers error / errorDescripcion.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_importacionOrdenReubicacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_importacionOrdenReubicacion(IN ID_ImportacionOrdenReubicacion VARCHAR(20), IN Imp_Referencia VARCHAR(100),
  IN ID_PersonaUsuario VARCHAR(20), IN Imp_ClaveProducto VARCHAR(50), IN Imp_Serie VARCHAR(100), IN Imp_PaisOrigen VARCHAR(50),
  IN Imp_CantidadPedida VARCHAR(30), IN Imp_Valor VARCHAR(30), IN Imp_LineaExcel VARCHAR(20), IN Imp_Consumo VARCHAR(500),
  IN Imp_Archivo VARCHAR(255), IN ID_Almacen VARCHAR(20), IN ID_Localidad VARCHAR(50), IN Imp_RMA VARCHAR(100))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = Imp_ClaveProducto) THEN
    SELECT 1 AS error, CONCAT('No existe el producto ', Imp_ClaveProducto) AS errorDescripcion;
  ELSEIF IFNULL(Imp_CantidadPedida + 0, 0) <= 0 THEN
    SELECT 1 AS error, 'La cantidad debe ser mayor a cero' AS errorDescripcion;
  ELSE
    INSERT INTO MELVIFEN_ImportacionOrdenReubicacion (Imp_Referencia, ID_PersonaUsuario, Imp_ClaveProducto, Imp_Serie, Imp_PaisOrigen,
      Imp_CantidadPedida, Imp_Valor, Imp_LineaExcel, Imp_Archivo, ID_Almacen, ID_Localidad, Imp_RMA)
    VALUES (NULLIF(Imp_Referencia, ''), ID_PersonaUsuario + 0, Imp_ClaveProducto, Imp_Serie, Imp_PaisOrigen, Imp_CantidadPedida + 0,
      Imp_Valor + 0, Imp_LineaExcel + 0, Imp_Archivo, ID_Almacen + 0, NULLIF(ID_Localidad, ''), Imp_RMA);
    SELECT 0 AS error, 'Linea registrada' AS errorDescripcion;
  END IF;
END //
DELIMITER ;

-- One receipt (FHL_OrdenEntrada, ID_Incidencia 'RMA<n>') for the file, one line (FHL_OrdenEntradaDetalle) per staged line
-- (a serial already received in an open line of another receipt is refused, naming its line). Answers error, FILAEXCEL,
-- errorDescripcion.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraOrdenReubicacionImp;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraOrdenReubicacionImp(IN ID_PersonaUsuario VARCHAR(20), IN Imp_Archivo VARCHAR(255))
BEGIN
  DECLARE vIncidencia VARCHAR(30);
  DECLARE vLinea INT DEFAULT NULL;
  DECLARE vId INT;
  SELECT MIN(i.Imp_LineaExcel) INTO vLinea FROM MELVIFEN_ImportacionOrdenReubicacion i
   WHERE i.Imp_Archivo = Imp_Archivo
     AND EXISTS (SELECT 1 FROM FHL_OrdenEntradaDetalle d WHERE d.Oed_Serie = i.Imp_Serie AND d.Oed_CantidadSalida < d.Oed_CantidadRecibida + d.Oed_CantidadAsn
                   AND d.ID_Incidencia LIKE 'RMA%');
  IF vLinea IS NOT NULL THEN
    SELECT 1 AS error, vLinea AS FILAEXCEL, 'El numero de serie ya fue recibido' AS errorDescripcion;
  ELSE
    SELECT CONCAT('RMA', MIN(i.ID_ImportacionOrdenReubicacion)) INTO vIncidencia FROM MELVIFEN_ImportacionOrdenReubicacion i WHERE i.Imp_Archivo = Imp_Archivo;
    INSERT INTO FHL_OrdenEntrada (ID_Incidencia, ID_PersonaUsuario, ID_Almacen, Oen_Referencia, Oen_Documento)
    SELECT vIncidencia, ID_PersonaUsuario + 0, MAX(i.ID_Almacen), MAX(i.Imp_RMA), Imp_Archivo
      FROM MELVIFEN_ImportacionOrdenReubicacion i WHERE i.Imp_Archivo = Imp_Archivo;
    SET vId = LAST_INSERT_ID();
    INSERT INTO FHL_OrdenEntradaDetalle (ID_OrdenEntrada, ID_Incidencia, ID_Almacen, ID_Localidad, ID_Producto, ID_Pais, ID_PersonaUsuario,
      Oed_CantidadAsn, Oed_Serie, Oed_PrecioUnitarioCompra, Oed_Pedimento)
    SELECT vId, vIncidencia, i.ID_Almacen, i.ID_Localidad, (SELECT MIN(p.ID_Producto) FROM FHL_Producto p WHERE p.Prd_ClaveProducto = i.Imp_ClaveProducto),
           i.Imp_PaisOrigen, ID_PersonaUsuario + 0, i.Imp_CantidadPedida, i.Imp_Serie, i.Imp_Valor, i.Imp_RMA
      FROM MELVIFEN_ImportacionOrdenReubicacion i WHERE i.Imp_Archivo = Imp_Archivo;
    UPDATE MELVIFEN_ImportacionOrdenReubicacion i SET i.ID_Incidencia = vIncidencia, i.Imp_Consumo = CONCAT('Entrada ', vIncidencia)
     WHERE i.Imp_Archivo = Imp_Archivo;
    SELECT 0 AS error, 0 AS FILAEXCEL, CONCAT('Entrada ', vIncidencia) AS errorDescripcion;
  END IF;
END //
DELIMITER ;
