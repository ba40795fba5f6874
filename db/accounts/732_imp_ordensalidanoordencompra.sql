-- "Outbound order without purchase order" import (clsFHL_Imp_OrdenSalidaNoOrdenCompra, FH_ELVERIX): a file name is
-- taken once; each line is staged with its line number (a line whose SKU is no product, or without pieces, is
-- refused); sp_FHL_ActualizaOrdenCompraASalida makes one outbound order (FHL_OrdenSalida, ticket <ID_PersonaEntidad>-<id>) per
-- ticket of the file with one line (FHL_OrdenSalidaDetalle) per staged line, and answers one table: Error/ErrorDesc
-- with each line's number and result.

DROP PROCEDURE IF EXISTS sp_FHL_ImpOrdSalNoOrdCo_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_FHL_ImpOrdSalNoOrdCo_ArchivoProcesado(IN ImpOrdSalNoOrdCo_ArchivoExcel VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM FHL_ImpOrdSalNoOrdCo i WHERE i.ImpOrdSalNoOrdCo_ArchivoExcel = ImpOrdSalNoOrdCo_ArchivoExcel) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', ImpOrdSalNoOrdCo_ArchivoExcel, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ImpOrdSalNoOrdCo;
DELIMITER //
CREATE PROCEDURE sp_FHL_ImpOrdSalNoOrdCo(IN ImpOrdSalNoOrdCo_Ticket VARCHAR(50), IN ImpOrdSalNoOrdCo_Referencia VARCHAR(100),
  IN ImpOrdSalNoOrdCo_ClaveDestino VARCHAR(50), IN ImpOrdSalNoOrdCo_Destino VARCHAR(250), IN ImpOrdSalNoOrdCo_FechaEntrega VARCHAR(30),
  IN ImpOrdSalNoOrdCo_NoDeCaja VARCHAR(50), IN ImpOrdSalNoOrdCo_SkuEstilo VARCHAR(50), IN ImpOrdSalNoOrdCo_EANNordaza VARCHAR(50),
  IN ImpOrdSalNoOrdCo_NumeroDePiezas VARCHAR(30), IN ImpOrdSalNoOrdCo_OrdenCompra VARCHAR(100), IN ID_PersonaUsuario VARCHAR(20),
  IN ImpOrdSalNoOrdCo_ArchivoExcel VARCHAR(255), IN ImpOrdSalNoOrdCo_LineaExcel VARCHAR(20))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = ImpOrdSalNoOrdCo_SkuEstilo) THEN
    SELECT 1 AS Error, CONCAT('No existe el producto ', IFNULL(ImpOrdSalNoOrdCo_SkuEstilo, ''), '.') AS ErrorDesc;
  ELSEIF IFNULL(ImpOrdSalNoOrdCo_NumeroDePiezas + 0, 0) <= 0 THEN
    SELECT 1 AS Error, 'El numero de piezas debe ser mayor a cero.' AS ErrorDesc;
  ELSE
    INSERT INTO FHL_ImpOrdSalNoOrdCo (ImpOrdSalNoOrdCo_Ticket, ImpOrdSalNoOrdCo_Referencia, ImpOrdSalNoOrdCo_ClaveDestino,
      ImpOrdSalNoOrdCo_Destino, ImpOrdSalNoOrdCo_FechaEntrega, ImpOrdSalNoOrdCo_NoDeCaja, ImpOrdSalNoOrdCo_SkuEstilo,
      ImpOrdSalNoOrdCo_EANNordaza, ImpOrdSalNoOrdCo_NumeroDePiezas, ImpOrdSalNoOrdCo_OrdenCompra, ID_PersonaUsuario,
      ImpOrdSalNoOrdCo_ArchivoExcel, ImpOrdSalNoOrdCo_LineaExcel)
    VALUES (ImpOrdSalNoOrdCo_Ticket, ImpOrdSalNoOrdCo_Referencia, ImpOrdSalNoOrdCo_ClaveDestino, ImpOrdSalNoOrdCo_Destino,
      STR_TO_DATE(ImpOrdSalNoOrdCo_FechaEntrega, '%Y%m%d %H:%i:%s'), ImpOrdSalNoOrdCo_NoDeCaja, ImpOrdSalNoOrdCo_SkuEstilo,
      ImpOrdSalNoOrdCo_EANNordaza, ImpOrdSalNoOrdCo_NumeroDePiezas + 0, ImpOrdSalNoOrdCo_OrdenCompra, ID_PersonaUsuario + 0,
      ImpOrdSalNoOrdCo_ArchivoExcel, ImpOrdSalNoOrdCo_LineaExcel + 0);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ActualizaOrdenCompraASalida;
DELIMITER //
CREATE PROCEDURE sp_FHL_ActualizaOrdenCompraASalida(IN ImpOrdSalNoOrdCo_ArchivoExcel VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  DECLARE vArchivo VARCHAR(255) DEFAULT ImpOrdSalNoOrdCo_ArchivoExcel;
  UPDATE FHL_ImpOrdSalNoOrdCo i
    JOIN (SELECT IFNULL(x.ImpOrdSalNoOrdCo_Ticket, '') AS t, MIN(x.ID_ImpOrdSalNoOrdCo) AS n FROM FHL_ImpOrdSalNoOrdCo x
           WHERE x.ImpOrdSalNoOrdCo_ArchivoExcel = vArchivo GROUP BY IFNULL(x.ImpOrdSalNoOrdCo_Ticket, '')) g
      ON g.t = IFNULL(i.ImpOrdSalNoOrdCo_Ticket, '')
     SET i.ID_Incidencia = CONCAT('SOC', g.n)
   WHERE i.ImpOrdSalNoOrdCo_ArchivoExcel = vArchivo;
  INSERT INTO FHL_OrdenSalida (ID_Incidencia, ID_PersonaUsuario, Osa_Orden, Osa_Referencia, Osa_FechaCompromisoInicio, Osa_Observaciones)
  SELECT i.ID_Incidencia, ID_PersonaUsuario + 0, MAX(i.ImpOrdSalNoOrdCo_OrdenCompra), MAX(i.ImpOrdSalNoOrdCo_Referencia),
         MAX(i.ImpOrdSalNoOrdCo_FechaEntrega), MAX(CONCAT(IFNULL(i.ImpOrdSalNoOrdCo_ClaveDestino, ''), ' ', IFNULL(i.ImpOrdSalNoOrdCo_Destino, '')))
    FROM FHL_ImpOrdSalNoOrdCo i WHERE i.ImpOrdSalNoOrdCo_ArchivoExcel = vArchivo GROUP BY i.ID_Incidencia;
  -- the grouping's 'SOC<n>' becomes the outbound ticket's number
  DROP TEMPORARY TABLE IF EXISTS tmpSoc;
  CREATE TEMPORARY TABLE tmpSoc AS SELECT o.ID_Incidencia AS Grupo, fn_FHL_TicketSalida(NULL, o.ID_OrdenSalida) AS Ticket FROM FHL_OrdenSalida o
    WHERE o.ID_Incidencia IN (SELECT i.ID_Incidencia FROM FHL_ImpOrdSalNoOrdCo i WHERE i.ImpOrdSalNoOrdCo_ArchivoExcel = vArchivo);
  UPDATE FHL_OrdenSalida o JOIN tmpSoc t ON t.Grupo = o.ID_Incidencia SET o.ID_Incidencia = t.Ticket;
  UPDATE FHL_ImpOrdSalNoOrdCo i JOIN tmpSoc t ON t.Grupo = i.ID_Incidencia SET i.ID_Incidencia = t.Ticket WHERE i.ImpOrdSalNoOrdCo_ArchivoExcel = vArchivo;
  DROP TEMPORARY TABLE tmpSoc;
  INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad)
  SELECT o.ID_OrdenSalida, i.ID_Incidencia,
         (SELECT MIN(p.ID_Producto) FROM FHL_Producto p WHERE p.Prd_ClaveProducto = i.ImpOrdSalNoOrdCo_SkuEstilo),
         ID_PersonaUsuario + 0, i.ImpOrdSalNoOrdCo_NumeroDePiezas
    FROM FHL_ImpOrdSalNoOrdCo i JOIN FHL_OrdenSalida o ON o.ID_Incidencia = i.ID_Incidencia
   WHERE i.ImpOrdSalNoOrdCo_ArchivoExcel = vArchivo;
  UPDATE FHL_ImpOrdSalNoOrdCo i SET i.ImpOrdSalNoOrdCo_Consumo = CONCAT('Salida ', i.ID_Incidencia)
   WHERE i.ImpOrdSalNoOrdCo_ArchivoExcel = vArchivo;
  SELECT 0 AS Error, 'Se generaron las salidas.' AS ErrorDesc, i.ImpOrdSalNoOrdCo_LineaExcel, i.ImpOrdSalNoOrdCo_Consumo
    FROM FHL_ImpOrdSalNoOrdCo i WHERE i.ImpOrdSalNoOrdCo_ArchivoExcel = vArchivo;
END //
DELIMITER ;
