-- Outbound-order imports (clsMELVIFEN_Imp_OrdenSalida): per-row staging (sp_MELVIFEN_ImpSal, named calls) and
-- generation of the outbound orders from the staged rows of one file (sp_MELVIFEN_GeneraImpSalida).

-- The outbound-order tables are other areas' (FHL_OrdenSalida, FHL_OrdenSalidaDetalle, FHL_Producto; created before this
-- file): the columns the generation writes or reads.
ALTER TABLE FHL_OrdenSalida
  ADD COLUMN IF NOT EXISTS ID_OrdenSalida INT NOT NULL AUTO_INCREMENT UNIQUE,
  ADD COLUMN IF NOT EXISTS ID_PersonaUsuario INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioClienteOrigen INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioClienteDestino INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioDireccionOrigen INT NULL,
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioDireccionDestino INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Vehiculo INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Almacen INT NULL,
  ADD COLUMN IF NOT EXISTS ID_IncidenciaOrdenEmbarque VARCHAR(30) NULL,
  ADD COLUMN IF NOT EXISTS Osa_Orden VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaEmbarque DATETIME NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaCompromisoInicio DATETIME NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaCompromisoTermino DATETIME NULL,
  ADD COLUMN IF NOT EXISTS Osa_Guia VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_Cantidad DECIMAL(18,4) NULL,
  ADD COLUMN IF NOT EXISTS Osa_Observaciones VARCHAR(1000) NULL,
  ADD COLUMN IF NOT EXISTS Osa_Referencia VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_TarimaDoc VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_AreaContacto VARCHAR(100) NULL;
ALTER TABLE FHL_OrdenSalidaDetalle
  ADD COLUMN IF NOT EXISTS ID_OrdenSalida INT NULL,
  ADD COLUMN IF NOT EXISTS ID_Incidencia VARCHAR(30) NULL,
  ADD COLUMN IF NOT EXISTS ID_Producto INT NULL,
  ADD COLUMN IF NOT EXISTS ID_PersonaUsuario INT NULL,
  ADD COLUMN IF NOT EXISTS Osd_Cantidad DECIMAL(18,4) NOT NULL DEFAULT 0;
ALTER TABLE FHL_Producto ADD COLUMN IF NOT EXISTS Prd_ClaveProducto VARCHAR(50) NULL;

-- A date as typed in a sheet: dd/MM/yyyy [HH:mm], yyyyMMdd [HH:mm:ss] or yyyy-MM-dd [HH:mm:ss]; NULL otherwise.
DROP FUNCTION IF EXISTS fn_MELVIFEN_ImpFecha;
DELIMITER //
CREATE FUNCTION fn_MELVIFEN_ImpFecha(t VARCHAR(50)) RETURNS DATETIME DETERMINISTIC
BEGIN
  SET t = TRIM(t);
  IF t IS NULL OR t = '' THEN RETURN NULL; END IF;
  IF t LIKE '%/%' THEN RETURN COALESCE(STR_TO_DATE(t, '%d/%m/%Y %H:%i:%s'), STR_TO_DATE(t, '%d/%m/%Y %H:%i'), STR_TO_DATE(t, '%d/%m/%Y')); END IF;
  IF t LIKE '%-%' THEN RETURN COALESCE(STR_TO_DATE(t, '%Y-%m-%d %H:%i:%s'), STR_TO_DATE(t, '%Y-%m-%d %H:%i'), STR_TO_DATE(t, '%Y-%m-%d')); END IF;
  RETURN COALESCE(STR_TO_DATE(t, '%Y%m%d %H:%i:%s'), STR_TO_DATE(t, '%Y%m%d %H:%i'), STR_TO_DATE(t, '%Y%m%d'));
END //
DELIMITER ;

-- One staged line. Named calls: the RALTEVIO family (PIP, BL, DPT, DTT, VALMEVIO, JH, AGRO, EC, DRALELIX, DPP,
-- QUABEZA with @ID_TipoServicioDistribucion, Calranex), SKY (@ImpSal_IDEntidadNegocioProveedor, @Imp_Factura,
-- @Imp_RazonSocial, @ImpSal_CantidadApartada) and ADUANA/AEPTO (+ @ImpSal_GUIAHouse). Reads (row-std and std):
-- error / DescripcionError / ErrorDesc. A row without Referencia, product key or a numeric quantity is refused
-- (AEPTO checks nothing itself; the others check these before the call).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(
  IN ID_PersonaUsuario VARCHAR(50), IN ProcedimientoAlmacen VARCHAR(100), IN ProcedimientoDistribucion VARCHAR(100),
  IN ID_Almacen VARCHAR(50), IN ID_AlmacenLDD VARCHAR(50), IN ID_Transportista VARCHAR(50),
  IN ID_EntidadNegocioClienteOrigen VARCHAR(50), IN ID_EntidadNegocioDireccionOrigen VARCHAR(50),
  IN ID_EntidadNegocioClienteDestino VARCHAR(50), IN ID_EntidadNegocioDireccionDestino VARCHAR(50),
  IN ID_Pais VARCHAR(100), IN ID_Estado VARCHAR(100), IN ID_DelegacionMunicipio VARCHAR(100),
  IN ImpSal_Referencia VARCHAR(255), IN ImpSal_Pedido VARCHAR(255), IN ImpSal_Guia VARCHAR(255),
  IN ImpSal_Colonia VARCHAR(255), IN ImpSal_Calle VARCHAR(255), IN ImpSal_Numero VARCHAR(100), IN ImpSal_CP VARCHAR(50),
  IN ImpSal_Telefono VARCHAR(255), IN ImpSal_Email VARCHAR(255), IN ImpSal_Contacto VARCHAR(255),
  IN ImpSal_FechaEmbarque VARCHAR(50), IN ImpSal_FechaCompromisoInicio VARCHAR(50), IN ImpSal_FechaCompromisoTermino VARCHAR(50),
  IN ImpSal_Observaciones VARCHAR(1000), IN ID_Vehiculo VARCHAR(50), IN ImpSal_ClaveProducto VARCHAR(100),
  IN ImpSal_PO VARCHAR(255), IN ImpSal_SalesOrder VARCHAR(255), IN ImpSal_Cantidad VARCHAR(50), IN ImpSal_Tarima VARCHAR(255),
  IN ImpSal_Lote VARCHAR(255), IN ImpSal_Serie VARCHAR(255), IN ImpSal_SerieFabrica VARCHAR(255), IN ImpSal_SerieKit VARCHAR(255),
  IN ID_Proveedor VARCHAR(50), IN ImpSal_FechaRecepcion VARCHAR(50), IN ImpSal_LineaExcel VARCHAR(20), IN ImpSal_Archivo VARCHAR(255),
  IN ID_IncidenciaOrdenEmbarque VARCHAR(50), IN imp_CorreoDestinatario VARCHAR(255),
  IN ID_TipoServicioDistribucion VARCHAR(50), IN ImpSal_IDEntidadNegocioProveedor VARCHAR(50), IN Imp_Factura VARCHAR(255),
  IN Imp_RazonSocial VARCHAR(255), IN ImpSal_CantidadApartada VARCHAR(50), IN ImpSal_GUIAHouse VARCHAR(255))
BEGIN
  DECLARE vError VARCHAR(255) DEFAULT CASE
    WHEN NULLIF(TRIM(ImpSal_Referencia), '') IS NULL THEN 'Es necesario el numero de Referencia'
    WHEN NULLIF(TRIM(ImpSal_ClaveProducto), '') IS NULL THEN 'Es necesaria la Clave de Producto'
    WHEN NULLIF(TRIM(ImpSal_Cantidad), '') IS NULL THEN 'Es necesaria la Cantidad Solicitada'
    WHEN TRIM(ImpSal_Cantidad) NOT REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN CONCAT('La cantidad ', ImpSal_Cantidad, ' no es un numero')
  END;
  IF vError IS NOT NULL THEN
    SELECT 1 AS error, vError AS DescripcionError, vError AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionSal (ID_PersonaUsuario, ProcedimientoAlmacen, ProcedimientoDistribucion, ID_Almacen,
      ID_AlmacenLDD, ID_Transportista, ID_EntidadNegocioClienteOrigen, ID_EntidadNegocioDireccionOrigen,
      ID_EntidadNegocioClienteDestino, ID_EntidadNegocioDireccionDestino, ID_Pais, ID_Estado, ID_DelegacionMunicipio,
      ImpSal_Referencia, ImpSal_Pedido, ImpSal_Guia, ImpSal_Colonia, ImpSal_Calle, ImpSal_Numero, ImpSal_CP,
      ImpSal_Telefono, ImpSal_Email, ImpSal_Contacto, ImpSal_FechaEmbarque, ImpSal_FechaCompromisoInicio,
      ImpSal_FechaCompromisoTermino, ImpSal_Observaciones, ID_Vehiculo, ImpSal_ClaveProducto, ImpSal_PO, ImpSal_SalesOrder,
      ImpSal_Cantidad, ImpSal_Tarima, ImpSal_Lote, ImpSal_Serie, ImpSal_SerieFabrica, ImpSal_SerieKit, ID_Proveedor,
      ImpSal_FechaRecepcion, ImpSal_LineaExcel, ImpSal_Archivo, ID_IncidenciaOrdenEmbarque, ImpSal_CorreoDestinatario,
      ID_TipoServicioDistribucion, ImpSal_IDEntidadNegocioProveedor, ImpSal_Factura, ImpSal_RazonSocial,
      ImpSal_CantidadApartada, ImpSal_GUIAHouse)
    VALUES (ID_PersonaUsuario, ProcedimientoAlmacen, ProcedimientoDistribucion, ID_Almacen,
      ID_AlmacenLDD, ID_Transportista, ID_EntidadNegocioClienteOrigen, ID_EntidadNegocioDireccionOrigen,
      ID_EntidadNegocioClienteDestino, ID_EntidadNegocioDireccionDestino, ID_Pais, ID_Estado, ID_DelegacionMunicipio,
      ImpSal_Referencia, ImpSal_Pedido, ImpSal_Guia, ImpSal_Colonia, ImpSal_Calle, ImpSal_Numero, ImpSal_CP,
      ImpSal_Telefono, ImpSal_Email, ImpSal_Contacto, ImpSal_FechaEmbarque, ImpSal_FechaCompromisoInicio,
      ImpSal_FechaCompromisoTermino, ImpSal_Observaciones, ID_Vehiculo, ImpSal_ClaveProducto, ImpSal_PO, ImpSal_SalesOrder,
      ImpSal_Cantidad, ImpSal_Tarima, ImpSal_Lote, ImpSal_Serie, ImpSal_SerieFabrica, ImpSal_SerieKit, ID_Proveedor,
      ImpSal_FechaRecepcion, ImpSal_LineaExcel, ImpSal_Archivo, ID_IncidenciaOrdenEmbarque, NULLIF(imp_CorreoDestinatario, ''),
      ID_TipoServicioDistribucion, ImpSal_IDEntidadNegocioProveedor, Imp_Factura, Imp_RazonSocial,
      ImpSal_CantidadApartada, ImpSal_GUIAHouse);
    SELECT 0 AS error, '' AS DescripcionError, 'Datos Procesados' AS ErrorDesc, LAST_INSERT_ID() AS ID_ImportacionSal;
  END IF;
END //
DELIMITER ;

-- Turns the staged rows of one file into outbound orders: one FHL_OrdenSalida (ticket <ID_PersonaEntidad>-<id>) for each Referencia,
-- one FHL_OrdenSalidaDetalle for each row (product by Prd_ClaveProducto), and sets each row's ID_Incidencia.
-- A row whose product is unknown gets the reason in ImpSal_Consumo (and imp_Consumo of its
-- MELVIFEN_ImportacionCab row) and nothing is generated (the callers then read
-- those rows and roll back). Positional (IDPersona, 'file'), or named @Archivo/@ID_Usuario (ELVERIX) or
-- @ImpSal_Archivo/@ID_PersonaUsuario. Returns one row: Error, ErrorDesc, Ordenes. The work is in
-- sp_MELVIFEN_GeneraImpSalida_Archivo (usuario, archivo), which the client databases' own generators call too.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraImpSalida_Archivo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraImpSalida_Archivo(IN vUsuario VARCHAR(50), IN vArchivo VARCHAR(255))
BEGIN
  DECLARE vDone INT DEFAULT 0;
  DECLARE vRef VARCHAR(255);
  DECLARE vMin, vId, vOrdenes INT DEFAULT 0;
  DECLARE vTicket VARCHAR(30);
  DECLARE c CURSOR FOR SELECT IFNULL(s.ImpSal_Referencia, ''), MIN(s.ID_ImportacionSal) FROM MELVIFEN_ImportacionSal s
    WHERE (s.ImpSal_Archivo = vArchivo OR s.ImpSal_ArchivoExcel = vArchivo) AND s.ID_Incidencia IS NULL
    GROUP BY IFNULL(s.ImpSal_Referencia, '');
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET vDone = 1;

  UPDATE MELVIFEN_ImportacionSal s
  SET s.ImpSal_Consumo = CONCAT('No existe la clave de producto ', s.ImpSal_ClaveProducto)
  WHERE (s.ImpSal_Archivo = vArchivo OR s.ImpSal_ArchivoExcel = vArchivo) AND s.ID_Incidencia IS NULL
    AND s.ImpSal_ClaveProducto IS NOT NULL
    AND NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = s.ImpSal_ClaveProducto);
  IF ROW_COUNT() > 0 THEN
    UPDATE MELVIFEN_ImportacionCab c JOIN MELVIFEN_ImportacionSal s ON s.ID_ImportacionSal = c.ID_ImportacionSal
    SET c.imp_Consumo = s.ImpSal_Consumo WHERE c.imp_Archivo = vArchivo AND s.ImpSal_Consumo IS NOT NULL;
    SELECT 1 AS Error, 'No se generaron las salidas: hay claves de producto que no existen' AS ErrorDesc, 0 AS Ordenes;
  ELSE
    OPEN c;
    l: LOOP
      FETCH c INTO vRef, vMin;
      IF vDone = 1 THEN LEAVE l; END IF;
      INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_PersonaUsuario, ID_EntidadNegocioClienteOrigen, ID_EntidadNegocioClienteDestino,
        ID_EntidadNegocioDireccionOrigen, ID_EntidadNegocioDireccionDestino, ID_Vehiculo, ID_Almacen,
        Osa_Orden, Osa_FechaEmbarque, Osa_FechaCompromisoInicio, Osa_FechaCompromisoTermino, Osa_Guia,
        Osa_Observaciones, Osa_Referencia, Osa_TarimaDoc, Osa_AreaContacto, ID_IncidenciaOrdenEmbarque)
      SELECT CONCAT('IMP', s.ID_ImportacionSal), IFNULL(vUsuario, s.ID_PersonaUsuario), s.ID_EntidadNegocioClienteOrigen,
        s.ID_EntidadNegocioClienteDestino, s.ID_EntidadNegocioDireccionOrigen, s.ID_EntidadNegocioDireccionDestino,
        s.ID_Vehiculo, s.ID_Almacen, s.ImpSal_Pedido, fn_MELVIFEN_ImpFecha(s.ImpSal_FechaEmbarque),
        fn_MELVIFEN_ImpFecha(s.ImpSal_FechaCompromisoInicio), fn_MELVIFEN_ImpFecha(s.ImpSal_FechaCompromisoTermino),
        s.ImpSal_Guia, s.ImpSal_Observaciones, s.ImpSal_Referencia, s.ImpSal_Tarima, s.ImpSal_Contacto, s.ID_IncidenciaOrdenEmbarque
      FROM MELVIFEN_ImportacionSal s WHERE s.ID_ImportacionSal = vMin;
      SET vId = LAST_INSERT_ID(), vTicket = fn_FHL_TicketSalida(NULL, vId), vOrdenes = vOrdenes + 1;
      UPDATE FHL_OrdenSalida o SET o.ID_Incidencia = vTicket WHERE o.ID_OrdenSalida = vId;
      UPDATE MELVIFEN_ImportacionSal s SET s.ID_Incidencia = vTicket
      WHERE (s.ImpSal_Archivo = vArchivo OR s.ImpSal_ArchivoExcel = vArchivo) AND s.ID_Incidencia IS NULL
        AND IFNULL(s.ImpSal_Referencia, '') = vRef;
      INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad)
      SELECT vId, vTicket, IFNULL((SELECT MIN(p.ID_Producto) FROM FHL_Producto p WHERE p.Prd_ClaveProducto = s.ImpSal_ClaveProducto), 0),
        IFNULL(vUsuario, s.ID_PersonaUsuario), IFNULL(s.ImpSal_Cantidad + 0, 0)
      FROM MELVIFEN_ImportacionSal s WHERE s.ID_Incidencia = vTicket ORDER BY s.ID_ImportacionSal;
    END LOOP;
    CLOSE c;
    SELECT 0 AS Error, 'Se generaron las salidas' AS ErrorDesc, vOrdenes AS Ordenes;
  END IF;
END //
DELIMITER ;
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraImpSalida;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraImpSalida(IN ID_PersonaUsuario VARCHAR(50), IN ImpSal_Archivo VARCHAR(255),
  IN ID_Usuario VARCHAR(50), IN Archivo VARCHAR(255))
BEGIN
  CALL sp_MELVIFEN_GeneraImpSalida_Archivo(COALESCE(ID_PersonaUsuario, ID_Usuario), COALESCE(ImpSal_Archivo, Archivo));
END //
DELIMITER ;

-- The staging of one line for the client databases' positional sp_MELVIFEN_ImpSal (db/<client>/): stores the values
-- that make the order and its line, plus the MELVIFEN_ImportacionCab row of the line. A line without Referencia or
-- with a quantity that is not a number is refused. Returns error / DescripcionError / ErrorDesc.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal_Linea;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal_Linea(IN pUsuario VARCHAR(50), IN pReferencia VARCHAR(255), IN pPedido VARCHAR(255),
  IN pClaveProducto VARCHAR(100), IN pCantidad VARCHAR(50), IN pLote VARCHAR(255), IN pAlmacen VARCHAR(50),
  IN pClienteOrigen VARCHAR(50), IN pClienteDestino VARCHAR(50), IN pDireccionDestino VARCHAR(50),
  IN pFechaInicio VARCHAR(50), IN pFechaTermino VARCHAR(50), IN pContacto VARCHAR(255), IN pObservaciones VARCHAR(1000),
  IN pLinea VARCHAR(20), IN pArchivo VARCHAR(255))
BEGIN
  DECLARE vError VARCHAR(255) DEFAULT CASE
    WHEN NULLIF(TRIM(pReferencia), '') IS NULL THEN 'Es necesario el numero de Referencia'
    WHEN NULLIF(TRIM(pCantidad), '') IS NOT NULL AND TRIM(pCantidad) NOT REGEXP '^-?[0-9]+(\\.[0-9]+)?$'
      THEN CONCAT('La cantidad ', pCantidad, ' no es un numero')
  END;
  IF vError IS NOT NULL THEN
    SELECT 1 AS error, vError AS DescripcionError, vError AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionSal (ID_PersonaUsuario, ImpSal_Referencia, ImpSal_Pedido, ImpSal_ClaveProducto, ImpSal_Cantidad,
      ImpSal_Lote, ID_Almacen, ID_EntidadNegocioClienteOrigen, ID_EntidadNegocioClienteDestino, ID_EntidadNegocioDireccionDestino,
      ImpSal_FechaCompromisoInicio, ImpSal_FechaCompromisoTermino, ImpSal_Contacto, ImpSal_Observaciones, ImpSal_LineaExcel,
      ImpSal_Archivo)
    VALUES (pUsuario, TRIM(pReferencia), NULLIF(TRIM(pPedido), ''), NULLIF(TRIM(pClaveProducto), ''), NULLIF(TRIM(pCantidad), ''),
      NULLIF(pLote, ''), NULLIF(pAlmacen, ''), NULLIF(pClienteOrigen, ''), NULLIF(pClienteDestino, ''), NULLIF(pDireccionDestino, ''),
      NULLIF(pFechaInicio, ''), NULLIF(pFechaTermino, ''), NULLIF(pContacto, ''), NULLIF(pObservaciones, ''), pLinea, pArchivo);
    INSERT INTO MELVIFEN_ImportacionCab (ID_ImportacionSal, imp_Archivo, imp_LineaExcel) VALUES (LAST_INSERT_ID(), pArchivo, pLinea);
    SELECT 0 AS error, '' AS DescripcionError, 'Datos Procesados' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Dalrotro's scan sheet (clsMELVIFEN_Imp_OrdenSalida.OrdenDeSalidaDalrotro, 22 positional values): the shipment
-- ship [1] makes the order, the EAN addr1 [2] and the quantity lbs [13] its line. Reads Tables[0] error.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionSal(IN ID_PersonaUsuario VARCHAR(50), IN ship VARCHAR(255), IN addr1 VARCHAR(100),
  IN ItemCode VARCHAR(255), IN Color VARCHAR(255), IN box VARCHAR(255), IN qtyPcs VARCHAR(50), IN qtyPckg VARCHAR(50),
  IN qtyTotal VARCHAR(50), IN l_x VARCHAR(50), IN l_y VARCHAR(50), IN l_z VARCHAR(50), IN kgs VARCHAR(50), IN lbs VARCHAR(50),
  IN almacen VARCHAR(50), IN price VARCHAR(50), IN razonSocial VARCHAR(255), IN direccion VARCHAR(255), IN LineaExcel VARCHAR(20),
  IN Tipo VARCHAR(20), IN Archivo VARCHAR(255), IN ciudad VARCHAR(255))
BEGIN
  CALL sp_MELVIFEN_ImpSal_Linea(ID_PersonaUsuario, ship, box, addr1, lbs, NULL, almacen, NULL, NULL, NULL, NULL, NULL, NULL,
    CONCAT_WS(' ', NULLIF(razonSocial, ''), NULLIF(direccion, ''), NULLIF(ciudad, '')), LineaExcel, Archivo);
END //
DELIMITER ;
