-- The outbound-order editor (MELVIFEN_Prc_OrdenSalidaCabEditEs / DetEditEs) through
-- clsMELVIFEN_Prc_OrdenSalida_Mobil: header save, lines, grids, estimated service time, stock check,
-- send to operations (and the message for the partner gateway), favourites, suitcase search,
-- the page methods' queries. Seed: the origin client the page preselects.

ALTER TABLE FHL_OrdenSalida
  ADD COLUMN IF NOT EXISTS ID_EntidadNegocioFacturar INT NULL,
  ADD COLUMN IF NOT EXISTS Osa_FechaEnvioOperacion   DATETIME NULL,  -- sent to operations (sp_MELVIFEN_GeneraOrdenSalidaMobil)
  ADD COLUMN IF NOT EXISTS Osa_ReferenciaPartner     VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osa_RespuestaPartner      TEXT NULL;
ALTER TABLE FHL_OrdenSalidaDetalle
  ADD COLUMN IF NOT EXISTS Osd_Serie VARCHAR(100) NULL;

-- the origin client cls_FHL_Combos.EntidadNegocio_CargaClienteOrigen looks for, with address 1:
-- EntidadNegocioDireccion_CargaCombo selects address "1" in every address list it binds, and the
-- origin's address list is bound twice when a saved order opens, so address 1 must be the origin's.
INSERT INTO MELVIFEN_EntidadNegocio (Ene_RazonSocial, ID_Estatus)
  SELECT 'FENRADEX LOGISTICA', 1 FROM DUAL
  WHERE NOT EXISTS (SELECT 1 FROM MELVIFEN_EntidadNegocio WHERE Ene_RazonSocial = 'FENRADEX LOGISTICA');
INSERT INTO FHL_EntidadNegocioDireccion (ID_EntidadNegocioDireccion, ID_EntidadNegocio, End_Calle, End_contacto, ID_Estatus)
  SELECT 1, MIN(e.ID_EntidadNegocio), 'Almacen central', 'Recepcion', 1 FROM MELVIFEN_EntidadNegocio e WHERE e.Ene_RazonSocial = 'FENRADEX LOGISTICA'
  ON DUPLICATE KEY UPDATE ID_EntidadNegocio = VALUES(ID_EntidadNegocio), End_Calle = VALUES(End_Calle), End_contacto = VALUES(End_contacto), ID_Estatus = 1;

-- the order header's other lists (status, distribution centre, carrier) need one entry each for a first order
INSERT IGNORE INTO MELVIFEN_Estatus (ID_Estatus, Est_Nombre, ID_EstatusTipo, Est_Combo) VALUES (1, 'Capturado', 2, '1,2'), (2, 'En Produccion', 2, '1,2');
INSERT IGNORE INTO MELVIFEN_Cedis (ID_Cedis, Cedis_Descripcion, Cedis_Default) VALUES (1, 'CEDIS CENTRAL', 1);
INSERT IGNORE INTO MELVIFEN_Transportista (ID_Transportista, Tra_Descripcion) VALUES (1, 'TRANSPORTE PROPIO');

-- The outbound tickets' number, the form the tracking pages complete a short number to (Session sEntidad + "-"):
-- <ID_PersonaEntidad>-<consecutive>, the consecutive being the order's ID_OrdenSalida. Every procedure that
-- makes an outbound order numbers it so; without an entity, the account's own (FH_ADS, the first whose
-- database this is; 0 when none).
DROP FUNCTION IF EXISTS fn_FHL_TicketSalida;
DELIMITER //
CREATE FUNCTION fn_FHL_TicketSalida(Entidad VARCHAR(20), Consecutivo INT) RETURNS VARCHAR(30) READS SQL DATA
  RETURN CONCAT(IFNULL(NULLIF(NULLIF(TRIM(Entidad), ''), '0'),
    IFNULL((SELECT MIN(pe.ID_PersonaEntidad) FROM FH_ADS.MELVIFEN_PersonaEntidad pe WHERE pe.Pem_BaseDatos = DATABASE()), 0)), '-', Consecutivo) //
DELIMITER ;

-- GuardaOrdenSalida: every argument arrives as text (bools as 'True'/'False', dates 'yyyyMMdd[ HH:mm]').
-- An empty @ID_Incidencia makes a new order ("<ID_PersonaEntidad>-<id>"); otherwise that order is updated.
-- Last result: Error, ErrorDes (and ErrorDesc), id_incidencia, the commitment dates, billing values.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidaCab_Mobil;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidaCab_Mobil(
  IN ID_Incidencia VARCHAR(1000),
  IN ID_IncidenciaPadre VARCHAR(1000),
  IN ID_PersonaEntidad VARCHAR(1000),
  IN ID_PersonaUsuario VARCHAR(1000),
  IN ID_PersonaContactoCallCenter VARCHAR(1000),
  IN ID_EntidadNegocioClienteOrigen VARCHAR(1000),
  IN ID_EntidadNegocioClienteDestino VARCHAR(1000),
  IN ID_EntidadNegocioDireccionOrigen VARCHAR(1000),
  IN ID_EntidadNegocioDireccionDestino VARCHAR(1000),
  IN ID_EntidadNegocioDireccionConfirmado VARCHAR(1000),
  IN ID_Vehiculo VARCHAR(1000),
  IN ID_ZonaEntrega VARCHAR(1000),
  IN ID_ProcedimientoAlmacen VARCHAR(1000),
  IN ID_ProcedimientoDistribucion VARCHAR(1000),
  IN ID_UnidadMedida VARCHAR(1000),
  IN ID_Carrier VARCHAR(1000),
  IN ID_Estatus VARCHAR(1000),
  IN ID_Almacen VARCHAR(1000),
  IN ID_AlmacenLDD VARCHAR(1000),
  IN ID_TipoServicioDistribucion VARCHAR(1000),
  IN ID_TipoEnvio VARCHAR(1000),
  IN ID_Ingeniero VARCHAR(1000),
  IN ID_EntidadNegocioClientePartner VARCHAR(1000),
  IN Osa_Area VARCHAR(1000),
  IN Osa_ContactoArea VARCHAR(1000),
  IN ID_FormaPago VARCHAR(1000),
  IN ID_Prioridad VARCHAR(1000),
  IN Osa_Orden VARCHAR(1000),
  IN Osa_FechaEmbarque VARCHAR(1000),
  IN Osa_FechaCompromisoInicio VARCHAR(1000),
  IN Osa_FechaCompromisoTermino VARCHAR(1000),
  IN Osa_FechaRecoleccion VARCHAR(1000),
  IN Osa_Guia VARCHAR(1000),
  IN Osa_Cantidad VARCHAR(1000),
  IN Osa_Peso VARCHAR(1000),
  IN Osa_RestriccionTracCam VARCHAR(1000),
  IN Osa_MaterialPeligroso VARCHAR(1000),
  IN Osa_Observaciones VARCHAR(1000),
  IN Osa_MayoristaMinorista VARCHAR(1000),
  IN Osa_ImportaExporta VARCHAR(1000),
  IN Osa_MontoImportaExporta VARCHAR(1000),
  IN Osa_Referencia VARCHAR(1000),
  IN Osa_FacturarBultos VARCHAR(1000),
  IN Osa_FacturarFH VARCHAR(1000),
  IN Osa_LDD_Kilometraje VARCHAR(1000),
  IN Osa_LDD_Autorizacion VARCHAR(1000),
  IN Osa_LDD_FechaAutoriza VARCHAR(1000),
  IN Osa_TarimaDoc VARCHAR(1000),
  IN ID_TipoServicioDistribucionFtl VARCHAR(1000),
  IN Osa_TipoMaterialPeligroso VARCHAR(1000),
  IN Osa_EquipoSeguridad VARCHAR(1000),
  IN Osa_EntregaADetalle VARCHAR(1000),
  IN Osa_EntregaCajaCerrada VARCHAR(1000),
  IN Osa_Entregar_FACTURAS VARCHAR(1000),
  IN Osa_Entregar_OrdenesDeCompra VARCHAR(1000),
  IN Osa_Entregar_Remision VARCHAR(1000),
  IN Osa_Entregar_HojDeSeguridad VARCHAR(1000),
  IN Osa_Entregar_Pedimentos VARCHAR(1000),
  IN Osa_Entregar_PackingList VARCHAR(1000),
  IN Osa_Entregar_Otros VARCHAR(1000),
  IN Osa_Recolectar_IMR VARCHAR(1000),
  IN Osa_Recolectar_Folios VARCHAR(1000),
  IN Osa_Recolectar_GR VARCHAR(1000),
  IN Osa_Recolectar_FacturaConFirma VARCHAR(1000),
  IN Osa_Recolectar_FacturaConSello VARCHAR(1000),
  IN Osa_Recolectar_TalonDeEmbarque VARCHAR(1000),
  IN Osa_Recolectar_GuiaDeEmbarque VARCHAR(1000),
  IN Osa_Recolectar_NotaDentrega VARCHAR(1000),
  IN Osa_Recolectar_Pedimentos VARCHAR(1000),
  IN Osa_InstruccionesEspecialesEntrega VARCHAR(1000),
  IN Osa_Control VARCHAR(1000),
  IN Osa_SalesOrder VARCHAR(1000),
  IN Osa_Pedido VARCHAR(1000),
  IN Osa_Pedimento VARCHAR(1000),
  IN Osa_Volumen VARCHAR(1000),
  IN osa_Piezas VARCHAR(1000),
  IN Osa_Bultos VARCHAR(1000),
  IN Osa_Tarimas VARCHAR(1000),
  IN Osa_Longitud VARCHAR(1000),
  IN Osa_Ancho VARCHAR(1000),
  IN Osa_Alto VARCHAR(1000),
  IN Osa_Entregar_CertificadoAnalisis VARCHAR(1000),
  IN FechaCreacion3B11 VARCHAR(1000),
  IN Premium VARCHAR(1000),
  IN ImpSal_Contacto VARCHAR(1000),
  IN ID_VehiculoFamilia VARCHAR(1000),
  IN ID_ValorGrupo VARCHAR(1000),
  IN ID_EntidadNegocioResponsable VARCHAR(1000),
  IN ID_EstadoOrigen VARCHAR(1000),
  IN ID_EstadoDestino VARCHAR(1000),
  IN ID_TipoServicioFacturacion VARCHAR(1000),
  IN ID_Zona VARCHAR(1000),
  IN ID_Cedis VARCHAR(1000),
  IN osa_Flejado VARCHAR(1000),
  IN ID_EntidadNegocioFacturar VARCHAR(1000),
  IN ID_IncidenciaOrdenEmbarque VARCHAR(1000),
  IN ID_EntidadNegocioRelacionada VARCHAR(1000))
proc: BEGIN
  DECLARE vInc VARCHAR(30) DEFAULT NULLIF(TRIM(ID_Incidencia), '');
  DECLARE vIni DATETIME DEFAULT STR_TO_DATE(Osa_FechaCompromisoInicio, '%Y%m%d %H:%i');
  DECLARE vFin DATETIME DEFAULT STR_TO_DATE(Osa_FechaCompromisoTermino, '%Y%m%d %H:%i');
  IF IFNULL(ID_EntidadNegocioClienteDestino, -1) <= 0 OR IFNULL(ID_EntidadNegocioDireccionDestino, -1) <= 0 THEN
    SELECT 1 AS Error, 'Es necesario el Cliente Destino y su lugar de entrega' AS ErrorDes, 'Es necesario el Cliente Destino y su lugar de entrega' AS ErrorDesc,
      vInc AS id_incidencia, NULL AS Osa_FechaCompromisoInicio, NULL AS Osa_FechaCompromisoTermino; LEAVE proc;
  END IF;
  IF vInc IS NOT NULL AND NOT EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = vInc) THEN
    SELECT 1 AS Error, CONCAT('No existe la orden ', vInc) AS ErrorDes, CONCAT('No existe la orden ', vInc) AS ErrorDesc,
      vInc AS id_incidencia, NULL AS Osa_FechaCompromisoInicio, NULL AS Osa_FechaCompromisoTermino; LEAVE proc;
  END IF;
  IF vInc IS NULL THEN
    INSERT INTO FHL_OrdenSalida (ID_Incidencia) VALUES (UUID());
    SET vInc = fn_FHL_TicketSalida(ID_PersonaEntidad, LAST_INSERT_ID());
    UPDATE FHL_OrdenSalida o SET o.ID_Incidencia = vInc, o.ID_Estatus = 1 WHERE o.ID_OrdenSalida = LAST_INSERT_ID();
  END IF;
  UPDATE FHL_OrdenSalida o SET
    o.ID_PersonaEntidad = ID_PersonaEntidad, o.ID_PersonaUsuario = ID_PersonaUsuario,
    o.ID_EntidadNegocioClienteOrigen = ID_EntidadNegocioClienteOrigen, o.ID_EntidadNegocioClienteDestino = ID_EntidadNegocioClienteDestino,
    o.ID_EntidadNegocioDireccionOrigen = ID_EntidadNegocioDireccionOrigen, o.ID_EntidadNegocioDireccionDestino = ID_EntidadNegocioDireccionDestino,
    o.ID_Vehiculo = ID_Vehiculo, o.ID_ZonaEntrega = ID_ZonaEntrega,
    o.ID_ProcedimientoAlmacen = NULLIF(ID_ProcedimientoAlmacen, '-1'), o.ID_ProcedimientoDistribucion = NULLIF(ID_ProcedimientoDistribucion, '-1'),
    o.ID_Carrier = ID_Carrier, o.ID_Transportista = ID_Carrier, o.ID_Estatus = IFNULL(ID_Estatus, o.ID_Estatus), o.ID_Almacen = ID_Almacen,
    o.ID_Prioridad = ID_Prioridad, o.ID_Cedis = NULLIF(ID_Cedis, ''), o.ID_EntidadNegocioRelacionada = NULLIF(ID_EntidadNegocioRelacionada, '0'),
    o.ID_EntidadNegocioFacturar = NULLIF(ID_EntidadNegocioFacturar, '0'), o.ID_IncidenciaOrdenEmbarque = ID_IncidenciaOrdenEmbarque,
    o.Osa_Orden = Osa_Orden, o.Osa_Referencia = Osa_Referencia, o.Osa_Observaciones = Osa_Observaciones,
    o.Osa_Area = Osa_Area, o.Osa_AreaContacto = Osa_ContactoArea, o.Osa_ContactoEntrega = ImpSal_Contacto,
    o.Osa_FechaEmbarque = STR_TO_DATE(LEFT(Osa_FechaEmbarque, 8), '%Y%m%d'), o.Osa_FechaCompromisoInicio = vIni, o.Osa_FechaCompromisoTermino = vFin,
    o.Osa_Guia = Osa_Guia, o.Osa_Cantidad = IFNULL(Osa_Cantidad, 0), o.Osa_Peso = IFNULL(Osa_Peso, 0), o.Osa_TarimaDoc = Osa_TarimaDoc,
    o.Osa_Bultos = IFNULL(Osa_Bultos, o.Osa_Bultos)
  WHERE o.ID_Incidencia = vInc;
  SELECT 0 AS Error, '' AS ErrorDes, '' AS ErrorDesc, vInc AS id_incidencia, vIni AS Osa_FechaCompromisoInicio, vFin AS Osa_FechaCompromisoTermino,
         0 AS MontoFacturarDist, '' AS AplicaValidacionFacturacionDist;
END //
DELIMITER ;

-- GuardaOrdenSalidaDetalle: no @ID_OrdenSalidaDetalle = a new line; with one, quantity 0 deletes
-- the line, otherwise sets its quantity. Error 20: the order went to operations already.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidaDet_Mobil;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidaDet_Mobil(IN ID_OrdenSalidaDetalle INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT,
  IN ID_Producto INT, IN Osd_Cantidad DECIMAL(18,4), IN ID_OrdenEntradaDetalle INT, IN Osd_CantidadApartado DECIMAL(18,4),
  IN Osd_Lote VARCHAR(100), IN Osd_Serie VARCHAR(100))
proc: BEGIN
  DECLARE vOsa INT DEFAULT NULL;
  DECLARE vEnv DATETIME DEFAULT NULL;
  SELECT o.ID_OrdenSalida, o.Osa_FechaEnvioOperacion INTO vOsa, vEnv FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
  IF vOsa IS NULL THEN
    SELECT 1 AS Error, 'Es necesario guardar la orden antes de sus partidas' AS ErrorDesc; LEAVE proc;
  END IF;
  IF vEnv IS NOT NULL THEN
    SELECT 20 AS Error, 'La orden ya fue enviada a operación' AS ErrorDesc; LEAVE proc;
  END IF;
  IF IFNULL(ID_OrdenSalidaDetalle, 0) > 0 THEN
    IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalidaDetalle d WHERE d.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalle AND d.ID_Incidencia = ID_Incidencia) THEN
      SELECT 1 AS Error, 'La partida no pertenece a la orden' AS ErrorDesc; LEAVE proc;
    END IF;
    IF IFNULL(Osd_Cantidad, 0) = 0 THEN
      DELETE FROM FHL_OrdenSalidaDetalle WHERE FHL_OrdenSalidaDetalle.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalle;
    ELSE
      UPDATE FHL_OrdenSalidaDetalle d SET d.Osd_Cantidad = Osd_Cantidad, d.ID_PersonaUsuario = ID_PersonaUsuario
      WHERE d.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalle;
    END IF;
  ELSE
    IF NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.ID_Producto = ID_Producto) OR IFNULL(Osd_Cantidad, 0) <= 0 THEN
      SELECT 1 AS Error, 'Es necesario un producto y una cantidad mayor a cero' AS ErrorDesc; LEAVE proc;
    END IF;
    INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad, Osd_Lote, Osd_Serie)
    VALUES (vOsa, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad, Osd_Lote, Osd_Serie);
  END IF;
  SELECT 0 AS Error, 'Datos Guardados' AS ErrorDesc;
END //
DELIMITER ;

-- The order's lines (grid; the row picker reads ID_OrdenSalidaDetalle and ID_Producto from the first two cells).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidaDetGrid_Mobil;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidaDetGrid_Mobil(IN ID_Incidencia VARCHAR(30), IN Producto VARCHAR(100))
BEGIN
  SELECT d.ID_OrdenSalidaDetalle, d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, d.Osd_Cantidad, d.Osd_Lote, d.Osd_Serie
  FROM FHL_OrdenSalidaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  WHERE d.ID_Incidencia = ID_Incidencia
    AND (IFNULL(Producto, '') = '' OR p.Prd_ClaveProducto LIKE CONCAT('%', Producto, '%') OR p.Prd_Descripcion LIKE CONCAT('%', Producto, '%'))
  ORDER BY d.ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- The order's lines grouped by product.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_Agrupado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_Agrupado(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, SUM(d.Osd_Cantidad) AS Osd_Cantidad
  FROM FHL_OrdenSalidaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  WHERE d.ID_Incidencia = ID_Incidencia
  GROUP BY d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion ORDER BY p.Prd_ClaveProducto;
END //
DELIMITER ;

-- A kit's components on the order: the lines whose product is of the kit product's family.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_DetalleKit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalidaDetalle_Mobil_Consulta_DetalleKit(IN ID_Incidencia VARCHAR(30), IN ID_ProductoKit INT)
BEGIN
  SELECT d.ID_OrdenSalidaDetalle, d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, d.Osd_Cantidad, d.Osd_Lote, d.Osd_Serie
  FROM FHL_OrdenSalidaDetalle d JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  JOIN FHL_Producto k ON k.ID_Producto = ID_ProductoKit
  WHERE d.ID_Incidencia = ID_Incidencia AND p.ID_ProductoFamilia = k.ID_ProductoFamilia
  ORDER BY d.ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- Estimated service time (priority 1) to a delivery address, in minutes: the estimated time
-- (Cod_TiempoEstimado) the postal-code catalog gives the address's postal code; FH_Sur's, that time
-- with the code's distance variation (Cod_VariacionPorcentajeDistancia, %) added. An address whose
-- postal code has no time takes 2 hours; no address, none (NULL).
DROP FUNCTION IF EXISTS fn_MELVIFEN_MinutosServicio;
DELIMITER //
CREATE FUNCTION fn_MELVIFEN_MinutosServicio(Direccion INT, FH_Sur INT) RETURNS INT READS SQL DATA
  RETURN (SELECT IFNULL(ROUND(MAX(c.Cod_TiempoEstimado * IF(FH_Sur = 1, 100 + IFNULL(c.Cod_VariacionPorcentajeDistancia, 0), 100) / 100)), 120)
          FROM MELVIFEN_EntidadNegocioDireccion d LEFT JOIN MELVIFEN_CodigoPostal c ON c.Cod_CodigoPostal = d.End_CP AND c.Cod_TiempoEstimado > 0
          WHERE d.ID_EntidadNegocioDireccion = Direccion
          GROUP BY d.ID_EntidadNegocioDireccion) //
DELIMITER ;

-- Minutes as the editor shows them: "2 hrs. 30 min." (a part that is zero left out).
DROP FUNCTION IF EXISTS fn_MELVIFEN_TextoServicio;
DELIMITER //
CREATE FUNCTION fn_MELVIFEN_TextoServicio(Minutos INT) RETURNS VARCHAR(30) DETERMINISTIC
  RETURN IFNULL(CONCAT_WS(' ', IF(Minutos DIV 60 > 0, CONCAT(Minutos DIV 60, ' hrs.'), NULL), IF(Minutos MOD 60 > 0, CONCAT(Minutos MOD 60, ' min.'), NULL)), '') //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_Mobil_TiempoEstimadoServicio;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_Mobil_TiempoEstimadoServicio(IN ID_Incidencia VARCHAR(30), IN ID_EntidadNegocioDireccion INT)
BEGIN
  DECLARE vMin INT DEFAULT IFNULL(fn_MELVIFEN_MinutosServicio(ID_EntidadNegocioDireccion, 0), 0);
  DECLARE vSur INT DEFAULT IFNULL(fn_MELVIFEN_MinutosServicio(ID_EntidadNegocioDireccion, 1), 0);
  SELECT vMin DIV 60 AS HorasServicio, vMin MOD 60 AS MinutosServicio, fn_MELVIFEN_TextoServicio(vMin) AS Osa_TiempoEstimadoServicio,
         vSur DIV 60 AS HorasServicioFH_Sur, vSur MOD 60 AS MinutosServicioFH_Sur, fn_MELVIFEN_TextoServicio(vSur) AS TiempoEstimadoServicioFH_Sur;
END //
DELIMITER ;

-- Stock check before sending: available = FHL_Inventario minus what other sent orders hold.
-- Error 0 when every line is covered. Otherwise: one row with an empty ID_Producto (no lines),
-- or the short lines (MaletaVacia 'True' and ErrorMaleta '0' on each when nothing at all is available).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_Mobil_ValidaDisponible;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_Mobil_ValidaDisponible(IN ID_Incidencia VARCHAR(30))
proc: BEGIN
  DECLARE vFaltan INT DEFAULT 0;
  DECLARE vConDisp INT DEFAULT 0;
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalidaDetalle d WHERE d.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error, 'La orden no tiene partidas' AS ErrorDesc, '' AS ID_Producto, '' AS MaletaVacia, '' AS ErrorMaleta; LEAVE proc;
  END IF;
  DROP TEMPORARY TABLE IF EXISTS tmpDisp;
  CREATE TEMPORARY TABLE tmpDisp AS
    SELECT d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, SUM(d.Osd_Cantidad) AS Solicitado,
      IFNULL((SELECT SUM(i.Inv_Cantidad) FROM FHL_Inventario i WHERE i.ID_Producto = d.ID_Producto), 0)
      - IFNULL((SELECT SUM(x.Osd_Cantidad) FROM FHL_OrdenSalidaDetalle x JOIN FHL_OrdenSalida o ON o.ID_Incidencia = x.ID_Incidencia
                WHERE x.ID_Producto = d.ID_Producto AND o.Osa_FechaEnvioOperacion IS NOT NULL), 0) AS Disponible
    FROM FHL_OrdenSalidaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
    WHERE d.ID_Incidencia = ID_Incidencia GROUP BY d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion;
  SELECT COUNT(*) INTO vFaltan FROM tmpDisp WHERE Disponible < Solicitado;
  SELECT COUNT(*) INTO vConDisp FROM tmpDisp WHERE Disponible > 0;
  IF vFaltan = 0 THEN
    SELECT 0 AS Error, 'Disponible' AS ErrorDesc, '' AS ID_Producto, 'False' AS MaletaVacia, '' AS ErrorMaleta;
  ELSE
    SELECT 1 AS Error, 'No hay disponible suficiente' AS ErrorDesc, t.ID_Producto, t.Prd_ClaveProducto, t.Prd_Descripcion,
           t.Solicitado, GREATEST(t.Disponible, 0) AS Disponible, IF(vConDisp = 0, 'True', 'False') AS MaletaVacia, '0' AS ErrorMaleta
    FROM tmpDisp t WHERE t.Disponible < t.Solicitado ORDER BY t.Prd_ClaveProducto;
  END IF;
  DROP TEMPORARY TABLE IF EXISTS tmpDisp;
END //
DELIMITER ;

-- Send to operations: marks the order sent; refuses an order without lines or sent already.
-- The last row carries the order's distribution procedure (134/136/221/222 go on to the partner).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraOrdenSalidaMobil;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraOrdenSalidaMobil(IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT)
proc: BEGIN
  DECLARE vProc INT DEFAULT NULL;
  DECLARE vEnv DATETIME DEFAULT NULL;
  DECLARE vOk INT DEFAULT 0;
  SELECT 1, o.ID_ProcedimientoDistribucion, o.Osa_FechaEnvioOperacion INTO vOk, vProc, vEnv FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia;
  IF vOk = 0 THEN
    SELECT 1 AS Error, 'No existe la orden' AS ErrorDesc, 0 AS ID_ProcedimientoDistribucion; LEAVE proc;
  END IF;
  IF vEnv IS NOT NULL THEN
    SELECT 1 AS Error, 'La orden ya fue enviada a operación' AS ErrorDesc, IFNULL(vProc, 0) AS ID_ProcedimientoDistribucion; LEAVE proc;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalidaDetalle d WHERE d.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error, 'La orden no tiene partidas' AS ErrorDesc, IFNULL(vProc, 0) AS ID_ProcedimientoDistribucion; LEAVE proc;
  END IF;
  UPDATE FHL_OrdenSalida o SET o.Osa_FechaEnvioOperacion = NOW(), o.Osa_Bloqueada = 1 WHERE o.ID_Incidencia = ID_Incidencia;
  SELECT 0 AS Error, CONCAT('Orden ', ID_Incidencia, ' enviada a operación') AS ErrorDesc, IFNULL(vProc, 0) AS ID_ProcedimientoDistribucion;
END //
DELIMITER ;

-- The partner message for an order (MELVIFEN_Wst_44 body, prefix v1 declared by the envelope).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ObtieneMensajeAEnviar;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ObtieneMensajeAEnviar(IN id_incidencia VARCHAR(30), IN Id_PersonaUsuario INT)
BEGIN
  SELECT CONCAT('<v1:MELVIFEN_Wst_44><Header><ID_Incidencia>', o.ID_Incidencia, '</ID_Incidencia><Referencia>',
           REPLACE(REPLACE(REPLACE(IFNULL(o.Osa_Referencia, ''), '&', '&amp;'), '<', '&lt;'), '>', '&gt;'), '</Referencia></Header><Detail>',
           IFNULL((SELECT GROUP_CONCAT(CONCAT('<Partida><Prd_ClaveProducto>', REPLACE(REPLACE(p.Prd_ClaveProducto, '&', '&amp;'), '<', '&lt;'),
                     '</Prd_ClaveProducto><Cantidad>', d.Osd_Cantidad, '</Cantidad></Partida>') ORDER BY d.ID_OrdenSalidaDetalle SEPARATOR '')
                   FROM FHL_OrdenSalidaDetalle d JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto WHERE d.ID_Incidencia = o.ID_Incidencia), ''),
           '</Detail></v1:MELVIFEN_Wst_44>') AS XML, 'Wst_44' AS Transaccion
  FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = id_incidencia;
END //
DELIMITER ;

-- The partner's reference and reply for an accepted order.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ActualizaReferencia_Wst44;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ActualizaReferencia_Wst44(IN id_incidencia VARCHAR(30), IN referencia VARCHAR(100), IN XML TEXT)
BEGIN
  UPDATE FHL_OrdenSalida o SET o.Osa_ReferenciaPartner = referencia, o.Osa_RespuestaPartner = XML WHERE o.ID_Incidencia = id_incidencia;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- Favourites a person can switch: the ones marked already and the products of the person's own orders
-- (ID_Estatus 2 = not favourite).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaProductoFavorito_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaProductoFavorito_Consulta(IN ID_Persona INT)
BEGIN
  SELECT x.ID_Persona, x.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, x.ID_Estatus FROM (
    SELECT f.ID_Persona, f.ID_Producto, f.ID_Estatus FROM MELVIFEN_PersonaProductoFavorito f WHERE f.ID_Persona = ID_Persona
    UNION
    SELECT DISTINCT ID_Persona, d.ID_Producto, 2 FROM FHL_OrdenSalidaDetalle d JOIN FHL_OrdenSalida o ON o.ID_Incidencia = d.ID_Incidencia
    WHERE o.ID_PersonaUsuario = ID_Persona
      AND NOT EXISTS (SELECT 1 FROM MELVIFEN_PersonaProductoFavorito f WHERE f.ID_Persona = ID_Persona AND f.ID_Producto = d.ID_Producto)
  ) x LEFT JOIN FHL_Producto p ON p.ID_Producto = x.ID_Producto
  ORDER BY x.ID_Producto;
END //
DELIMITER ;

-- A product (key or description, part) among the order's lines; Error in every row.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_BuscaProductoMaletaMobil;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_BuscaProductoMaletaMobil(IN ID_Incidencia VARCHAR(30), IN Producto VARCHAR(100))
BEGIN
  IF EXISTS (SELECT 1 FROM FHL_OrdenSalidaDetalle d JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
             WHERE d.ID_Incidencia = ID_Incidencia AND (p.Prd_ClaveProducto LIKE CONCAT('%', IFNULL(Producto, ''), '%') OR p.Prd_Descripcion LIKE CONCAT('%', IFNULL(Producto, ''), '%'))) THEN
    SELECT d.ID_Incidencia, p.Prd_ClaveProducto, p.Prd_Descripcion, d.Osd_Cantidad, d.Osd_Lote, d.Osd_Serie, 0 AS Error, '' AS ErrorDesc
    FROM FHL_OrdenSalidaDetalle d JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
    WHERE d.ID_Incidencia = ID_Incidencia AND (p.Prd_ClaveProducto LIKE CONCAT('%', IFNULL(Producto, ''), '%') OR p.Prd_Descripcion LIKE CONCAT('%', IFNULL(Producto, ''), '%'))
    ORDER BY d.ID_OrdenSalidaDetalle;
  ELSE
    SELECT 1 AS Error, CONCAT('El producto no está en el ticket ', IFNULL(ID_Incidencia, '')) AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Delivery data of one of the user's orders (DatosEntrega_Consulta page method).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_DatosEntrega_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_DatosEntrega_Consulta(IN ID_PersonaUsuario INT, IN ID_Incidencia VARCHAR(30))
BEGIN
  IF EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = ID_Incidencia) THEN
    SELECT o.ID_Incidencia, o.ID_EntidadNegocioClienteDestino AS ID_EntidadNegocio, o.ID_EntidadNegocioDireccionDestino AS ID_EntidadNegocioDireccion,
           e.Ene_RazonSocial, d.End_Calle, o.Osa_ContactoEntrega, o.Osa_Area, o.Osa_AreaContacto, o.ID_Cedis, 0 AS Error, '' AS ErrorDesc
    FROM FHL_OrdenSalida o
    LEFT JOIN MELVIFEN_EntidadNegocio e ON e.ID_EntidadNegocio = o.ID_EntidadNegocioClienteDestino
    LEFT JOIN FHL_EntidadNegocioDireccion d ON d.ID_EntidadNegocioDireccion = o.ID_EntidadNegocioDireccionDestino
    WHERE o.ID_Incidencia = ID_Incidencia;
  ELSE
    SELECT ID_Incidencia AS ID_Incidencia, 1 AS Error, 'No existe la orden' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- The user's orders sent to operations and not yet picked up, as one text in ErrorDesc.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_MaletaPendieteRecoleccion_DataList;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_MaletaPendieteRecoleccion_DataList(IN ID_PersonaUsuario INT)
BEGIN
  SELECT 0 AS Error, IFNULL(GROUP_CONCAT(o.ID_Incidencia ORDER BY o.ID_OrdenSalida SEPARATOR ', '), '') AS ErrorDesc
  FROM FHL_OrdenSalida o WHERE o.ID_PersonaUsuario = ID_PersonaUsuario AND o.Osa_FechaEnvioOperacion IS NOT NULL AND o.Osa_FechaRecoleccion IS NULL;
END //
DELIMITER ;
