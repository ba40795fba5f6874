-- FH_SYNONIX's own sp_MELVIFEN_ImpSal (Wms.Classes.clsMELVIFEN_Imp_OrdenSalida.OrdenSalidaSYNONIX, named): one kit
-- component a line. The kit (IdKit) makes the order, the component and its units the line. The file name is kept in
-- ImpSal_ArchivoExcel (the caller's duplicate check) and ImpSal_Archivo (its read-back). Reads Tables[0] error.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(IN id_personaUsuario VARCHAR(50), IN ImpSal_LineaExcel VARCHAR(20), IN ImpSal_ArchivoExcel VARCHAR(255),
  IN ImpSal_FechaPedido VARCHAR(50), IN ImpSal_IdKit VARCHAR(100), IN ImpSal_DescripcionKit VARCHAR(255), IN ImpSal_ReferenciaKit VARCHAR(100),
  IN ImpSal_TotalKits VARCHAR(50), IN ImpSal_PesoTarifaKit VARCHAR(50), IN ImpSal_ReferenciaComponente VARCHAR(100),
  IN ImpSal_DescripcionComponente VARCHAR(255), IN ImpSal_CodigoModalidad VARCHAR(50), IN ImpSal_UnidadesComponente VARCHAR(50),
  IN ImpSal_PesoTarifaComponente VARCHAR(50))
BEGIN
  DECLARE vError VARCHAR(255) DEFAULT CASE
    WHEN NULLIF(TRIM(ImpSal_IdKit), '') IS NULL THEN 'Es necesario el kit'
    WHEN NULLIF(TRIM(ImpSal_ReferenciaComponente), '') IS NULL THEN 'Es necesario el componente'
  END;
  IF vError IS NOT NULL THEN
    SELECT 1 AS error, vError AS DescripcionError;
  ELSE
    CALL sp_MELVIFEN_ImpSal_Linea(id_personaUsuario, TRIM(ImpSal_IdKit), ImpSal_ReferenciaKit, TRIM(ImpSal_ReferenciaComponente),
      ImpSal_UnidadesComponente, NULL, NULL, NULL, NULL, NULL, ImpSal_FechaPedido, ImpSal_FechaPedido, NULL,
      CONCAT_WS(' / ', NULLIF(TRIM(ImpSal_DescripcionKit), ''), NULLIF(TRIM(ImpSal_DescripcionComponente), ''), NULLIF(ImpSal_CodigoModalidad, '')),
      ImpSal_LineaExcel, ImpSal_ArchivoExcel);
    UPDATE MELVIFEN_ImportacionSal s SET s.ImpSal_ArchivoExcel = ImpSal_ArchivoExcel
    WHERE s.ImpSal_Archivo = ImpSal_ArchivoExcel AND s.ImpSal_LineaExcel = ImpSal_LineaExcel;
  END IF;
END //
DELIMITER ;
