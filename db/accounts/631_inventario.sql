-- Inventory count by scanning (clsMELVIFEN_Prc_Inventario).
-- A count is one MELVIFEN_InventarioConteo row (status 1 open, 2 closed) known by its reference and its ticket.

-- Open a count (no @ID_Incidencia) or save the count order (@ID_Incidencia '' = new, else that count).
-- Last result: Error, ErrorDesc, ID_Incidencia.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ScaneoInventarioRegConteo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ScaneoInventarioRegConteo(IN ID_PersonaUsuario INT, IN ID_Estatus INT, IN Inv_Referencia VARCHAR(100),
  IN TipoInventario INT, IN Error INT, IN ErrorDescripcion VARCHAR(500), IN Inv_FechaInicio VARCHAR(30), IN Inv_FechaTermino VARCHAR(30),
  IN ID_Incidencia VARCHAR(30), IN ID_Almacen INT)
proc: BEGIN
  DECLARE vRef VARCHAR(100) DEFAULT NULLIF(TRIM(Inv_Referencia), '');
  DECLARE vTicket VARCHAR(30) DEFAULT NULLIF(TRIM(ID_Incidencia), '');
  IF vRef IS NULL THEN SELECT 1 AS Error, 'Falta la referencia del inventario.' AS ErrorDesc, '' AS ID_Incidencia; LEAVE proc; END IF;
  IF vTicket IS NOT NULL THEN
    IF NOT EXISTS (SELECT 1 FROM MELVIFEN_InventarioConteo c WHERE c.ID_Incidencia = vTicket) THEN
      SELECT 1 AS Error, 'La orden de inventario no existe.' AS ErrorDesc, vTicket AS ID_Incidencia; LEAVE proc;
    END IF;
    UPDATE MELVIFEN_InventarioConteo c SET c.Inv_Referencia = vRef, c.TipoInventario = IFNULL(TipoInventario, c.TipoInventario),
      c.ID_Estatus = IFNULL(ID_Estatus, c.ID_Estatus), c.ID_Almacen = IFNULL(NULLIF(ID_Almacen, 0), c.ID_Almacen),
      c.Inv_FechaInicio = fn_MELVIFEN_PrcTextoAFecha(Inv_FechaInicio), c.Inv_FechaTermino = fn_MELVIFEN_PrcTextoAFecha(Inv_FechaTermino),
      c.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, c.ID_PersonaUsuario)
    WHERE c.ID_Incidencia = vTicket;
    SELECT 0 AS Error, 'Orden de inventario guardada.' AS ErrorDesc, vTicket AS ID_Incidencia; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_InventarioConteo c WHERE c.Inv_Referencia = vRef AND c.ID_Estatus = 1) THEN
    SELECT 1 AS Error, CONCAT('Ya hay un conteo abierto con la referencia ', vRef, '.') AS ErrorDesc,
      (SELECT c.ID_Incidencia FROM MELVIFEN_InventarioConteo c WHERE c.Inv_Referencia = vRef AND c.ID_Estatus = 1 LIMIT 1) AS ID_Incidencia;
    LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_InventarioConteo (ID_Incidencia, Inv_Referencia, TipoInventario, ID_Estatus, ID_Almacen, ID_PersonaUsuario, Inv_FechaInicio, Inv_FechaTermino)
  VALUES ('', vRef, IFNULL(TipoInventario, 0), 1, NULLIF(ID_Almacen, 0), ID_PersonaUsuario,
    IFNULL(fn_MELVIFEN_PrcTextoAFecha(Inv_FechaInicio), NOW()), fn_MELVIFEN_PrcTextoAFecha(Inv_FechaTermino));
  SET vTicket = CONCAT('INV', LPAD(LAST_INSERT_ID(), 7, '0'));
  UPDATE MELVIFEN_InventarioConteo c SET c.ID_Incidencia = vTicket WHERE c.ID_InventarioConteo = LAST_INSERT_ID();
  SELECT 0 AS Error, 'Conteo abierto.' AS ErrorDesc, vTicket AS ID_Incidencia;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ScaneoInventarioCierraConteo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ScaneoInventarioCierraConteo(IN ID_PersonaUsuario INT, IN ID_Estatus INT, IN Inv_Referencia VARCHAR(100), IN TipoInventario INT)
BEGIN
  UPDATE MELVIFEN_InventarioConteo c SET c.ID_Estatus = 2, c.Inv_FechaTermino = NOW()
  WHERE c.Inv_Referencia = TRIM(Inv_Referencia) AND c.ID_Estatus = 1;
  IF ROW_COUNT() = 0 THEN
    SELECT 1 AS Error, CONCAT('No hay un conteo abierto con la referencia ', IFNULL(TRIM(Inv_Referencia), ''), '.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Conteo cerrado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- One scan: adds 1 to the line of that location/product/serial/lot in the open count of the reference (or of @ID_Incidencia).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ScaneoInventarioRegConteoDetalle;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ScaneoInventarioRegConteoDetalle(IN Inv_Referencia VARCHAR(100), IN ID_Almacen INT, IN ID_Localidad VARCHAR(50),
  IN ID_Producto INT, IN Inv_Serie VARCHAR(100), IN Inv_Lote VARCHAR(100), IN Error INT, IN ErrorDescripcion VARCHAR(500),
  IN ID_InventarioConteoDetalleWMS INT, IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT, IN ID_PersonaUsuario INT)
proc: BEGIN
  DECLARE vConteo INT;
  DECLARE vTicket VARCHAR(30);
  DECLARE vLinea INT;
  SELECT c.ID_InventarioConteo, c.ID_Incidencia INTO vConteo, vTicket FROM MELVIFEN_InventarioConteo c
  WHERE c.ID_Estatus = 1 AND (c.ID_Incidencia = NULLIF(TRIM(ID_Incidencia), '') OR (NULLIF(TRIM(ID_Incidencia), '') IS NULL AND c.Inv_Referencia = TRIM(Inv_Referencia)))
  ORDER BY c.ID_InventarioConteo DESC LIMIT 1;
  IF vConteo IS NULL THEN
    SELECT 1 AS Error, CONCAT('No hay un conteo abierto con la referencia ', IFNULL(TRIM(Inv_Referencia), ''), '.') AS ErrorDesc, IFNULL(ID_Incidencia, '') AS ID_Incidencia; LEAVE proc;
  END IF;
  IF IFNULL(ID_Producto, 0) <= 0 THEN SELECT 1 AS Error, 'Falta el producto.' AS ErrorDesc, vTicket AS ID_Incidencia; LEAVE proc; END IF;
  SELECT d.ID_InventarioConteoDetalle INTO vLinea FROM MELVIFEN_InventarioConteoDetalle d
  WHERE d.ID_InventarioConteo = vConteo AND d.ID_Producto = ID_Producto AND d.ID_Localidad <=> NULLIF(TRIM(ID_Localidad), '')
    AND d.Inv_Serie <=> NULLIF(Inv_Serie, '') AND d.Inv_Lote <=> NULLIF(TRIM(Inv_Lote), '') LIMIT 1;
  IF vLinea IS NULL THEN
    INSERT INTO MELVIFEN_InventarioConteoDetalle (ID_InventarioConteo, ID_InventarioConteoDetalleWMS, ID_Almacen, ID_Localidad, ID_Producto,
      Inv_Serie, Inv_Lote, Icd_Cantidad, ID_Estatus, ID_PersonaUsuario)
    VALUES (vConteo, NULLIF(ID_InventarioConteoDetalleWMS, 0), NULLIF(ID_Almacen, 0), NULLIF(TRIM(ID_Localidad), ''), ID_Producto,
      NULLIF(Inv_Serie, ''), NULLIF(TRIM(Inv_Lote), ''), 1, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), NULLIF(ID_PersonaUsuario, 0));
  ELSE
    UPDATE MELVIFEN_InventarioConteoDetalle d SET d.Icd_Cantidad = d.Icd_Cantidad + 1 WHERE d.ID_InventarioConteoDetalle = vLinea;
  END IF;
  SELECT 0 AS Error, 'Lectura registrada.' AS ErrorDesc, vTicket AS ID_Incidencia;
END //
DELIMITER ;

-- Count headers by reference ('' = all), with their number of lines and pieces.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_InventarioCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_InventarioCabConsulta(IN ReferenciaInventario VARCHAR(100))
BEGIN
  SELECT c.ID_InventarioConteo, c.ID_Incidencia, c.Inv_Referencia, c.TipoInventario, c.ID_Estatus, c.ID_Almacen, c.Inv_FechaInicio, c.Inv_FechaTermino,
         (SELECT COUNT(*) FROM MELVIFEN_InventarioConteoDetalle d WHERE d.ID_InventarioConteo = c.ID_InventarioConteo) AS Partidas,
         (SELECT IFNULL(SUM(d.Icd_Cantidad), 0) FROM MELVIFEN_InventarioConteoDetalle d WHERE d.ID_InventarioConteo = c.ID_InventarioConteo) AS Piezas
  FROM MELVIFEN_InventarioConteo c
  WHERE NULLIF(TRIM(ReferenciaInventario), '') IS NULL OR c.Inv_Referencia = TRIM(ReferenciaInventario)
  ORDER BY c.ID_InventarioConteo;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenInventarioConteo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenInventarioConteo(IN ID_Incidencia VARCHAR(30), IN ID_InventarioConteo INT)
BEGIN
  SELECT c.* FROM MELVIFEN_InventarioConteo c
  WHERE (NULLIF(TRIM(ID_Incidencia), '') IS NULL OR c.ID_Incidencia = TRIM(ID_Incidencia))
    AND (IFNULL(ID_InventarioConteo, 0) <= 0 OR c.ID_InventarioConteo = ID_InventarioConteo);
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenInventarioConteoDetalleWMS;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenInventarioConteoDetalleWMS(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT d.*, c.ID_Incidencia, c.Inv_Referencia
  FROM MELVIFEN_InventarioConteoDetalle d JOIN MELVIFEN_InventarioConteo c ON c.ID_InventarioConteo = d.ID_InventarioConteo
  WHERE c.ID_Incidencia = TRIM(ID_Incidencia)
  ORDER BY d.ID_InventarioConteoDetalle;
END //
DELIMITER ;
