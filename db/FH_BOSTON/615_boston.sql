-- FH_BOSTON's posting interface with its partner (clsFHL_prc_OrdenEntrada.Afecta_Entrada -> EnviaNotificacionBostonEntradaAfectada,
-- clsFHL_Prc_OrdenSalida.EnviaNotificacionBostonSalidaAfectada): a posted ticket owes the partner one message, generated here
-- into MELVIFEN_XML_Saliente and sent by clsMELVIFEN_WS_Interfaz; the partner's reply (MELVIFEN_XML_Entrante) marks it sent.
--   a posted receipt (FHL_OrdenEntrada, status 2): Wst_43R, the stock it brought in;
--   a posted outbound order (FHL_OrdenSalida, status 2): Wst_02R, what was shipped.
ALTER TABLE MELVIFEN_XML_Saliente ADD COLUMN IF NOT EXISTS ID_Incidencia VARCHAR(30) NULL;
ALTER TABLE MELVIFEN_XML_Saliente ADD COLUMN IF NOT EXISTS Xsa_Transaccion VARCHAR(20) NULL;

DROP FUNCTION IF EXISTS fn_FHL_XmlTexto;
CREATE FUNCTION fn_FHL_XmlTexto(t LONGTEXT) RETURNS LONGTEXT DETERMINISTIC
  RETURN REPLACE(REPLACE(REPLACE(IFNULL(t, ''), '&', '&amp;'), '<', '&lt;'), '>', '&gt;');

DROP FUNCTION IF EXISTS fn_FHL_XmlCantidad;
CREATE FUNCTION fn_FHL_XmlCantidad(q DECIMAL(18,4)) RETURNS VARCHAR(30) DETERMINISTIC
  RETURN TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(IFNULL(q, 0) AS CHAR)));

-- Generates (or regenerates, while unsent) the message the ticket owes; vSolo limits it to one transaction.
-- vErr: 1 no such ticket, 2 not posted, 3 another transaction than vSolo, 1001 sent already (nothing to send).
DROP PROCEDURE IF EXISTS sp_FHL_BostonGeneraXML;
DELIMITER //
CREATE PROCEDURE sp_FHL_BostonGeneraXML(IN vTicket VARCHAR(30), IN vUser INT, IN vSolo VARCHAR(20),
  OUT vErr INT, OUT vDesc VARCHAR(250), OUT vXML LONGTEXT, OUT vId INT, OUT vTrans VARCHAR(20))
proc: BEGIN
  DECLARE vOe INT DEFAULT NULL;
  DECLARE vOs INT DEFAULT NULL;
  DECLARE vEst INT DEFAULT NULL;
  DECLARE vEnviado DATETIME DEFAULT NULL;
  SET vErr = 0, vDesc = '', vXML = NULL, vId = NULL, vTrans = NULL;
  SELECT o.ID_OrdenEntrada, o.ID_Estatus INTO vOe, vEst FROM FHL_OrdenEntrada o WHERE o.ID_Incidencia = vTicket;
  IF vOe IS NOT NULL THEN
    SET vTrans = 'Wst_43R';
  ELSE
    SELECT o.ID_OrdenSalida, o.ID_Estatus INTO vOs, vEst FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = vTicket;
    IF vOs IS NOT NULL THEN SET vTrans = 'Wst_02R'; END IF;
  END IF;
  IF vTrans IS NULL THEN
    SET vErr = 1, vDesc = CONCAT('No existe el ticket ', IFNULL(vTicket, ''), '.'); LEAVE proc;
  END IF;
  IF IFNULL(vEst, 0) <> 2 THEN
    SET vErr = 2, vDesc = CONCAT('El ticket ', vTicket, ' no está afectado.'); LEAVE proc;
  END IF;
  IF IFNULL(vSolo, vTrans) <> vTrans THEN
    SET vErr = 3, vDesc = CONCAT('El ticket ', vTicket, ' no genera ', vSolo, ' sino ', vTrans, '.'); LEAVE proc;
  END IF;
  SELECT x.ID_XML_Saliente, x.Xsa_FechaEnvio INTO vId, vEnviado FROM MELVIFEN_XML_Saliente x
  WHERE x.ID_Incidencia = vTicket AND x.Xsa_Transaccion = vTrans ORDER BY x.ID_XML_Saliente DESC LIMIT 1;
  IF vEnviado IS NOT NULL THEN
    SET vErr = 1001, vDesc = CONCAT('El ', vTrans, ' del ticket ', vTicket, ' ya fue enviado.'); LEAVE proc;
  END IF;
  IF vTrans = 'Wst_43R' THEN
    SELECT CONCAT('<v1:MELVIFEN_Wst_43R><Header><ID_Incidencia>', fn_FHL_XmlTexto(o.ID_Incidencia), '</ID_Incidencia><Referencia>',
             fn_FHL_XmlTexto(o.Oen_Referencia), '</Referencia><Tipo>ENTRADA</Tipo><Fecha>', DATE_FORMAT(IFNULL(o.Oen_FechaAfectacion, NOW()), '%Y-%m-%dT%H:%i:%s'),
             '</Fecha></Header><Detail>',
             IFNULL((SELECT GROUP_CONCAT(CONCAT('<Partida><Prd_ClaveProducto>', fn_FHL_XmlTexto(p.Prd_ClaveProducto), '</Prd_ClaveProducto><Cantidad>',
                       fn_FHL_XmlCantidad(d.Oed_CantidadRecibida), '</Cantidad><Lote>', fn_FHL_XmlTexto(d.Oed_Lote), '</Lote><Tarima>',
                       fn_FHL_XmlTexto(d.Oed_Tarima), '</Tarima></Partida>') ORDER BY d.ID_OrdenEntradaDetalle SEPARATOR '')
                     FROM FHL_OrdenEntradaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
                     WHERE d.ID_OrdenEntrada = o.ID_OrdenEntrada AND d.Oed_FechaAfectacionInventario IS NOT NULL), ''),
             '</Detail></v1:MELVIFEN_Wst_43R>') INTO vXML
    FROM FHL_OrdenEntrada o WHERE o.ID_OrdenEntrada = vOe;
  ELSE
    SELECT CONCAT('<v1:MELVIFEN_Wst_02R><Header><ID_Incidencia>', fn_FHL_XmlTexto(o.ID_Incidencia), '</ID_Incidencia><Referencia>',
             fn_FHL_XmlTexto(o.Osa_Referencia), '</Referencia><Fecha>', DATE_FORMAT(IFNULL(o.Osa_FechaAfectacion, NOW()), '%Y-%m-%dT%H:%i:%s'),
             '</Fecha></Header><Detail>',
             IFNULL((SELECT GROUP_CONCAT(CONCAT('<Partida><Prd_ClaveProducto>', fn_FHL_XmlTexto(p.Prd_ClaveProducto), '</Prd_ClaveProducto><Cantidad>',
                       fn_FHL_XmlCantidad(d.Osd_Cantidad), '</Cantidad></Partida>') ORDER BY d.ID_OrdenSalidaDetalle SEPARATOR '')
                     FROM FHL_OrdenSalidaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
                     WHERE d.ID_OrdenSalida = o.ID_OrdenSalida), ''),
             '</Detail></v1:MELVIFEN_Wst_02R>') INTO vXML
    FROM FHL_OrdenSalida o WHERE o.ID_OrdenSalida = vOs;
  END IF;
  IF vId IS NULL THEN
    INSERT INTO MELVIFEN_XML_Saliente (ID_Incidencia, Xsa_Transaccion, Xsa_XML_ArchivoNombre, Xsa_FechaRegistro)
    VALUES (vTicket, vTrans, CONCAT(vTrans, '_', vTicket, '.xml'), NOW());
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_XML_Saliente x SET x.ID_PersonaUsuario = vUser, x.Xsa_XML = vXML, x.Xsa_FechaGeneracionArchivo = NOW()
  WHERE x.ID_XML_Saliente = vId;
  SET vDesc = CONCAT(vTrans, ' del ticket ', vTicket, ' generado.');
END //
DELIMITER ;

-- The message a ticket still owes (no row: nothing to send): Transaccion, and once generated its XML and ID_XML_Saliente.
DROP PROCEDURE IF EXISTS sp_FHL_ObtieneMensajeAEnviar;
DELIMITER //
CREATE PROCEDURE sp_FHL_ObtieneMensajeAEnviar(IN id_incidencia VARCHAR(30), IN Id_PersonaUsuario INT)
BEGIN
  SELECT t.ID_Incidencia, t.Transaccion, x.ID_XML_Saliente, x.Xsa_XML AS XML
  FROM (SELECT o.ID_Incidencia, 'Wst_43R' AS Transaccion FROM FHL_OrdenEntrada o WHERE o.ID_Incidencia = id_incidencia AND o.ID_Estatus = 2
        UNION ALL
        SELECT o.ID_Incidencia, 'Wst_02R' FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = id_incidencia AND o.ID_Estatus = 2) t
  LEFT JOIN MELVIFEN_XML_Saliente x ON x.ID_XML_Saliente =
    (SELECT MAX(s.ID_XML_Saliente) FROM MELVIFEN_XML_Saliente s WHERE s.ID_Incidencia = t.ID_Incidencia AND s.Xsa_Transaccion = t.Transaccion)
  WHERE x.Xsa_FechaEnvio IS NULL;
END //
DELIMITER ;

-- Generates the ticket's message. Receipts (batch with OUTPUT variables, @DevuelveSet = 0): Err, ErrDesc, xml, idXmlSaliente.
-- Outbound orders (no @DevuelveSet: a set): one row ID_XML_Saliente, XML, Transaccion, or no row when there is nothing to send.
DROP PROCEDURE IF EXISTS sp_FHL_Wst_02R_EnviaXML;
DELIMITER //
CREATE PROCEDURE sp_FHL_Wst_02R_EnviaXML(IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT, IN DevuelveSet VARCHAR(5),
  OUT Err INT, OUT ErrDesc VARCHAR(250), OUT xml LONGTEXT, OUT idXmlSaliente INT)
BEGIN
  DECLARE vTrans VARCHAR(20);
  CALL sp_FHL_BostonGeneraXML(ID_Incidencia, ID_PersonaUsuario, NULL, Err, ErrDesc, xml, idXmlSaliente, vTrans);
  IF IFNULL(DevuelveSet, '1') NOT IN ('0', 'False') THEN
    SELECT idXmlSaliente AS ID_XML_Saliente, xml AS XML, vTrans AS Transaccion, Err AS Error, ErrDesc AS ErrorDesc FROM DUAL WHERE Err = 0;
  END IF;
END //
DELIMITER ;

-- Generates a receipt's Wst_43R; with @DevuelveSet the last row carries Error, ErrorDesc, ID_XML_Saliente.
DROP PROCEDURE IF EXISTS sp_FHL_GeneraWst_43R;
DELIMITER //
CREATE PROCEDURE sp_FHL_GeneraWst_43R(IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT, IN DevuelveSet VARCHAR(5))
BEGIN
  DECLARE vErr INT; DECLARE vDesc VARCHAR(250); DECLARE vXML LONGTEXT; DECLARE vId INT; DECLARE vTrans VARCHAR(20);
  CALL sp_FHL_BostonGeneraXML(ID_Incidencia, ID_PersonaUsuario, 'Wst_43R', vErr, vDesc, vXML, vId, vTrans);
  IF IFNULL(DevuelveSet, '1') NOT IN ('0', 'False') THEN
    SELECT vErr AS Error, vDesc AS ErrorDesc, vId AS ID_XML_Saliente;
  END IF;
END //
DELIMITER ;

-- The partner's stored reply answers the outgoing message: it is sent.
DROP PROCEDURE IF EXISTS sp_FHL_ActualizaXMLSaliente;
DELIMITER //
CREATE PROCEDURE sp_FHL_ActualizaXMLSaliente(IN id_XMLSaliente INT, IN ID_XMlEntrante INT)
BEGIN
  DECLARE vN INT;
  UPDATE MELVIFEN_XML_Saliente x SET x.ID_XML_Entrante = ID_XMlEntrante, x.Xsa_FechaEnvio = NOW(), x.ID_Estatus = 2
  WHERE x.ID_XML_Saliente = id_XMLSaliente;
  SET vN = ROW_COUNT();
  SELECT IF(vN > 0, 0, 1) AS Error, IF(vN > 0, 'XML saliente enviado.', 'No existe el XML saliente.') AS ErrorDesc;
END //
DELIMITER ;
