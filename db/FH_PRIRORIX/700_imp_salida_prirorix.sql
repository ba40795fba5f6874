-- FH_PRIRORIX's own outbound-order import (Wms.Classes.clsMELVIFEN_Imp_OrdenSalida.OrdenSalida_FH_PRIRORIX): the
-- file-name check, the row procedure with the layout's named parameters, and the generation that also returns each
-- line's result (ImpSal_LineaExcel, ImpSal_Consumo) as its last table.

-- std: Error 0 when the file name was never imported.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionSal_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionSal_ArchivoProcesado(IN ImpSal_Archivo VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM MELVIFEN_ImportacionSal s WHERE s.ImpSal_Archivo = ImpSal_Archivo) THEN
    SELECT 1 AS Error, 'Anteriormente ya fue procesado este archivo' AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- One line (named call, std). A line without Referencia, product key or a numeric quantity is refused.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(IN ImpSal_ProcedimientoAlmacen VARCHAR(100), IN ImpSal_ProcedimientoDistribucion VARCHAR(100),
  IN ImpSal_Referencia VARCHAR(255), IN ImpSal_Factura VARCHAR(255), IN ImpSal_Delivery VARCHAR(255), IN ID_Prioridad VARCHAR(50),
  IN ID_Almacen VARCHAR(50), IN ID_AlmacenLDD VARCHAR(50), IN ID_Transportista VARCHAR(50), IN ImpSal_Guia VARCHAR(255),
  IN ID_EntidadNegocioClienteOrigen VARCHAR(50), IN ID_EntidadNegocioDireccionOrigen VARCHAR(50),
  IN ID_EntidadNegocioClienteDestino VARCHAR(50), IN ID_EntidadNegocioDireccionDestino VARCHAR(50),
  IN ImpSal_ClienteFinal VARCHAR(255), IN ImpSal_Pais VARCHAR(100), IN ImpSal_Ciudad VARCHAR(255), IN ImpSal_Delegacion VARCHAR(100),
  IN ImpSal_Colonia VARCHAR(255), IN ImpSal_CP VARCHAR(50), IN ImpSal_Calle VARCHAR(255), IN ImpSal_Numero VARCHAR(100),
  IN ImpSal_Telefono VARCHAR(255), IN ImpSal_Email VARCHAR(255), IN ImpSal_Contacto VARCHAR(255), IN ImpSal_FechaEmbarque VARCHAR(50),
  IN ImpSal_FechaCompromisoInicio VARCHAR(50), IN ImpSal_FechaCompromisoTermino VARCHAR(50), IN ImpSal_Observaciones VARCHAR(1000),
  IN ImpSal_ClaveProducto VARCHAR(100), IN ImpSal_PO VARCHAR(255), IN ImpSal_SalesOrder VARCHAR(255), IN ImpSal_Cantidad VARCHAR(50),
  IN ImpSal_Tarima VARCHAR(255), IN ImpSal_Lote VARCHAR(255), IN ImpSal_Serie VARCHAR(255), IN ImpSal_SerieFabrica VARCHAR(255),
  IN ImpSal_SerieKit VARCHAR(255), IN ID_EntidadNegocioRelacionada VARCHAR(50), IN ID_Localidad VARCHAR(50),
  IN ID_PersonaUsuario VARCHAR(50), IN ImpSal_Archivo VARCHAR(255), IN ImpSal_LineaExcel VARCHAR(20))
BEGIN
  DECLARE vError VARCHAR(255) DEFAULT CASE
    WHEN NULLIF(TRIM(ImpSal_Referencia), '') IS NULL THEN 'Es necesario el numero de Referencia'
    WHEN NULLIF(TRIM(ImpSal_ClaveProducto), '') IS NULL THEN 'Es necesaria la Clave de Producto'
    WHEN NULLIF(TRIM(ImpSal_Cantidad), '') IS NULL THEN 'Es necesaria la Cantidad Solicitada'
    WHEN TRIM(ImpSal_Cantidad) NOT REGEXP '^-?[0-9]+(\\.[0-9]+)?$' THEN CONCAT('La cantidad ', ImpSal_Cantidad, ' no es un numero')
  END;
  IF vError IS NOT NULL THEN
    SELECT 1 AS Error, vError AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionSal (ProcedimientoAlmacen, ProcedimientoDistribucion, ImpSal_Referencia, ImpSal_Factura,
      ImpSal_Delivery, ID_Prioridad, ID_Almacen, ID_AlmacenLDD, ID_Transportista, ImpSal_Guia, ID_EntidadNegocioClienteOrigen,
      ID_EntidadNegocioDireccionOrigen, ID_EntidadNegocioClienteDestino, ID_EntidadNegocioDireccionDestino, ImpSal_ClienteFinal,
      ID_Pais, ImpSal_Ciudad, ID_DelegacionMunicipio, ImpSal_Colonia, ImpSal_CP, ImpSal_Calle, ImpSal_Numero, ImpSal_Telefono,
      ImpSal_Email, ImpSal_Contacto, ImpSal_FechaEmbarque, ImpSal_FechaCompromisoInicio, ImpSal_FechaCompromisoTermino,
      ImpSal_Observaciones, ImpSal_ClaveProducto, ImpSal_PO, ImpSal_SalesOrder, ImpSal_Cantidad, ImpSal_Tarima, ImpSal_Lote,
      ImpSal_Serie, ImpSal_SerieFabrica, ImpSal_SerieKit, ID_EntidadNegocioRelacionada, ID_Localidad, ID_PersonaUsuario,
      ImpSal_Archivo, ImpSal_LineaExcel)
    VALUES (ImpSal_ProcedimientoAlmacen, ImpSal_ProcedimientoDistribucion, ImpSal_Referencia, ImpSal_Factura,
      ImpSal_Delivery, ID_Prioridad, ID_Almacen, ID_AlmacenLDD, ID_Transportista, ImpSal_Guia, ID_EntidadNegocioClienteOrigen,
      ID_EntidadNegocioDireccionOrigen, ID_EntidadNegocioClienteDestino, ID_EntidadNegocioDireccionDestino, ImpSal_ClienteFinal,
      ImpSal_Pais, ImpSal_Ciudad, ImpSal_Delegacion, ImpSal_Colonia, ImpSal_CP, ImpSal_Calle, ImpSal_Numero, ImpSal_Telefono,
      ImpSal_Email, ImpSal_Contacto, ImpSal_FechaEmbarque, ImpSal_FechaCompromisoInicio, ImpSal_FechaCompromisoTermino,
      ImpSal_Observaciones, ImpSal_ClaveProducto, ImpSal_PO, ImpSal_SalesOrder, ImpSal_Cantidad, ImpSal_Tarima, ImpSal_Lote,
      ImpSal_Serie, ImpSal_SerieFabrica, ImpSal_SerieKit, ID_EntidadNegocioRelacionada, ID_Localidad, ID_PersonaUsuario,
      ImpSal_Archivo, ImpSal_LineaExcel);
    SELECT 0 AS Error, 'Datos Procesados' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Generation (named @ImpSal_Archivo, @ID_PersonaUsuario; std): the shared generation, then, as the last table, one row
-- a line with Error/ErrorDesc of the whole file and the line's result (its ticket, or why it was not generated).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraImpSalida;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraImpSalida(IN ID_PersonaUsuario VARCHAR(50), IN ImpSal_Archivo VARCHAR(255),
  IN ID_Usuario VARCHAR(50), IN Archivo VARCHAR(255))
BEGIN
  DECLARE vArchivo VARCHAR(255) DEFAULT COALESCE(ImpSal_Archivo, Archivo);
  DECLARE vError INT;
  CALL sp_MELVIFEN_GeneraImpSalida_Archivo(COALESCE(ID_PersonaUsuario, ID_Usuario), vArchivo);
  SELECT IF(EXISTS (SELECT 1 FROM MELVIFEN_ImportacionSal s WHERE s.ImpSal_Archivo = vArchivo AND s.ImpSal_Consumo IS NOT NULL), 1, 0)
    INTO vError;
  SELECT vError AS Error, IF(vError = 0, 'Se generaron las salidas', 'No se generaron las salidas') AS ErrorDesc,
    s.ImpSal_LineaExcel, IFNULL(s.ImpSal_Consumo, CONCAT('Salida ', s.ID_Incidencia)) AS ImpSal_Consumo
  FROM MELVIFEN_ImportacionSal s WHERE s.ImpSal_Archivo = vArchivo ORDER BY s.ID_ImportacionSal;
END //
DELIMITER ;
