-- Product-kit import (clsMELVIFEN_Imp_ProductoKit.ImportaProductoKit): a file name is taken once, each line is
-- staged with its line number, then every staged line becomes a component of its kit: the kit is the product whose
-- key is the line's "Nombre Maleta", the component the product of "Clave Producto" (MELVIFEN_ProductoKit).
-- The generation answers one table: Error/ErrorDesc with each line's ImpPk_LineaExcel/ImpPk_Consumo (the caller reads
-- both from the last table).

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpProductoKit_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpProductoKit_ArchivoProcesado(IN ImpPk_Archivo VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM MELVIFEN_ImpProductoKit i WHERE i.ImpPk_Archivo = ImpPk_Archivo) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', ImpPk_Archivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpProductoKit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpProductoKit(IN ImpPk_NombreAlmacen VARCHAR(100), IN ImpPk_NombreMaleta VARCHAR(100),
  IN ImpPk_NombreBulto VARCHAR(100), IN ImpPk_ClaveProducto VARCHAR(50), IN ImpPk_Cantidad VARCHAR(30),
  IN ID_PersonaUsuario VARCHAR(20), IN ImpPk_Archivo VARCHAR(255), IN ImpPk_LineaExcel VARCHAR(20))
BEGIN
  IF IFNULL(ImpPk_NombreMaleta, '') = '' THEN
    SELECT 1 AS Error, 'Es necesario el nombre de la maleta.' AS ErrorDesc;
  ELSEIF IFNULL(ImpPk_ClaveProducto, '') = '' THEN
    SELECT 1 AS Error, 'Es necesaria la clave del producto.' AS ErrorDesc;
  ELSEIF IFNULL(ImpPk_Cantidad + 0, 0) <= 0 THEN
    SELECT 1 AS Error, 'La cantidad debe ser mayor a cero.' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImpProductoKit (ImpPk_NombreAlmacen, ImpPk_NombreMaleta, ImpPk_NombreBulto, ImpPk_ClaveProducto,
      ImpPk_Cantidad, ID_PersonaUsuario, ImpPk_Archivo, ImpPk_LineaExcel)
    VALUES (ImpPk_NombreAlmacen, ImpPk_NombreMaleta, ImpPk_NombreBulto, ImpPk_ClaveProducto,
      ImpPk_Cantidad + 0, ID_PersonaUsuario + 0, ImpPk_Archivo, ImpPk_LineaExcel + 0);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_GeneraImpProductoKit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GeneraImpProductoKit(IN ImpPk_Archivo VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  DECLARE vMalos INT DEFAULT 0;
  UPDATE MELVIFEN_ImpProductoKit i
     SET i.ImpPk_Consumo = CASE
       WHEN NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = i.ImpPk_NombreMaleta) THEN 'No existe el producto de la maleta.'
       WHEN NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = i.ImpPk_ClaveProducto) THEN 'No existe el producto.'
       ELSE NULL END
   WHERE i.ImpPk_Archivo = ImpPk_Archivo;
  SELECT COUNT(*) INTO vMalos FROM MELVIFEN_ImpProductoKit i WHERE i.ImpPk_Archivo = ImpPk_Archivo AND i.ImpPk_Consumo IS NOT NULL;
  IF vMalos > 0 THEN
    SELECT 1 AS Error, 'No se generaron los kits.' AS ErrorDesc, i.ImpPk_LineaExcel, i.ImpPk_Consumo
      FROM MELVIFEN_ImpProductoKit i WHERE i.ImpPk_Archivo = ImpPk_Archivo AND i.ImpPk_Consumo IS NOT NULL;
  ELSE
    INSERT INTO MELVIFEN_ProductoKit (ID_ProductoKit, ID_ProductoComponente, Prk_Cantidad, ID_PersonaUsuario)
    SELECT k.ID_Producto, c.ID_Producto, SUM(i.ImpPk_Cantidad), MAX(i.ID_PersonaUsuario)
      FROM MELVIFEN_ImpProductoKit i
      JOIN (SELECT Prd_ClaveProducto, MIN(ID_Producto) AS ID_Producto FROM FHL_Producto GROUP BY Prd_ClaveProducto) k ON k.Prd_ClaveProducto = i.ImpPk_NombreMaleta
      JOIN (SELECT Prd_ClaveProducto, MIN(ID_Producto) AS ID_Producto FROM FHL_Producto GROUP BY Prd_ClaveProducto) c ON c.Prd_ClaveProducto = i.ImpPk_ClaveProducto
     WHERE i.ImpPk_Archivo = ImpPk_Archivo
     GROUP BY k.ID_Producto, c.ID_Producto
    ON DUPLICATE KEY UPDATE Prk_Cantidad = VALUES(Prk_Cantidad), ID_PersonaUsuario = VALUES(ID_PersonaUsuario);
    UPDATE MELVIFEN_ImpProductoKit i SET i.ImpPk_Consumo = 'Componente registrado.' WHERE i.ImpPk_Archivo = ImpPk_Archivo;
    SELECT 0 AS Error, 'Se generaron los kits.' AS ErrorDesc, i.ImpPk_LineaExcel, i.ImpPk_Consumo
      FROM MELVIFEN_ImpProductoKit i WHERE i.ImpPk_Archivo = ImpPk_Archivo;
  END IF;
END //
DELIMITER ;
