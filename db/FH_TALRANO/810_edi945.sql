-- FH_TALRANO sends its EDI 945 through clsMELVIFEN_EDI_Writer, which calls this procedure for
-- five tables. The other accounts keep db/accounts' sp_MELVIFEN_OrdenSalida_EDI_945 (segment text for
-- clsMELVIFEN_GeneraTXT): MariaDB and SQL Server name procedures without regard to case, so the two
-- callers' procedures are one name and an account can hold only one of them.

-- The order's 945: [0] header, [1] lines, [2] dates, [3] addresses, [4] envelope (ISA/GS/SE/GE/IEA).
-- An unknown ticket gives the five tables with no rows (the writer refuses it).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_Edi_945;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_Edi_945(IN ID_Incidencia VARCHAR(30))
BEGIN
  DECLARE vId INT;
  -- the control number the interchange will get when saved (the writer sets the saved id)
  DECLARE vSig INT DEFAULT (SELECT IFNULL(MAX(ID_Edi_945), 0) + 1 FROM MELVIFEN_Edi_945);
  SELECT o.ID_OrdenSalida INTO vId FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = TRIM(ID_Incidencia) LIMIT 1;
  SELECT '945' AS ST01, '0001' AS ST02, 'F' AS W0601, IFNULL(o.Osa_Orden, o.ID_Incidencia) AS W0602,
         IFNULL(o.Osa_FechaEmbarque, o.Osa_FechaRegistro) AS W0603, o.ID_Incidencia AS W0604, IFNULL(o.Osa_Guia, '') AS W0605,
         IFNULL(o.Osa_Referencia, '') AS W0606, 'BM' AS N901, IFNULL(o.Osa_Guia, '') AS N902,
         'M' AS W2701, 'MELV' AS W2702, 'TERRESTRE' AS W2703, 'PP' AS W2704,
         'N' AS W2801, '' AS W2802, '' AS W2803, '' AS W2804, '' AS W2805, '' AS W2806, '' AS W2807, IFNULL(o.Osa_Guia, o.ID_Incidencia) AS W2808,
         'PL' AS W1001, CAST(IFNULL(o.Osa_Bultos, 1) AS SIGNED) AS W1002,
         CAST((SELECT IFNULL(SUM(d.Osd_Cantidad), 0) FROM FHL_OrdenSalidaDetalle d WHERE d.ID_OrdenSalida = o.ID_OrdenSalida) AS SIGNED) AS W0301,
         CAST(IFNULL(o.Osa_Peso, 0) AS DOUBLE) AS W0302, 'KG' AS W0303
    FROM FHL_OrdenSalida o WHERE o.ID_OrdenSalida = vId;
  SELECT ROW_NUMBER() OVER (ORDER BY d.ID_OrdenSalidaDetalle) AS LX01, 'CC' AS W1201, CAST(d.Osd_Cantidad AS SIGNED) AS W1202,
         CAST(d.Osd_Cantidad AS SIGNED) AS W1203, 0 AS W1204, 'EA' AS W1205, LPAD(d.ID_Producto, 12, '0') AS W1206, 'VN' AS W1207, CAST(d.ID_Producto AS CHAR) AS W1208,
         CAST(ROUND(IFNULL(o.Osa_Peso, 0) * d.Osd_Cantidad / NULLIF((SELECT SUM(t.Osd_Cantidad) FROM FHL_OrdenSalidaDetalle t WHERE t.ID_OrdenSalida = vId), 0), 2) AS DOUBLE) AS W1210,
         'G' AS W1211, 'K' AS W1212, 'UK' AS W1217, LPAD(d.ID_Producto, 14, '0') AS W1218, 'GM' AS W1221, CONCAT('00', LPAD(d.ID_OrdenSalidaDetalle, 18, '0')) AS W1222,
         'LT' AS N901, IFNULL(d.Osd_Lote, '') AS N902
    FROM FHL_OrdenSalidaDetalle d JOIN FHL_OrdenSalida o ON o.ID_OrdenSalida = d.ID_OrdenSalida WHERE d.ID_OrdenSalida = vId ORDER BY d.ID_OrdenSalidaDetalle;
  SELECT '11' AS G6201, IFNULL(o.Osa_FechaEmbarque, o.Osa_FechaRegistro) AS G6202, '' AS G6203, '' AS G6204
    FROM FHL_OrdenSalida o WHERE o.ID_OrdenSalida = vId;
  -- the ship-to (N3/N4) is the order's destination address
  SELECT 'ST' AS N101, IFNULL(NULLIF(o.Osa_ContactoEntrega, ''), 'DESTINO') AS N102, '92' AS N103,
         CONCAT('DIR', IFNULL(o.ID_EntidadNegocioDireccionDestino, 0)) AS N104,
         IFNULL(NULLIF(TRIM(CONCAT(IFNULL(a.End_Calle, ''), ' ', IFNULL(a.End_Numero, ''))), ''), 'SIN DIRECCION') AS N301,
         IFNULL(a.End_Ciudad, '') AS N401, IFNULL(a.End_Estado, '') AS N402, IFNULL(a.End_CP, '') AS N403, IFNULL(a.ID_Pais, '') AS N404
    FROM FHL_OrdenSalida o LEFT JOIN MELVIFEN_EntidadNegocioDireccion a ON a.ID_EntidadNegocioDireccion = o.ID_EntidadNegocioDireccionDestino
   WHERE o.ID_OrdenSalida = vId;
  SELECT '0' AS ISA01, '' AS ISA02, '00' AS ISA03, '' AS ISA04, 'ZZ' AS ISA05, 'MELVIFEN' AS ISA06, 'ZZ' AS ISA07, 'BPOBML' AS ISA08,
         NOW() AS ISA09, NOW() AS ISA10, 'U' AS ISA11, '00401' AS ISA12, vSig AS ISA13, '0' AS ISA14, 'P' AS ISA15, '>' AS ISA16,
         'SW' AS GS01, 'MELVIFEN' AS GS02, 'BPOBML' AS GS03, NOW() AS GS04, NOW() AS GS05, vSig AS GS06, 'X' AS GS07, '004010' AS GS08,
         1 AS SE01, 1 AS SE02, 1 AS GE01, vSig AS GE02, 1 AS IEA01, vSig AS IEA02
    FROM DUAL WHERE vId IS NOT NULL;
END //
DELIMITER ;

