-- Report procedures of clsFHL_Informes: SystemToSystem (through the Excel page), the
-- fixed-layout sheets of InformesExcel and the invoice of InformesExcelFacturacion.

-- Execute sp_FHL_ComparacionSystemToSystem @ImpSTS_Archivo: each line of an imported client stock file
-- (MELVIFEN_ImportacionSTS) beside the WMS stock of that product (in that warehouse, by key, name or id).
DROP PROCEDURE IF EXISTS sp_FHL_ComparacionSystemToSystem;
DELIMITER //
CREATE PROCEDURE sp_FHL_ComparacionSystemToSystem(IN ImpSTS_Archivo VARCHAR(255))
BEGIN
  SELECT x.Linea, x.Producto, x.Almacen, x.CantidadCliente, x.CantidadWMS, x.CantidadCliente - x.CantidadWMS AS Diferencia
    FROM (SELECT i.ImpSTS_LineaExcel AS Linea, i.ImpSTS_ClaveProducto AS Producto, i.ImpSTS_Almacen AS Almacen,
                 IFNULL(i.ImpSTS_Cantidad, 0) AS CantidadCliente,
                 (SELECT IFNULL(SUM(v.Inv_Cantidad), 0) FROM FHL_Inventario v LEFT JOIN FHL_Almacen a ON a.ID_Almacen = v.ID_Almacen
                   WHERE v.ID_Producto = i.ID_Producto
                     AND (IFNULL(i.ImpSTS_Almacen, '') = '' OR i.ImpSTS_Almacen IN (a.Alm_Clave, a.Alm_Descripcion, CAST(v.ID_Almacen AS CHAR)))) AS CantidadWMS
            FROM MELVIFEN_ImportacionSTS i WHERE i.ImpSTS_Archivo = ImpSTS_Archivo) x
   ORDER BY x.Linea;
END //
DELIMITER ;

-- sp_FHL_Rpt_TiendasSurtido '<ticket>', 0|1: Error, then the lines of the outbound order to pick (0) or pack (1).
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_TiendasSurtido;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_TiendasSurtido(IN ID_Incidencia VARCHAR(30), IN Tipo VARCHAR(5))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalida s WHERE s.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error, CONCAT('No existe la orden de salida ', IFNULL(ID_Incidencia, ''), '.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc;
    SELECT d.ID_Incidencia AS Ticket, IFNULL(p.Prd_ClaveProducto, d.ID_Producto) AS Producto, p.Prd_Descripcion AS Descripcion,
           d.Osd_Cantidad AS Cantidad, IF(Tipo = '1', 'Empaque', 'Surtido') AS Actividad
      FROM FHL_OrdenSalidaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
     WHERE d.ID_Incidencia = ID_Incidencia ORDER BY d.ID_OrdenSalidaDetalle;
  END IF;
END //
DELIMITER ;

-- sp_FHL_Rpt_StockReportOnHand [@Id_Almacen]: Error, then the stock on hand by warehouse and product (NULL = every warehouse).
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_StockReportOnHand;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_StockReportOnHand(IN Id_Almacen INT)
BEGIN
  SELECT 0 AS Error, '' AS ErrorDesc;
  SELECT a.Alm_Descripcion AS Almacen, IFNULL(p.Prd_ClaveProducto, v.ID_Producto) AS Producto, p.Prd_Descripcion AS Descripcion,
         SUM(v.Inv_Cantidad) AS Cantidad
    FROM FHL_Inventario v LEFT JOIN FHL_Almacen a ON a.ID_Almacen = v.ID_Almacen LEFT JOIN FHL_Producto p ON p.ID_Producto = v.ID_Producto
   WHERE Id_Almacen IS NULL OR v.ID_Almacen = Id_Almacen
   GROUP BY v.ID_Almacen, a.Alm_Descripcion, v.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion
   ORDER BY a.Alm_Descripcion, Producto;
END //
DELIMITER ;

-- sp_FHL_Rpt_StockReportDetails: Error, then the stock by warehouse, product, lot and serial.
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_StockReportDetails;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_StockReportDetails()
BEGIN
  SELECT 0 AS Error, '' AS ErrorDesc;
  SELECT a.Alm_Descripcion AS Almacen, IFNULL(p.Prd_ClaveProducto, v.ID_Producto) AS Producto, v.Inv_Lote AS Lote, v.Inv_Serie AS Serie,
         v.Inv_Cantidad AS Cantidad
    FROM FHL_Inventario v LEFT JOIN FHL_Almacen a ON a.ID_Almacen = v.ID_Almacen LEFT JOIN FHL_Producto p ON p.ID_Producto = v.ID_Producto
   ORDER BY a.Alm_Descripcion, Producto, v.ID_Inventario;
END //
DELIMITER ;

-- exec sp_FHL_InventarioTemp 1: the stock by product ("Existencia Total" as a whole number).
DROP PROCEDURE IF EXISTS sp_FHL_InventarioTemp;
DELIMITER //
CREATE PROCEDURE sp_FHL_InventarioTemp(IN Tipo INT)
BEGIN
  SELECT IFNULL(p.Prd_ClaveProducto, v.ID_Producto) AS Producto, p.Prd_Descripcion AS Descripcion,
         CAST(SUM(v.Inv_Cantidad) AS SIGNED) AS `Existencia Total`
    FROM FHL_Inventario v LEFT JOIN FHL_Producto p ON p.ID_Producto = v.ID_Producto
   GROUP BY v.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion ORDER BY Producto;
END //
DELIMITER ;

-- exec sp_FHL_Rpt_InventarioHistorico @tipo, @fechaInicio, @fechaFin, @almacen_Id: receipts posted in the range, then
-- outbound orders posted in the range ('' / NULL = no bound, every warehouse).
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_InventarioHistorico;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_InventarioHistorico(IN tipo INT, IN fechaInicio VARCHAR(30), IN fechaFin VARCHAR(30), IN almacen_Id VARCHAR(20))
BEGIN
  DECLARE vIni DATETIME DEFAULT IF(IFNULL(fechaInicio, '') = '', '1900-01-01', COALESCE(STR_TO_DATE(fechaInicio, '%d/%m/%Y'), STR_TO_DATE(fechaInicio, '%Y%m%d'), fechaInicio));
  DECLARE vFin DATETIME DEFAULT IF(IFNULL(fechaFin, '') = '', '9999-12-31', COALESCE(STR_TO_DATE(fechaFin, '%d/%m/%Y'), STR_TO_DATE(fechaFin, '%Y%m%d'), fechaFin));
  SET vFin = IF(TIME(vFin) = '00:00:00', vFin + INTERVAL 1 DAY - INTERVAL 1 SECOND, vFin);
  SELECT d.ID_Incidencia AS Ticket, IFNULL(p.Prd_ClaveProducto, d.ID_Producto) AS Producto, d.Oed_CantidadRecibida AS Cantidad,
         d.Oed_FechaAfectacionInventario AS Fecha
    FROM FHL_OrdenEntradaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
   WHERE d.Oed_FechaAfectacionInventario BETWEEN vIni AND vFin
     AND (IFNULL(almacen_Id, '') IN ('', '-1', '0') OR d.ID_Almacen = almacen_Id)
   ORDER BY d.Oed_FechaAfectacionInventario, d.ID_OrdenEntradaDetalle;
  SELECT s.ID_Incidencia AS Ticket, IFNULL(p.Prd_ClaveProducto, d.ID_Producto) AS Producto, d.Osd_Cantidad AS Cantidad,
         s.Osa_FechaAfectacion AS Fecha
    FROM FHL_OrdenSalida s JOIN FHL_OrdenSalidaDetalle d ON d.ID_OrdenSalida = s.ID_OrdenSalida
    LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
   WHERE s.Osa_FechaAfectacion BETWEEN vIni AND vFin
     AND (IFNULL(almacen_Id, '') IN ('', '-1', '0') OR s.ID_Almacen = almacen_Id)
   ORDER BY s.Osa_FechaAfectacion, d.ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- sp_FHL_Rpt_OrdenProduccionTarimaSeguimientoDinamico @ID_Incidencia: the pallets of a production order and their process steps.
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_OrdenProduccionTarimaSeguimientoDinamico;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_OrdenProduccionTarimaSeguimientoDinamico(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT t.Opt_Clave AS Tarima, t.Opt_Cantidad AS Cantidad, s.ID_Proceso AS Proceso, s.Opts_FInicioProceso AS Inicio, s.Opts_FFinProceso AS Fin
    FROM FHL_OrdenProduccionTarima t LEFT JOIN FHL_OrdenProduccionTarimaSeguimiento s ON s.Opt_Clave = t.Opt_Clave
   WHERE t.ID_Incidencia = ID_Incidencia ORDER BY t.Opt_Clave, s.Opts_FInicioProceso;
END //
DELIMITER ;

-- EXEC sp_FHL_Rpt_KPIInventario @Tipo = 2, @FechaInicio, @FechaFin: the stock by warehouse, then the stock by product
-- (its title first).
DROP PROCEDURE IF EXISTS sp_FHL_Rpt_KPIInventario;
DELIMITER //
CREATE PROCEDURE sp_FHL_Rpt_KPIInventario(IN Tipo INT, IN FechaInicio VARCHAR(30), IN FechaFin VARCHAR(30))
BEGIN
  SELECT a.Alm_Descripcion AS Almacen, COUNT(DISTINCT v.ID_Producto) AS Productos, SUM(v.Inv_Cantidad) AS Cantidad
    FROM FHL_Inventario v LEFT JOIN FHL_Almacen a ON a.ID_Almacen = v.ID_Almacen
   GROUP BY v.ID_Almacen, a.Alm_Descripcion ORDER BY v.ID_Almacen;
  SELECT 'Inventario por producto' AS Titulo, IFNULL(p.Prd_ClaveProducto, v.ID_Producto) AS Producto, SUM(v.Inv_Cantidad) AS Cantidad
    FROM FHL_Inventario v LEFT JOIN FHL_Producto p ON p.ID_Producto = v.ID_Producto
   GROUP BY v.ID_Producto, p.Prd_ClaveProducto ORDER BY Producto;
END //
DELIMITER ;

-- sp_FHL_Facturacion 4, '<ticket>': the invoice of an outbound order: Error; customer; lines (price from the product's
-- receipts); ship-to; order data; discounts; totals (16 % VAT).
DROP PROCEDURE IF EXISTS sp_FHL_Facturacion;
DELIMITER //
CREATE PROCEDURE sp_FHL_Facturacion(IN Tipo INT, IN ID_Incidencia VARCHAR(30))
BEGIN
  DECLARE vSub DECIMAL(18,2);
  DECLARE vPiezas DECIMAL(18,4);
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalida s WHERE s.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error;
    SELECT CONCAT('No existe la orden de salida ', IFNULL(ID_Incidencia, ''), '.') AS descerror;
  ELSE
    SELECT 0 AS Error;
    SELECT IFNULL(e.Ene_RazonSocial, '') AS RazonSocial, IFNULL(dd.End_Calle, '') AS DIR1, IFNULL(dd.End_Colonia, '') AS DIR2,
           TRIM(CONCAT(IFNULL(dd.End_Ciudad, ''), ' ', IFNULL(dd.End_CodigoPostal, ''))) AS DIR3, '' AS RFC
      FROM FHL_OrdenSalida s LEFT JOIN FHL_EntidadNegocio e ON e.ID_EntidadNegocio = s.ID_EntidadNegocioClienteDestino
      LEFT JOIN FHL_EntidadNegocioDireccion dd ON dd.ID_EntidadNegocioDireccion = s.ID_EntidadNegocioDireccionDestino
     WHERE s.ID_Incidencia = ID_Incidencia;
    DROP TEMPORARY TABLE IF EXISTS tmpFacturaLinea;
    CREATE TEMPORARY TABLE tmpFacturaLinea AS
      SELECT d.ID_OrdenSalidaDetalle AS id, d.Osd_Cantidad AS osd_cantidad, IFNULL(p.Prd_ClaveProducto, d.ID_Producto) AS producto,
             IFNULL((SELECT MAX(r.Oed_PrecioUnitarioVenta) FROM FHL_OrdenEntradaDetalle r WHERE r.ID_Producto = d.ID_Producto), 0) AS costo
        FROM FHL_OrdenSalidaDetalle d LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto WHERE d.ID_Incidencia = ID_Incidencia;
    SELECT IFNULL(SUM(ROUND(t.osd_cantidad * t.costo, 2)), 0), IFNULL(SUM(t.osd_cantidad), 0) INTO vSub, vPiezas FROM tmpFacturaLinea t;
    SELECT t.osd_cantidad, t.producto, t.costo, ROUND(t.osd_cantidad * t.costo, 2) AS costototal FROM tmpFacturaLinea t ORDER BY t.id;
    SELECT IFNULL(e.Ene_RazonSocial, '') AS RazonSocial, '' AS RazonSocial2, IFNULL(dd.End_Calle, '') AS DIR1, IFNULL(dd.End_Ciudad, '') AS DIR2
      FROM FHL_OrdenSalida s LEFT JOIN FHL_EntidadNegocio e ON e.ID_EntidadNegocio = s.ID_EntidadNegocioClienteDestino
      LEFT JOIN FHL_EntidadNegocioDireccion dd ON dd.ID_EntidadNegocioDireccion = s.ID_EntidadNegocioDireccionDestino
     WHERE s.ID_Incidencia = ID_Incidencia;
    SELECT IFNULL(s.Osa_Orden, '') AS OrdenCompra, IFNULL(s.Osa_Referencia, '') AS Proveedor, 'CONTADO' AS Condiciones,
           DATE_FORMAT(IFNULL(s.Osa_FechaAfectacion, s.Osa_FechaRegistro), '%d/%m/%Y') AS FechaAfecta
      FROM FHL_OrdenSalida s WHERE s.ID_Incidencia = ID_Incidencia;
    SELECT 0.00 AS Descuento FROM DUAL WHERE 1 = 0;
    SELECT 0.00 AS DescuentoPublicidad, 0.00 AS DescuentoLogistica, vSub AS TotalConDescuento, ROUND(vSub * 0.16, 2) AS MontoIva,
           vSub + ROUND(vSub * 0.16, 2) AS Total, CONCAT('(', FORMAT(vSub + ROUND(vSub * 0.16, 2), 2), ' M.N.)') AS TotalLetra,
           CONCAT(TRIM(TRAILING '.' FROM TRIM(TRAILING '0' FROM CAST(vPiezas AS CHAR))), ' PIEZAS') AS TotalPiezas,
           'TOTAL' AS LeyendaTotal, 0.00 AS DescPubli, 0.00 AS DescLogi;
    DROP TEMPORARY TABLE IF EXISTS tmpFacturaLinea;
  END IF;
END //
DELIMITER ;
