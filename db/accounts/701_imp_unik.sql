-- UNIK door-to-door deliveries (clsMELVIFEN_Imp_OrdenSalida.OrdenUNIKentregas): staging, generation, tariffs.

-- One staged delivery line (named call). Reads Tables[0] Error / ErrorDesc. A line without Pedido is refused.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GuardaImportacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GuardaImportacion(
  IN ID_personaUsuario VARCHAR(50), IN ID_TipoCarga VARCHAR(50), IN Zon_ter_col_cp VARCHAR(255), IN sector VARCHAR(255),
  IN Claveasesora VARCHAR(100), IN Asesora VARCHAR(255), IN Clasificacion VARCHAR(100), IN Direccion VARCHAR(500),
  IN Colonia VARCHAR(255), IN Ciudad VARCHAR(255), IN ReferenciaDir VARCHAR(500), IN Telefonos VARCHAR(255),
  IN Pedido VARCHAR(100), IN TipoPedido VARCHAR(100), IN TipoEntrega VARCHAR(100), IN Documentos VARCHAR(255),
  IN TotalFC VARCHAR(50), IN DescripcionFC VARCHAR(255), IN TotalCajas VARCHAR(50), IN Cubicaje VARCHAR(50),
  IN PesoCaja VARCHAR(50), IN `Campaña` VARCHAR(100), IN Fecha VARCHAR(50), IN Zona VARCHAR(100), IN TipoCaja VARCHAR(100),
  IN Codigobarras VARCHAR(100), IN Transportista VARCHAR(100), IN ImpFtp_Estado VARCHAR(100), IN ImpFtp_CP VARCHAR(50),
  IN ImpFtp_Porteador VARCHAR(100), IN ImpFtp_FechaEmbarque VARCHAR(50), IN ImpFtp_Guia VARCHAR(100),
  IN ImpFtp_FechaEntrega VARCHAR(50), IN ImpFtp_Contacto VARCHAR(255), IN NumLinea VARCHAR(20), IN archivo VARCHAR(255),
  IN archivoComp VARCHAR(255))
BEGIN
  IF NULLIF(TRIM(Pedido), '') IS NULL THEN
    SELECT 1 AS Error, 'Es necesario el pedido' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionFtp (ID_PersonaUsuario, ID_TipoCarga, ImpFtp_Zon_ter_col_cp, ImpFtp_Sector, ImpFtp_ClaveAsesora,
      ImpFtp_Asesora, ImpFtp_Clasificacion, ImpFtp_Direccion, ImpFtp_Colonia, ImpFtp_Ciudad, ImpFtp_ReferenciaDir, ImpFtp_Telefonos,
      ImpFtp_Pedido, ImpFtp_TipoPedido, ImpFtp_TipoEntrega, ImpFtp_Documentos, ImpFtp_TotalFC, ImpFtp_DescripcionFC,
      ImpFtp_TotalCajas, ImpFtp_Cubicaje, ImpFtp_PesoCaja, ImpFtp_Campana, ImpFtp_Fecha, ImpFtp_Zona, ImpFtp_TipoCaja,
      ImpFtp_Codigobarras, ImpFtp_Transportista, ImpFtp_Estado, ImpFtp_CP, ImpFtp_Porteador, ImpFtp_FechaEmbarque, ImpFtp_Guia,
      ImpFtp_FechaEntrega, ImpFtp_Contacto, ImpFtp_NumLinea, ImpFtp_Archivo, ImpFtp_ArchivoComp)
    VALUES (ID_personaUsuario, ID_TipoCarga, Zon_ter_col_cp, sector, Claveasesora, Asesora, Clasificacion, Direccion, Colonia,
      Ciudad, ReferenciaDir, Telefonos, Pedido, TipoPedido, TipoEntrega, Documentos, TotalFC, DescripcionFC, TotalCajas,
      Cubicaje, PesoCaja, `Campaña`, Fecha, Zona, TipoCaja, Codigobarras, Transportista, ImpFtp_Estado, ImpFtp_CP,
      ImpFtp_Porteador, ImpFtp_FechaEmbarque, ImpFtp_Guia, ImpFtp_FechaEntrega, ImpFtp_Contacto, NumLinea, archivo, archivoComp);
    SELECT 0 AS Error, 'Datos Procesados' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- One outbound order (ticket <ID_PersonaEntidad>-<id>, Osa_Referencia = Pedido) for each Pedido of the file, one line for each of its
-- staged rows (one delivery, no product: ID_Producto 0, quantity TotalCajas or 1); each row's ImpFtp_StatusConsumo
-- gets the ticket, which the import writes on the line. Returns one row a generated order (none: empty result).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraImpFTP;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraImpFTP(IN Archivo VARCHAR(255), IN ID_PersonaUsuario VARCHAR(50))
BEGIN
  DECLARE vDone INT DEFAULT 0;
  DECLARE vPedido VARCHAR(100);
  DECLARE vMin, vId INT;
  DECLARE vTicket VARCHAR(30);
  DECLARE c CURSOR FOR SELECT f.ImpFtp_Pedido, MIN(f.ID_ImportacionFtp) FROM MELVIFEN_ImportacionFtp f
    WHERE f.ImpFtp_Archivo = Archivo AND f.ID_Incidencia IS NULL GROUP BY f.ImpFtp_Pedido;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET vDone = 1;
  CREATE TEMPORARY TABLE IF NOT EXISTS tmp_ImpFtpGeneradas (ID_Incidencia VARCHAR(30), ImpFtp_Pedido VARCHAR(100));
  DELETE FROM tmp_ImpFtpGeneradas;
  OPEN c;
  l: LOOP
    FETCH c INTO vPedido, vMin;
    IF vDone = 1 THEN LEAVE l; END IF;
    INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_PersonaUsuario, Osa_Orden, Osa_Referencia, Osa_Guia, Osa_AreaContacto,
      Osa_FechaEmbarque, Osa_FechaCompromisoInicio, Osa_Observaciones)
    SELECT CONCAT('FTP', f.ID_ImportacionFtp), ID_PersonaUsuario, f.ImpFtp_Pedido, f.ImpFtp_Pedido, NULLIF(f.ImpFtp_Guia, ''),
      IFNULL(NULLIF(f.ImpFtp_Contacto, ''), f.ImpFtp_Asesora), fn_MELVIFEN_ImpFecha(f.ImpFtp_FechaEmbarque),
      fn_MELVIFEN_ImpFecha(f.ImpFtp_FechaEntrega), CONCAT_WS(', ', NULLIF(f.ImpFtp_Direccion, ''), NULLIF(f.ImpFtp_Colonia, ''),
      NULLIF(f.ImpFtp_Ciudad, ''), NULLIF(f.ImpFtp_Estado, ''), NULLIF(f.ImpFtp_CP, ''))
    FROM MELVIFEN_ImportacionFtp f WHERE f.ID_ImportacionFtp = vMin;
    SET vId = LAST_INSERT_ID(), vTicket = fn_FHL_TicketSalida(NULL, vId);
    UPDATE FHL_OrdenSalida o SET o.ID_Incidencia = vTicket WHERE o.ID_OrdenSalida = vId;
    UPDATE MELVIFEN_ImportacionFtp f SET f.ID_Incidencia = vTicket, f.ImpFtp_StatusConsumo = CONCAT('Salida generada ', vTicket)
    WHERE f.ImpFtp_Archivo = Archivo AND f.ID_Incidencia IS NULL AND f.ImpFtp_Pedido = vPedido;
    INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad)
    SELECT vId, vTicket, 0, ID_PersonaUsuario, IFNULL(NULLIF(f.ImpFtp_TotalCajas, '') + 0, 1)
    FROM MELVIFEN_ImportacionFtp f WHERE f.ID_Incidencia = vTicket ORDER BY f.ID_ImportacionFtp;
    INSERT INTO tmp_ImpFtpGeneradas VALUES (vTicket, vPedido);
  END LOOP;
  CLOSE c;
  SELECT ID_Incidencia, ImpFtp_Pedido FROM tmp_ImpFtpGeneradas;
END //
DELIMITER ;

-- Tariffs of the generated deliveries: no tariff table is named by the code, so it only reports the orders it saw.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraImpFTP_Tarifas;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraImpFTP_Tarifas(IN Archivo VARCHAR(255), IN ID_PersonaUsuario VARCHAR(50))
BEGIN
  SELECT 0 AS Error, CONCAT(COUNT(DISTINCT f.ID_Incidencia), ' salidas') AS ErrorDesc
  FROM MELVIFEN_ImportacionFtp f WHERE f.ImpFtp_Archivo = Archivo AND f.ID_Incidencia IS NOT NULL;
END //
DELIMITER ;
