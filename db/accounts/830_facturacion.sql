-- Billing: sales-order headers and the destinations report (Wms_Classes.clsMELVIFEN_Prc_Facturacion).

-- positional: ConsecutivoPV, NoInventario, ID_Departamento, ID_Moneda, Referencia, RecID
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PedidoVentaCab;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PedidoVentaCab(IN ConsecutivoPV VARCHAR(50), IN NoInventario VARCHAR(50), IN ID_Departamento INT,
  IN ID_Moneda VARCHAR(10), IN Referencia VARCHAR(100), IN RecID INT)
BEGIN
  IF NULLIF(TRIM(ConsecutivoPV), '') IS NULL THEN
    SELECT 1 AS Error, 'Falta el consecutivo del pedido de venta.' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_PedidoVentaCab (Pvc_ConsecutivoPV, Pvc_NoInventario, ID_Departamento, ID_Moneda, Pvc_Referencia, Pvc_RecID)
      VALUES (TRIM(ConsecutivoPV), NULLIF(TRIM(NoInventario), ''), ID_Departamento, ID_Moneda, NULLIF(TRIM(Referencia), ''), NULLIF(RecID, 0))
      ON DUPLICATE KEY UPDATE MELVIFEN_PedidoVentaCab.Pvc_NoInventario = NULLIF(TRIM(NoInventario), ''),
        MELVIFEN_PedidoVentaCab.ID_Departamento = ID_Departamento, MELVIFEN_PedidoVentaCab.ID_Moneda = ID_Moneda,
        MELVIFEN_PedidoVentaCab.Pvc_Referencia = NULLIF(TRIM(Referencia), ''), MELVIFEN_PedidoVentaCab.Pvc_RecID = NULLIF(RecID, 0);
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- What was billed (income/expense lines) per delivery destination of the outbound orders registered in the period.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_RPT_FacturacionDestinos;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_RPT_FacturacionDestinos(IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30))
BEGIN
  DECLARE vIni DATETIME DEFAULT STR_TO_DATE(FechaInicio, '%Y%m%d %H:%i:%s');
  DECLARE vFin DATETIME DEFAULT STR_TO_DATE(FechaTermino, '%Y%m%d %H:%i:%s');
  SELECT IFNULL(NULLIF(o.Osa_ContactoEntrega, ''), 'SIN DESTINO') AS Destino, COUNT(DISTINCT o.ID_Incidencia) AS Ordenes,
         IFNULL(SUM(e.Ieg_Importe), 0) AS Importe, IFNULL(SUM(e.Ieg_Iva), 0) AS Iva, IFNULL(SUM(e.Ieg_ImporteConIva), 0) AS ImporteConIva
    FROM FHL_OrdenSalida o LEFT JOIN MELVIFEN_IngresoEgreso e ON e.ID_Incidencia = o.ID_Incidencia
   WHERE (vIni IS NULL OR o.Osa_FechaRegistro >= vIni) AND (vFin IS NULL OR o.Osa_FechaRegistro <= vFin)
   GROUP BY IFNULL(NULLIF(o.Osa_ContactoEntrega, ''), 'SIN DESTINO')
   ORDER BY Destino;
END //
DELIMITER ;
