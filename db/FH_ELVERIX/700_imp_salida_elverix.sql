-- FH_ELVERIX's own outbound-order import (clsMELVIFEN_Imp_OrdenSalida.OrdenSalidaELVERIX): sheet 1 holds one order a
-- row, sheets 2..n the lines (boxes) of one order each. Replaces the shared sp_MELVIFEN_ImpSal/GeneraImpSalida.

-- One order row of sheet 1 (named call). Reads Tables[0] Error / ErrorDesc. A row without Pedido is refused.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(IN Id_Incidencia VARCHAR(30), IN Id_PersonaUsuario VARCHAR(50),
  IN ImpSal_TipoServicioDistribucion VARCHAR(100), IN ImpSal_VehiculoFamilia VARCHAR(100), IN ImpSal_Pedido VARCHAR(255),
  IN ImpSal_Referencia VARCHAR(255), IN ImpSal_Destino VARCHAR(255), IN ImpSal_Cantidad VARCHAR(50),
  IN ImpSal_CantidadPiezas VARCHAR(50), IN ImpSal_InformacionAdicional VARCHAR(1000), IN ImpSal_FechaEmbarque VARCHAR(50),
  IN ImpSal_FechaCompromiso VARCHAR(50), IN ImpSal_LineaExcel VARCHAR(20), IN ImpSal_Archivo VARCHAR(255))
BEGIN
  IF NULLIF(TRIM(ImpSal_Pedido), '') IS NULL THEN
    SELECT 1 AS Error, 'Es necesario el pedido' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionSal (ID_PersonaUsuario, ImpSal_TipoServicioDistribucion, ImpSal_VehiculoFamilia,
      ImpSal_Pedido, ImpSal_Referencia, ImpSal_Destino, ImpSal_Cantidad, ImpSal_CantidadPiezas, ImpSal_InformacionAdicional,
      ImpSal_FechaEmbarque, ImpSal_FechaCompromiso, ImpSal_LineaExcel, ImpSal_Archivo)
    VALUES (Id_PersonaUsuario, ImpSal_TipoServicioDistribucion, ImpSal_VehiculoFamilia, ImpSal_Pedido, NULLIF(ImpSal_Referencia, ''),
      ImpSal_Destino, ImpSal_Cantidad, ImpSal_CantidadPiezas, ImpSal_InformacionAdicional, ImpSal_FechaEmbarque,
      ImpSal_FechaCompromiso, ImpSal_LineaExcel, ImpSal_Archivo);
    SELECT 0 AS Error, 'Datos Procesados' AS ErrorDesc, LAST_INSERT_ID() AS ID_ImportacionSal;
  END IF;
END //
DELIMITER ;

-- One line of a detail sheet (named call). Reads Tables[0] Error / ErrorDesc.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSalDet;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSalDet(IN ID_ImportacionSal INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario VARCHAR(50),
  IN ImpSalD_Destino VARCHAR(255), IN ImpSalD_Pedido VARCHAR(255), IN ImpSalD_FechaSurtido VARCHAR(50),
  IN ImpSalD_FechaEmbarque VARCHAR(50), IN ImpSalD_Referencia VARCHAR(255), IN ImpSalD_Referencia2 VARCHAR(255),
  IN ImpSalD_Cantidad VARCHAR(50), IN ImpSalD_NumeroEmpaque VARCHAR(100), IN ImpSalD_Peso VARCHAR(50),
  IN ImpSalD_Dimension VARCHAR(100), IN ImpSalD_HojaExcel INT, IN ImpSalD_LineaExcel INT, IN ImpSalD_Archivo VARCHAR(255))
BEGIN
  IF NULLIF(TRIM(ImpSalD_Cantidad), '') IS NOT NULL AND TRIM(ImpSalD_Cantidad) NOT REGEXP '^[0-9]+(\\.[0-9]+)?$' THEN
    SELECT 1 AS Error, CONCAT('La cantidad ', ImpSalD_Cantidad, ' no es un numero') AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionSalDet (ID_ImportacionSal, ID_Incidencia, ID_PersonaUsuario, ImpSalD_Destino, ImpSalD_Pedido,
      ImpSalD_FechaSurtido, ImpSalD_FechaEmbarque, ImpSalD_Referencia, ImpSalD_Referencia2, ImpSalD_Cantidad,
      ImpSalD_NumeroEmpaque, ImpSalD_Peso, ImpSalD_Dimension, ImpSalD_HojaExcel, ImpSalD_LineaExcel, ImpSalD_Archivo)
    VALUES (ID_ImportacionSal, ID_Incidencia, ID_PersonaUsuario, ImpSalD_Destino, ImpSalD_Pedido, ImpSalD_FechaSurtido,
      ImpSalD_FechaEmbarque, ImpSalD_Referencia, ImpSalD_Referencia2, ImpSalD_Cantidad, ImpSalD_NumeroEmpaque, ImpSalD_Peso,
      ImpSalD_Dimension, ImpSalD_HojaExcel, ImpSalD_LineaExcel, ImpSalD_Archivo);
    SELECT 0 AS Error, 'Datos Procesados' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- One FHL_OrdenSalida (ticket <ID_PersonaEntidad>-<id>) for each order row of the file; its lines are the detail rows of the same Pedido,
-- the product being the detail's Referencia2 (column G). A detail line whose product or order is unknown gets the
-- reason in ImpSalD_Consumo and nothing is generated. Named @Archivo/@ID_Usuario (or positional like the shared one).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraImpSalida;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraImpSalida(IN ID_PersonaUsuario VARCHAR(50), IN ImpSal_Archivo VARCHAR(255),
  IN ID_Usuario VARCHAR(50), IN Archivo VARCHAR(255))
BEGIN
  DECLARE vArchivo VARCHAR(255) DEFAULT COALESCE(ImpSal_Archivo, Archivo);
  DECLARE vUsuario VARCHAR(50) DEFAULT COALESCE(ID_PersonaUsuario, ID_Usuario);
  DECLARE vDone INT DEFAULT 0;
  DECLARE vSal, vId, vOrdenes INT DEFAULT 0;
  DECLARE vPedido VARCHAR(255);
  DECLARE vTicket VARCHAR(30);
  DECLARE c CURSOR FOR SELECT s.ID_ImportacionSal, s.ImpSal_Pedido FROM MELVIFEN_ImportacionSal s
    WHERE s.ImpSal_Archivo = vArchivo AND s.ID_Incidencia IS NULL ORDER BY s.ID_ImportacionSal;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET vDone = 1;

  UPDATE MELVIFEN_ImportacionSalDet d
  SET d.ImpSalD_Consumo = CASE
    WHEN NOT EXISTS (SELECT 1 FROM MELVIFEN_ImportacionSal s WHERE s.ImpSal_Archivo = vArchivo AND s.ImpSal_Pedido = d.ImpSalD_Pedido)
      THEN CONCAT('El pedido ', d.ImpSalD_Pedido, ' no esta en la hoja de pedidos')
    ELSE CONCAT('No existe la clave de producto ', d.ImpSalD_Referencia2) END
  WHERE d.ImpSalD_Archivo = vArchivo AND d.ID_Incidencia IS NULL
    AND (NOT EXISTS (SELECT 1 FROM MELVIFEN_ImportacionSal s WHERE s.ImpSal_Archivo = vArchivo AND s.ImpSal_Pedido = d.ImpSalD_Pedido)
      OR NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = d.ImpSalD_Referencia2));
  IF ROW_COUNT() > 0 THEN
    SELECT 1 AS Error, 'No se genero el pedido' AS ErrorDesc, 0 AS Ordenes;
  ELSE
    OPEN c;
    l: LOOP
      FETCH c INTO vSal, vPedido;
      IF vDone = 1 THEN LEAVE l; END IF;
      INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_PersonaUsuario, Osa_Orden, Osa_Referencia, Osa_FechaEmbarque,
        Osa_FechaCompromisoInicio, Osa_Cantidad, Osa_Observaciones)
      SELECT CONCAT('IMP', s.ID_ImportacionSal), IFNULL(vUsuario, s.ID_PersonaUsuario), s.ImpSal_Pedido,
        IFNULL(s.ImpSal_Referencia, s.ImpSal_Pedido), fn_MELVIFEN_ImpFecha(s.ImpSal_FechaEmbarque),
        fn_MELVIFEN_ImpFecha(s.ImpSal_FechaCompromiso), NULLIF(s.ImpSal_Cantidad, '') + 0,
        CONCAT_WS(' / ', NULLIF(s.ImpSal_Destino, ''), NULLIF(s.ImpSal_InformacionAdicional, ''))
      FROM MELVIFEN_ImportacionSal s WHERE s.ID_ImportacionSal = vSal;
      SET vId = LAST_INSERT_ID(), vTicket = fn_FHL_TicketSalida(NULL, vId), vOrdenes = vOrdenes + 1;
      UPDATE FHL_OrdenSalida o SET o.ID_Incidencia = vTicket WHERE o.ID_OrdenSalida = vId;
      UPDATE MELVIFEN_ImportacionSal s SET s.ID_Incidencia = vTicket WHERE s.ID_ImportacionSal = vSal;
      UPDATE MELVIFEN_ImportacionSalDet d SET d.ID_Incidencia = vTicket, d.ID_ImportacionSal = vSal
      WHERE d.ImpSalD_Archivo = vArchivo AND d.ID_Incidencia IS NULL AND d.ImpSalD_Pedido = vPedido;
      INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad)
      SELECT vId, vTicket, (SELECT MIN(p.ID_Producto) FROM FHL_Producto p WHERE p.Prd_ClaveProducto = d.ImpSalD_Referencia2),
        IFNULL(vUsuario, d.ID_PersonaUsuario), IFNULL(NULLIF(d.ImpSalD_Cantidad, '') + 0, 0)
      FROM MELVIFEN_ImportacionSalDet d WHERE d.ID_Incidencia = vTicket AND d.ImpSalD_Archivo = vArchivo
      ORDER BY d.ImpSalD_HojaExcel, d.ImpSalD_LineaExcel;
    END LOOP;
    CLOSE c;
    SELECT 0 AS Error, 'Se generaron los pedidos' AS ErrorDesc, vOrdenes AS Ordenes;
  END IF;
END //
DELIMITER ;
