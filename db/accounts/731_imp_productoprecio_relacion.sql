-- Product-price import (clsMELVIFEN_Imp_ProductoPrecio, FH_ELVERIX) and client/WMS product-code relation import
-- (clsMELVIFEN_Imp_ProductoRelacion, FH_ELVERIX): a file name is taken once, each line is staged with its line number
-- (a line naming no known WMS product is refused), then _Actualiza applies the file's lines: the price goes to the
-- product (FHL_Producto.Prd_Precio), the client's EAN/SKU become a code of the WMS product (FHL_ProductoCodigo).
-- _Actualiza answers one table: Error/ErrorDesc with each line's number and result (the caller reads both from it).

ALTER TABLE FHL_Producto ADD COLUMN IF NOT EXISTS Prd_Precio DECIMAL(18,4) NULL;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpProductoPrecio_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpProductoPrecio_ArchivoProcesado(IN Ipp_ArchivoExcel VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM MELVIFEN_ImpProductoPrecio i WHERE i.Ipp_ArchivoExcel = Ipp_ArchivoExcel) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', Ipp_ArchivoExcel, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpProductoPrecio;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpProductoPrecio(IN Ipp_ID_Producto_WMS VARCHAR(20), IN Ipp_Descripcion VARCHAR(250),
  IN Ipp_Estilo VARCHAR(100), IN Ipp_EAN VARCHAR(50), IN Ipp_Talla VARCHAR(50), IN Ipp_Color VARCHAR(50),
  IN Ipp_Precio VARCHAR(30), IN ID_PersonaUsuario VARCHAR(20), IN Ipp_ArchivoExcel VARCHAR(255), IN Ipp_LineaExcel VARCHAR(20))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.ID_Producto = Ipp_ID_Producto_WMS + 0) THEN
    SELECT 1 AS Error, CONCAT('No existe el producto WMS ', IFNULL(Ipp_ID_Producto_WMS, ''), '.') AS ErrorDesc;
  ELSEIF Ipp_Precio IS NULL THEN
    SELECT 1 AS Error, 'Es necesario el precio.' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImpProductoPrecio (Ipp_ID_Producto_WMS, Ipp_Descripcion, Ipp_Estilo, Ipp_EAN, Ipp_Talla, Ipp_Color,
      Ipp_Precio, ID_PersonaUsuario, Ipp_ArchivoExcel, Ipp_LineaExcel)
    VALUES (Ipp_ID_Producto_WMS + 0, Ipp_Descripcion, Ipp_Estilo, Ipp_EAN, Ipp_Talla, Ipp_Color,
      Ipp_Precio + 0, ID_PersonaUsuario + 0, Ipp_ArchivoExcel, Ipp_LineaExcel + 0);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpProductoPrecio_Actualiza;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpProductoPrecio_Actualiza(IN Ipp_ArchivoExcel VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  UPDATE FHL_Producto p JOIN MELVIFEN_ImpProductoPrecio i ON i.Ipp_ID_Producto_WMS = p.ID_Producto
     SET p.Prd_Precio = i.Ipp_Precio
   WHERE i.Ipp_ArchivoExcel = Ipp_ArchivoExcel;
  UPDATE MELVIFEN_ImpProductoPrecio i SET i.Ipp_Consumo = 'Precio actualizado.' WHERE i.Ipp_ArchivoExcel = Ipp_ArchivoExcel;
  SELECT 0 AS Error, 'Se actualizaron los precios.' AS ErrorDesc, i.Ipp_LineaExcel, i.Ipp_Consumo
    FROM MELVIFEN_ImpProductoPrecio i WHERE i.Ipp_ArchivoExcel = Ipp_ArchivoExcel;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpProductoRelacion_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpProductoRelacion_ArchivoProcesado(IN Ipr_ArchivoExcel VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM MELVIFEN_ImpProductoRelacion i WHERE i.Ipr_ArchivoExcel = Ipr_ArchivoExcel) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', Ipr_ArchivoExcel, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- The WMS product is the one whose key or UPC is the line's WMS EAN.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpProductoRelacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpProductoRelacion(IN Ipr_Cliente_EAN VARCHAR(50), IN Ipr_Cliente_SKU VARCHAR(50),
  IN Ipr_Cliente_Talla VARCHAR(50), IN Ipr_Cliente_Color VARCHAR(50), IN Ipr_Cliente_Estilo VARCHAR(100),
  IN Ipr_Cliente_Concatenado VARCHAR(150), IN Ipr_WSM_Estilo VARCHAR(100), IN Ipr_WSM_EAN VARCHAR(50),
  IN Ipr_WSM_Talla VARCHAR(50), IN Ipr_WSM_Color VARCHAR(50), IN ID_PersonaUsuario VARCHAR(20),
  IN Ipr_ArchivoExcel VARCHAR(255), IN Ipr_LineaExcel VARCHAR(20))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = Ipr_WSM_EAN OR p.Prd_UPC = Ipr_WSM_EAN) THEN
    SELECT 1 AS Error, CONCAT('No existe el producto WMS con el EAN ', IFNULL(Ipr_WSM_EAN, ''), '.') AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImpProductoRelacion (Ipr_Cliente_EAN, Ipr_Cliente_SKU, Ipr_Cliente_Talla, Ipr_Cliente_Color,
      Ipr_Cliente_Estilo, Ipr_Cliente_Concatenado, Ipr_WSM_Estilo, Ipr_WSM_EAN, Ipr_WSM_Talla, Ipr_WSM_Color,
      ID_PersonaUsuario, Ipr_ArchivoExcel, Ipr_LineaExcel)
    VALUES (Ipr_Cliente_EAN, Ipr_Cliente_SKU, Ipr_Cliente_Talla, Ipr_Cliente_Color, Ipr_Cliente_Estilo, Ipr_Cliente_Concatenado,
      Ipr_WSM_Estilo, Ipr_WSM_EAN, Ipr_WSM_Talla, Ipr_WSM_Color, ID_PersonaUsuario + 0, Ipr_ArchivoExcel, Ipr_LineaExcel + 0);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpProductoRelacion_Actualiza;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpProductoRelacion_Actualiza(IN Ipr_ArchivoExcel VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  INSERT INTO FHL_ProductoCodigo (ID_Producto, ID_PersonaUsuario, Prcd_Descripcion, Prcd_EAN, Prcd_SKU)
  SELECT (SELECT MIN(p.ID_Producto) FROM FHL_Producto p WHERE p.Prd_ClaveProducto = i.Ipr_WSM_EAN OR p.Prd_UPC = i.Ipr_WSM_EAN),
         ID_PersonaUsuario + 0, IFNULL(i.Ipr_Cliente_Concatenado, ''), i.Ipr_Cliente_EAN, i.Ipr_Cliente_SKU
    FROM MELVIFEN_ImpProductoRelacion i WHERE i.Ipr_ArchivoExcel = Ipr_ArchivoExcel;
  UPDATE MELVIFEN_ImpProductoRelacion i SET i.Ipr_Consumo = 'Relacion registrada.' WHERE i.Ipr_ArchivoExcel = Ipr_ArchivoExcel;
  SELECT 0 AS Error, 'Se registraron las relaciones.' AS ErrorDesc, i.Ipr_LineaExcel, i.Ipr_Consumo
    FROM MELVIFEN_ImpProductoRelacion i WHERE i.Ipr_ArchivoExcel = Ipr_ArchivoExcel;
END //
DELIMITER ;
