-- The web service Wst_02 (002_part/src/wst_02.asmx.cs), every account database.
-- Callers: 001_clsXMLFunctions/src/clsMELVIFEN_Wst_02/03/43/44.cs and
-- 003_WmsClasses/src/clsXML_Functions/clsFHL_Json.cs, clsFHL_Json_Entrante.cs.
-- A save returns, as its last result set, one row Error (0 = ok) / ErrorDesc (ExecConResultadoStd).
--
-- FHL_Wst_02(UUID, JsonWst_02): sp_FHL_Wst_Entrante -> sp_FHL_validaUUID -> sp_MELVIFEN_Wst_02
--   -> sp_MELVIFEN_Wst02_Genera_OrdenSalida, then sp_FHL_Wst_Saliente with the reply.
-- The JSON carries one outbound order (fields after sp_MELVIFEN_OrdenSalidaCab_Mobil's parameters
-- and the order import's product key / quantity / lot):
--   {"Osa_Referencia":"PED-1001", "ID_Almacen":1,
--    "ID_EntidadNegocioClienteOrigen":10, "ID_EntidadNegocioDireccionOrigen":100,
--    "ID_EntidadNegocioClienteDestino":20, "ID_EntidadNegocioDireccionDestino":200,
--    "Osa_FechaEmbarque":"20261214", "Osa_FechaCompromisoInicio":"20261215 09:00",
--    "Osa_FechaCompromisoTermino":"20261215 18:00", "Osa_Observaciones":"...",
--    "Detalle":[{"Prd_ClaveProducto":"P-0001","Osd_Cantidad":5,"Osd_Lote":"L-01"}, ...]}
-- Dates: 'yyyyMMdd' or 'yyyyMMdd HH:mm'.
--
-- Tables of other areas used here: FHL_OrdenSalida, FHL_OrdenSalidaDetalle, FHL_OrdenEntradaDetalle
-- (outbound/inbound orders), FHL_Producto (products); the columns the web service needs besides theirs:
ALTER TABLE FHL_Producto ADD COLUMN IF NOT EXISTS Prd_EAN VARCHAR(50) NULL;  -- the shop knows products by EAN
ALTER TABLE FHL_OrdenSalidaDetalle ADD COLUMN IF NOT EXISTS Osd_Lote VARCHAR(100) NULL;

-- Stores the received JSON; returns its ID_Json_Entrante (asignaValores).
DROP PROCEDURE IF EXISTS sp_FHL_Wst_Entrante;
DELIMITER //
CREATE PROCEDURE sp_FHL_Wst_Entrante(
  IN ID_Json_Entrante       INT,
  IN ID_Estatus             INT,
  IN Wst_Json_ArchivoNombre VARCHAR(250),
  IN Wst_Json               LONGTEXT)
BEGIN
  IF NULLIF(TRIM(Wst_Json), '') IS NULL THEN
    SELECT 1 AS Error, 'No se recibió el Json.' AS ErrorDesc, 0 AS ID_Json_Entrante;
  ELSE
    INSERT INTO FHL_Wst_Entrante (ID_Estatus, Wst_Json_ArchivoNombre, Wst_Json)
    VALUES (COALESCE(ID_Estatus, 1), Wst_Json_ArchivoNombre, Wst_Json);
    SELECT 0 AS Error, 'Json recibido.' AS ErrorDesc, LAST_INSERT_ID() AS ID_Json_Entrante;
  END IF;
END //
DELIMITER ;

-- The caller's UUID must be an active FHL_Wst_Sesion row; returns its ID_PersonaUsuario.
DROP PROCEDURE IF EXISTS sp_FHL_validaUUID;
DELIMITER //
CREATE PROCEDURE sp_FHL_validaUUID(IN UUID VARCHAR(64))
BEGIN
  DECLARE vUsuario INT DEFAULT NULL;
  SELECT s.ID_PersonaUsuario INTO vUsuario FROM FHL_Wst_Sesion s
  WHERE s.Wst_Ses_UUID = TRIM(UUID) AND s.ID_Estatus = 1;
  IF vUsuario IS NULL THEN
    SELECT 1 AS Error, CONCAT('El UUID ', COALESCE(UUID, ''), ' no es válido.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'UUID válido.' AS ErrorDesc, vUsuario AS ID_PersonaUsuario;
  END IF;
END //
DELIMITER ;

-- Reads the order out of the stored JSON into MELVIFEN_Wst02_OrdenSalida / _OrdenSalidaDetalle.
-- Refuses a JSON that is not valid, an order without reference or lines, a line without product
-- key or quantity, and a reference that already has an outbound order.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Wst_02;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Wst_02(IN ID_Json_Entrante INT)
BEGIN
  DECLARE vId INT DEFAULT ID_Json_Entrante;
  DECLARE vJson LONGTEXT DEFAULT NULL;
  DECLARE vRef VARCHAR(100);
  DECLARE vMal INT DEFAULT 0;
  SELECT e.Wst_Json INTO vJson FROM FHL_Wst_Entrante e WHERE e.ID_Json_Entrante = vId;
  SET vRef = NULLIF(TRIM(JSON_VALUE(vJson, '$.Osa_Referencia')), '');
  IF vJson IS NULL THEN
    SELECT 1 AS Error, CONCAT('No existe el Json ', COALESCE(vId, ''), '.') AS ErrorDesc;
  ELSEIF NOT JSON_VALID(vJson) THEN
    SELECT 1 AS Error, 'El Json recibido no es válido.' AS ErrorDesc;
  ELSEIF vRef IS NULL THEN
    SELECT 1 AS Error, 'El Json no trae Osa_Referencia.' AS ErrorDesc;
  ELSEIF COALESCE(JSON_LENGTH(vJson, '$.Detalle'), 0) = 0 THEN
    SELECT 1 AS Error, 'El Json no trae partidas (Detalle).' AS ErrorDesc;
  ELSEIF EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.Osa_Referencia = vRef) THEN
    SELECT 1 AS Error, CONCAT('La referencia ', vRef, ' ya tiene orden de salida.') AS ErrorDesc;
  ELSE
    SELECT COUNT(*) INTO vMal
    FROM JSON_TABLE(vJson, '$.Detalle[*]' COLUMNS (
           Clave VARCHAR(100) PATH '$.Prd_ClaveProducto',
           Cantidad DECIMAL(18,4) PATH '$.Osd_Cantidad')) d
    WHERE NULLIF(TRIM(d.Clave), '') IS NULL OR COALESCE(d.Cantidad, 0) <= 0;
    IF vMal > 0 THEN
      SELECT 1 AS Error, 'Hay partidas sin Prd_ClaveProducto o con Osd_Cantidad menor o igual a cero.' AS ErrorDesc;
    ELSE
      DELETE FROM MELVIFEN_Wst02_OrdenSalidaDetalle WHERE MELVIFEN_Wst02_OrdenSalidaDetalle.ID_Json_Entrante = vId;
      DELETE FROM MELVIFEN_Wst02_OrdenSalida WHERE MELVIFEN_Wst02_OrdenSalida.ID_Json_Entrante = vId;
      INSERT INTO MELVIFEN_Wst02_OrdenSalida
        (ID_Json_Entrante, Osa_Referencia, ID_Almacen,
         ID_EntidadNegocioClienteOrigen, ID_EntidadNegocioDireccionOrigen,
         ID_EntidadNegocioClienteDestino, ID_EntidadNegocioDireccionDestino,
         Osa_FechaEmbarque, Osa_FechaCompromisoInicio, Osa_FechaCompromisoTermino, Osa_Observaciones)
      VALUES
        (vId, vRef, JSON_VALUE(vJson, '$.ID_Almacen'),
         JSON_VALUE(vJson, '$.ID_EntidadNegocioClienteOrigen'), JSON_VALUE(vJson, '$.ID_EntidadNegocioDireccionOrigen'),
         JSON_VALUE(vJson, '$.ID_EntidadNegocioClienteDestino'), JSON_VALUE(vJson, '$.ID_EntidadNegocioDireccionDestino'),
         STR_TO_DATE(JSON_VALUE(vJson, '$.Osa_FechaEmbarque'), '%Y%m%d %H:%i'),
         STR_TO_DATE(JSON_VALUE(vJson, '$.Osa_FechaCompromisoInicio'), '%Y%m%d %H:%i'),
         STR_TO_DATE(JSON_VALUE(vJson, '$.Osa_FechaCompromisoTermino'), '%Y%m%d %H:%i'),
         JSON_VALUE(vJson, '$.Osa_Observaciones'));
      INSERT INTO MELVIFEN_Wst02_OrdenSalidaDetalle (ID_Json_Entrante, Prd_ClaveProducto, Osd_Cantidad, Osd_Lote)
      SELECT vId, TRIM(d.Clave), d.Cantidad, NULLIF(TRIM(d.Lote), '')
      FROM JSON_TABLE(vJson, '$.Detalle[*]' COLUMNS (
             Clave VARCHAR(100) PATH '$.Prd_ClaveProducto',
             Cantidad DECIMAL(18,4) PATH '$.Osd_Cantidad',
             Lote VARCHAR(100) PATH '$.Osd_Lote')) d;
      SELECT 0 AS Error, CONCAT('Orden ', vRef, ' recibida.') AS ErrorDesc;
    END IF;
  END IF;
END //
DELIMITER ;

-- Creates the outbound order (FHL_OrdenSalida + FHL_OrdenSalidaDetalle) from the order that
-- sp_MELVIFEN_Wst_02 stored; its ticket ID_Incidencia is <ID_PersonaEntidad>-<the order's id>. Every
-- product key must be a known product (FHL_Producto.Prd_ClaveProducto), else nothing is written.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Wst02_Genera_OrdenSalida;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Wst02_Genera_OrdenSalida(IN ID_Json_Entrante INT)
BEGIN
  DECLARE vId INT DEFAULT ID_Json_Entrante;
  DECLARE vRef VARCHAR(100) DEFAULT NULL;
  DECLARE vTicket VARCHAR(30) DEFAULT NULL;
  DECLARE vFalta VARCHAR(100) DEFAULT NULL;
  DECLARE vOrden INT;
  DECLARE EXIT HANDLER FOR SQLEXCEPTION
  BEGIN
    ROLLBACK;
    SELECT 1 AS Error, 'No fue posible generar la orden de salida.' AS ErrorDesc;
  END;
  SELECT c.Osa_Referencia, c.ID_Incidencia INTO vRef, vTicket
  FROM MELVIFEN_Wst02_OrdenSalida c WHERE c.ID_Json_Entrante = vId;
  SELECT d.Prd_ClaveProducto INTO vFalta
  FROM MELVIFEN_Wst02_OrdenSalidaDetalle d
  WHERE d.ID_Json_Entrante = vId
    AND NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = d.Prd_ClaveProducto)
  LIMIT 1;
  IF vRef IS NULL THEN
    SELECT 1 AS Error, CONCAT('No hay orden recibida para el Json ', COALESCE(vId, ''), '.') AS ErrorDesc;
  ELSEIF vTicket IS NOT NULL THEN
    SELECT 1 AS Error, CONCAT('La orden ', vRef, ' ya fue generada: ', vTicket, '.') AS ErrorDesc;
  ELSEIF vFalta IS NOT NULL THEN
    SELECT 1 AS Error, CONCAT('El producto ', vFalta, ' no existe.') AS ErrorDesc;
  ELSE
    START TRANSACTION;
    INSERT INTO FHL_OrdenSalida
      (ID_Incidencia, ID_Almacen, ID_EntidadNegocioClienteOrigen, ID_EntidadNegocioDireccionOrigen,
       ID_EntidadNegocioClienteDestino, ID_EntidadNegocioDireccionDestino, ID_Estatus,
       Osa_Referencia, Osa_FechaEmbarque, Osa_FechaCompromisoInicio, Osa_FechaCompromisoTermino,
       Osa_Observaciones)
    SELECT CONCAT('TMP', UUID_SHORT()), c.ID_Almacen, c.ID_EntidadNegocioClienteOrigen, c.ID_EntidadNegocioDireccionOrigen,
           c.ID_EntidadNegocioClienteDestino, c.ID_EntidadNegocioDireccionDestino, 1,
           c.Osa_Referencia, c.Osa_FechaEmbarque, c.Osa_FechaCompromisoInicio, c.Osa_FechaCompromisoTermino,
           c.Osa_Observaciones
    FROM MELVIFEN_Wst02_OrdenSalida c WHERE c.ID_Json_Entrante = vId;
    SET vOrden = LAST_INSERT_ID(), vTicket = fn_FHL_TicketSalida(NULL, vOrden);
    UPDATE FHL_OrdenSalida o SET o.ID_Incidencia = vTicket WHERE o.ID_OrdenSalida = vOrden;
    INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, Osd_Cantidad, Osd_Lote)
    SELECT vOrden, vTicket, (SELECT MIN(p.ID_Producto) FROM FHL_Producto p WHERE p.Prd_ClaveProducto = d.Prd_ClaveProducto),
           d.Osd_Cantidad, d.Osd_Lote
    FROM MELVIFEN_Wst02_OrdenSalidaDetalle d
    WHERE d.ID_Json_Entrante = vId
    ORDER BY d.ID_Wst02_OrdenSalidaDetalle;
    UPDATE MELVIFEN_Wst02_OrdenSalida SET ID_Incidencia = vTicket WHERE MELVIFEN_Wst02_OrdenSalida.ID_Json_Entrante = vId;
    COMMIT;
    SELECT 0 AS Error, CONCAT('Orden de salida ', vTicket, ' generada.') AS ErrorDesc, vTicket AS ID_Incidencia;
  END IF;
END //
DELIMITER ;

-- Stores the reply sent for a received JSON.
DROP PROCEDURE IF EXISTS sp_FHL_Wst_Saliente;
DELIMITER //
CREATE PROCEDURE sp_FHL_Wst_Saliente(IN ID_Json_Entrante INT, IN Jsa_Json LONGTEXT)
BEGIN
  INSERT INTO FHL_Wst_Saliente (ID_Json_Entrante, Jsa_Json) VALUES (ID_Json_Entrante, Jsa_Json);
  SELECT 0 AS Error, 'Json de respuesta guardado.' AS ErrorDesc, ID_Json_Entrante AS ID_Json_Entrante;
END //
DELIMITER ;

-- FHL_Wst_03(UUID, referencia): sp_FHL_Wst_ReferenciaEntrante -> sp_FHL_validaUUID ->
-- sp_MELVIFEN_WST03_ConsultaEstatus, whose ErrorDesc is the reply's message.
DROP PROCEDURE IF EXISTS sp_FHL_Wst_ReferenciaEntrante;
DELIMITER //
CREATE PROCEDURE sp_FHL_Wst_ReferenciaEntrante(IN Incidencia VARCHAR(100))
BEGIN
  IF NULLIF(TRIM(Incidencia), '') IS NULL THEN
    SELECT 1 AS Error, 'No se indicó la referencia.' AS ErrorDesc;
  ELSE
    INSERT INTO FHL_Wst_ReferenciaEntrante (Incidencia) VALUES (TRIM(Incidencia));
    SELECT 0 AS Error, 'Referencia recibida.' AS ErrorDesc, TRIM(Incidencia) AS REF;
  END IF;
END //
DELIMITER ;

-- The status of the outbound order whose reference (Osa_Referencia) or ticket (ID_Incidencia) is given.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_WST03_ConsultaEstatus;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_WST03_ConsultaEstatus(IN Incidencia VARCHAR(100))
BEGIN
  DECLARE vRef VARCHAR(100) DEFAULT TRIM(Incidencia);
  DECLARE vTicket VARCHAR(30) DEFAULT NULL;
  DECLARE vOsaRef VARCHAR(100);
  DECLARE vEstatus INT;
  DECLARE vFecha DATETIME;
  DECLARE vPartidas INT DEFAULT 0;
  SELECT o.ID_Incidencia, o.Osa_Referencia, o.ID_Estatus, o.Osa_FechaRegistro
    INTO vTicket, vOsaRef, vEstatus, vFecha
  FROM FHL_OrdenSalida o
  WHERE o.Osa_Referencia = vRef OR o.ID_Incidencia = vRef
  ORDER BY o.ID_OrdenSalida DESC LIMIT 1;
  IF vTicket IS NULL THEN
    SELECT 1 AS Error, CONCAT('No existe orden de salida con la referencia ', COALESCE(vRef, ''), '.') AS ErrorDesc;
  ELSE
    SELECT COUNT(*) INTO vPartidas FROM FHL_OrdenSalidaDetalle d WHERE d.ID_Incidencia = vTicket;
    SELECT 0 AS Error,
           CONCAT('Orden de salida ', vTicket, ', referencia ', COALESCE(vOsaRef, ''), ': ID_Estatus ', vEstatus,
                  ', registrada ', DATE_FORMAT(vFecha, '%Y%m%d %H:%i'), ', ', vPartidas, ' partidas.') AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- FHL_Wst_43 / FHL_Wst_44: the shop's REST API, read by row position (column valor):
-- 0 base URL, 1 user, 2 password, 3 token path, 4 product path (+EAN), 5 bulk path.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Wst_Consulta_Credenciales;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Wst_Consulta_Credenciales()
BEGIN
  SELECT c.Wcr_Parametro, c.valor FROM MELVIFEN_Wst_Credenciales c ORDER BY c.Wcr_Orden;
END //
DELIMITER ;

-- The products of one ticket with their stock (Prd_EAN, Disponible = stock on hand, FHL_Inventario):
-- tipo '0' = an inbound order's ticket (FHL_OrdenEntradaDetalle), else an outbound order's
-- (FHL_OrdenSalidaDetalle). Products without EAN are left out.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Wst_Consulta_Stock;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Wst_Consulta_Stock(IN tipo VARCHAR(10), IN incidencia VARCHAR(30))
BEGIN
  IF TRIM(tipo) = '0' THEN
    SELECT p.Prd_EAN, CAST(COALESCE((SELECT SUM(i.Inv_Cantidad) FROM FHL_Inventario i WHERE i.ID_Producto = p.ID_Producto), 0) AS DOUBLE) AS Disponible
    FROM FHL_Producto p
    WHERE p.ID_Producto IN (SELECT d.ID_Producto FROM FHL_OrdenEntradaDetalle d WHERE d.ID_Incidencia = TRIM(incidencia))
      AND NULLIF(TRIM(p.Prd_EAN), '') IS NOT NULL
    ORDER BY p.Prd_EAN;
  ELSE
    SELECT p.Prd_EAN, CAST(COALESCE((SELECT SUM(i.Inv_Cantidad) FROM FHL_Inventario i WHERE i.ID_Producto = p.ID_Producto), 0) AS DOUBLE) AS Disponible
    FROM FHL_Producto p
    WHERE p.ID_Producto IN (SELECT d.ID_Producto FROM FHL_OrdenSalidaDetalle d WHERE d.ID_Incidencia = TRIM(incidencia))
      AND NULLIF(TRIM(p.Prd_EAN), '') IS NOT NULL
    ORDER BY p.Prd_EAN;
  END IF;
END //
DELIMITER ;

-- Every active product that has an EAN, with its stock on hand (the full inventory picture).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Wst_Consulta_StockPicture;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Wst_Consulta_StockPicture()
BEGIN
  SELECT p.Prd_EAN, CAST(COALESCE((SELECT SUM(i.Inv_Cantidad) FROM FHL_Inventario i WHERE i.ID_Producto = p.ID_Producto), 0) AS DOUBLE) AS Disponible
  FROM FHL_Producto p
  WHERE p.ID_Estatus = 1 AND NULLIF(TRIM(p.Prd_EAN), '') IS NOT NULL
  ORDER BY p.Prd_EAN;
END //
DELIMITER ;

-- Log of each push to the shop.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Wst_Saliente_Stock;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Wst_Saliente_Stock(
  IN ID_Incidencia      VARCHAR(30),
  IN ID_Wst_Tipo        VARCHAR(20),
  IN ID_PersonaUsuario  INT,
  IN Wst_Token          VARCHAR(500),
  IN Wst_Url_Stock      VARCHAR(500),
  IN Wst_Json_Salida    LONGTEXT,
  IN Wst_Json_Respuesta LONGTEXT)
BEGIN
  INSERT INTO MELVIFEN_Wst_Saliente_Stock
    (ID_Incidencia, ID_Wst_Tipo, ID_PersonaUsuario, Wst_Token, Wst_Url_Stock, Wst_Json_Salida, Wst_Json_Respuesta)
  VALUES
    (NULLIF(ID_Incidencia, ''), ID_Wst_Tipo, ID_PersonaUsuario, Wst_Token, Wst_Url_Stock, Wst_Json_Salida, Wst_Json_Respuesta);
  SELECT 0 AS Error, 'Envío registrado.' AS ErrorDesc;
END //
DELIMITER ;

-- Seed: the shop stand-in (stubs/Shop, http://127.0.0.1:8095), one caller UUID and two products
-- with stock for the README example.
INSERT IGNORE INTO MELVIFEN_Wst_Credenciales (Wcr_Orden, Wcr_Parametro, valor) VALUES
  (0, 'WS_Url',         'http://127.0.0.1:8095'),
  (1, 'WS_Usuario',     'wms'),
  (2, 'WS_Contrasena',  'wms'),
  (3, 'WS_Token',       '/rest/V1/integration/admin/token'),
  (4, 'WS_UrlProducto', '/rest/V1/products/'),
  (5, 'WS_UrlBulk',     '/rest/async/bulk/V1/products');
INSERT IGNORE INTO FHL_Wst_Sesion (Wst_Ses_UUID, ID_PersonaUsuario, ID_Estatus) VALUES
  ('6f1c2a9e-4b7d-4e2a-9c3f-000000000027', 27, 1);
INSERT IGNORE INTO FHL_Producto (ID_Producto, Prd_ClaveProducto, Prd_EAN, Prd_Descripcion) VALUES
  (1, 'P-0001', '7501000000011', 'Producto de ejemplo 1'),
  (2, 'P-0002', '7501000000028', 'Producto de ejemplo 2');
INSERT IGNORE INTO FHL_Inventario (ID_Inventario, ID_Almacen, ID_Producto, Inv_Lote, Inv_Cantidad) VALUES
  (1, 1, 1, 'L-01', 40),
  (2, 1, 2, 'L-02', 15);
