-- Reference / warehouse-arrival import (clsFHL_Imp_Referencia.CargaImpReferencia_FH_Prirorix): a file name is taken once;
-- each line is staged with its line number (a line without arrival date is refused); _Procesa sets the arrival date
-- (and the invoice when given) on the receipts (FHL_OrdenEntrada) of each line's reference. A line whose reference has
-- no receipt gets the reason and nothing is applied. Answers one table: Error/ErrorDesc with each line's
-- Imr_LineaExcel and Imr_Consumo.

DROP PROCEDURE IF EXISTS sp_FHL_Referencia_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_FHL_Referencia_ArchivoProcesado(IN Imr_ArchivoExcel VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM FHL_Imp_Referencia i WHERE i.Imr_ArchivoExcel = Imr_ArchivoExcel) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', Imr_ArchivoExcel, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Imp_Referencia;
DELIMITER //
CREATE PROCEDURE sp_FHL_Imp_Referencia(IN Imr_Referencia VARCHAR(100), IN Imr_Factura VARCHAR(100), IN Imr_FechaLlegadaAlAlmacen VARCHAR(30),
  IN ID_PersonaUsuario VARCHAR(20), IN Imr_ArchivoExcel VARCHAR(255), IN Imr_LineaExcel VARCHAR(20))
BEGIN
  IF Imr_FechaLlegadaAlAlmacen IS NULL THEN
    SELECT 1 AS Error, 'Es necesaria la fecha de llegada al almacen.' AS ErrorDesc;
  ELSE
    INSERT INTO FHL_Imp_Referencia (Imr_Referencia, Imr_Factura, Imr_FechaLlegadaAlAlmacen, ID_PersonaUsuario, Imr_ArchivoExcel, Imr_LineaExcel)
    VALUES (Imr_Referencia, Imr_Factura, STR_TO_DATE(Imr_FechaLlegadaAlAlmacen, '%Y%m%d %H:%i:%s'), ID_PersonaUsuario + 0,
      Imr_ArchivoExcel, Imr_LineaExcel + 0);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Imp_Referencia_Procesa;
DELIMITER //
CREATE PROCEDURE sp_FHL_Imp_Referencia_Procesa(IN Imr_ArchivoExcel VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  UPDATE FHL_Imp_Referencia i SET i.Imr_Consumo = IF(EXISTS (SELECT 1 FROM FHL_OrdenEntrada o WHERE o.Oen_Referencia = i.Imr_Referencia),
      NULL, CONCAT('No existe la entrada con referencia ', i.Imr_Referencia))
   WHERE i.Imr_ArchivoExcel = Imr_ArchivoExcel;
  IF EXISTS (SELECT 1 FROM FHL_Imp_Referencia i WHERE i.Imr_ArchivoExcel = Imr_ArchivoExcel AND i.Imr_Consumo IS NOT NULL) THEN
    SELECT 1 AS Error, 'No se actualizaron las referencias.' AS ErrorDesc, i.Imr_LineaExcel, i.Imr_Consumo
      FROM FHL_Imp_Referencia i WHERE i.Imr_ArchivoExcel = Imr_ArchivoExcel AND i.Imr_Consumo IS NOT NULL;
  ELSE
    UPDATE FHL_OrdenEntrada o JOIN FHL_Imp_Referencia i ON i.Imr_Referencia = o.Oen_Referencia
       SET o.Oen_FechaLlegadaAlmacen = i.Imr_FechaLlegadaAlAlmacen, o.Oen_Factura = IFNULL(i.Imr_Factura, o.Oen_Factura)
     WHERE i.Imr_ArchivoExcel = Imr_ArchivoExcel;
    UPDATE FHL_Imp_Referencia i SET i.Imr_Consumo = 'Referencia actualizada.' WHERE i.Imr_ArchivoExcel = Imr_ArchivoExcel;
    SELECT 0 AS Error, 'Se actualizaron las referencias.' AS ErrorDesc, i.Imr_LineaExcel, i.Imr_Consumo
      FROM FHL_Imp_Referencia i WHERE i.Imr_ArchivoExcel = Imr_ArchivoExcel;
  END IF;
END //
DELIMITER ;
