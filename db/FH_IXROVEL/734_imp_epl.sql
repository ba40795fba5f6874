-- EPL packing-file import (clsFHL_Imp_EPL.Importar, FH_IXROVEL): a file name is taken once; each carton line is
-- stored with its order fields; a carton without order or SKU, or whose UCC label is already stored, is refused.

DROP PROCEDURE IF EXISTS sp_FHL_Importacion_EPL_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_FHL_Importacion_EPL_ArchivoProcesado(IN ImpEpl_NombreArchivo VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM FHL_Importacion_EPL e WHERE e.ImpEpl_NombreArchivo = ImpEpl_NombreArchivo) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', ImpEpl_NombreArchivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Importacion_EPL;
DELIMITER //
CREATE PROCEDURE sp_FHL_Importacion_EPL(IN ID_Importacion_EPL VARCHAR(20), IN ID_PersonaUsuario VARCHAR(20),
  IN ImpEpl_NombreArchivo VARCHAR(255), IN ImpEpl_LINE_ITEM VARCHAR(10), IN ImpEpl_PO VARCHAR(20), IN ImpEpl_PO_LINE VARCHAR(10),
  IN ImpEpl_SKU VARCHAR(20), IN ImpEpl_BOOKING VARCHAR(10), IN ImpEpl_PLANT VARCHAR(10), IN ImpEpl_SHIP_TO VARCHAR(10),
  IN ImpEpl_PCS VARCHAR(20), IN ImpEpl_UCC VARCHAR(30), IN ImpEpl_ArchivoCSV VARCHAR(255))
BEGIN
  IF ImpEpl_PO IS NULL OR ImpEpl_SKU IS NULL THEN
    SELECT 1 AS Error, CONCAT('La caja ', IFNULL(ImpEpl_UCC, ''), ' no tiene orden de compra o SKU.') AS ErrorDesc;
  ELSEIF EXISTS (SELECT 1 FROM FHL_Importacion_EPL e WHERE e.ImpEpl_UCC = ImpEpl_UCC) THEN
    SELECT 1 AS Error, CONCAT('La caja ', ImpEpl_UCC, ' ya fue importada.') AS ErrorDesc;
  ELSE
    INSERT INTO FHL_Importacion_EPL (ID_PersonaUsuario, ImpEpl_NombreArchivo, ImpEpl_LINE_ITEM, ImpEpl_PO, ImpEpl_PO_LINE, ImpEpl_SKU,
      ImpEpl_BOOKING, ImpEpl_PLANT, ImpEpl_SHIP_TO, ImpEpl_PCS, ImpEpl_UCC, ImpEpl_ArchivoCSV)
    VALUES (ID_PersonaUsuario + 0, ImpEpl_NombreArchivo, ImpEpl_LINE_ITEM, ImpEpl_PO, ImpEpl_PO_LINE, ImpEpl_SKU,
      ImpEpl_BOOKING, ImpEpl_PLANT, ImpEpl_SHIP_TO, ImpEpl_PCS, ImpEpl_UCC, ImpEpl_ArchivoCSV);
    SELECT 0 AS Error, 'Caja registrada.' AS ErrorDesc, LAST_INSERT_ID() AS ID_Importacion_EPL;
  END IF;
END //
DELIMITER ;
