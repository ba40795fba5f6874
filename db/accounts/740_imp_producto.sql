-- Product-master imports. clsMELVIFEN_Imp_Producto (importaProductoBralenix, importaProductoFH_ZALTAREX_OUTSHINE):
-- sp_MELVIFEN_ImportacionProducto mode 0 stages one sheet line (positional, 42 arguments: mode, file, user, then the
-- columns); mode 1 (mode, file, user) makes a product (FHL_Producto) of each staged line, or, when a line's key is
-- already a product or repeats in the file, writes the reason in its ImpP_Consumo and makes none (the caller then
-- shows those reasons and rolls back). Both answer error.
-- clsFHL_Imp_Producto.ImportarProductoExcel (FH_ELVERIX): sp_FHL_Imp_Productos @Tipo 3 refuses a file name already
-- imported, @Tipo 1 stages one line (a key that is already a product is refused), @Tipo 2 makes the products.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionProducto;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionProducto(
  IN tipo VARCHAR(255),
  IN ImpP_Archivo VARCHAR(255),
  IN ID_PersonaUsuario VARCHAR(255),
  IN ID_ProductoFamilia VARCHAR(255),
  IN ID_Fabricante VARCHAR(255),
  IN ID_Pais VARCHAR(255),
  IN ID_ProductoTipo VARCHAR(255),
  IN ID_Marca VARCHAR(255),
  IN ID_UnidadMedida VARCHAR(255),
  IN ID_EntidadNegocio VARCHAR(255),
  IN ID_ProductoPresentacion VARCHAR(255),
  IN ID_ProductoComportamiento VARCHAR(255),
  IN ID_MaterialPeligroso VARCHAR(255),
  IN ImpP_ClaveProducto VARCHAR(255),
  IN ImpP_ClaveProducto2 VARCHAR(255),
  IN ImpP_Descripcion VARCHAR(255),
  IN ImpP_ContenidoPorUnidad VARCHAR(255),
  IN ImpP_ContenidoPorPallet VARCHAR(255),
  IN ImpP_ContenIDoPorCaja VARCHAR(255),
  IN ImpP_Color VARCHAR(255),
  IN ImpP_PesoNeto VARCHAR(255),
  IN ImpP_PesoBruto VARCHAR(255),
  IN ImpP_Coleccion VARCHAR(255),
  IN ImpP_SubColeccion VARCHAR(255),
  IN ImpP_Grupo VARCHAR(255),
  IN ImpP_SubGrupo VARCHAR(255),
  IN ImpP_Temporada VARCHAR(255),
  IN ImpP_Modelo VARCHAR(255),
  IN ImpP_Alto VARCHAR(255),
  IN ImpP_Largo VARCHAR(255),
  IN ImpP_Ancho VARCHAR(255),
  IN ImpP_UPC VARCHAR(255),
  IN ImpP_UPCUnidad VARCHAR(255),
  IN ImpP_Costounitario VARCHAR(255),
  IN ImpP_EAN VARCHAR(255),
  IN ImpP_SKU VARCHAR(255),
  IN impP_ClienteGrupo VARCHAR(255),
  IN impP_ClienteGrupoValor VARCHAR(255),
  IN ImpP_Valor VARCHAR(255),
  IN ImpP_ValorTipo VARCHAR(255),
  IN ImpP_Moneda VARCHAR(255),
  IN ImpP_LineaExcel VARCHAR(255))
BEGIN
  IF tipo = '0' THEN
    IF IFNULL(TRIM(ImpP_ClaveProducto), '') = '' THEN
      SELECT 1 AS error, 'Es necesaria la clave del producto' AS ErrorDesc;
    ELSE
      INSERT INTO MELVIFEN_ImportacionProducto (ImpP_Archivo, ID_PersonaUsuario, ID_ProductoFamilia, ID_Fabricante, ID_Pais, ID_ProductoTipo, ID_Marca, ID_UnidadMedida, ID_EntidadNegocio, ID_ProductoPresentacion, ID_ProductoComportamiento, ID_MaterialPeligroso, ImpP_ClaveProducto, ImpP_ClaveProducto2, ImpP_Descripcion, ImpP_ContenidoPorUnidad, ImpP_ContenidoPorPallet, ImpP_ContenIDoPorCaja, ImpP_Color, ImpP_PesoNeto, ImpP_PesoBruto, ImpP_Coleccion, ImpP_SubColeccion, ImpP_Grupo, ImpP_SubGrupo, ImpP_Temporada, ImpP_Modelo, ImpP_Alto, ImpP_Largo, ImpP_Ancho, ImpP_UPC, ImpP_UPCUnidad, ImpP_Costounitario, ImpP_EAN, ImpP_SKU, impP_ClienteGrupo, impP_ClienteGrupoValor, ImpP_Valor, ImpP_ValorTipo, ImpP_Moneda, ImpP_LineaExcel)
      VALUES (ImpP_Archivo, ID_PersonaUsuario, ID_ProductoFamilia, ID_Fabricante, ID_Pais, ID_ProductoTipo, ID_Marca, ID_UnidadMedida, ID_EntidadNegocio, ID_ProductoPresentacion, ID_ProductoComportamiento, ID_MaterialPeligroso, ImpP_ClaveProducto, ImpP_ClaveProducto2, ImpP_Descripcion, ImpP_ContenidoPorUnidad, ImpP_ContenidoPorPallet, ImpP_ContenIDoPorCaja, ImpP_Color, ImpP_PesoNeto, ImpP_PesoBruto, ImpP_Coleccion, ImpP_SubColeccion, ImpP_Grupo, ImpP_SubGrupo, ImpP_Temporada, ImpP_Modelo, ImpP_Alto, ImpP_Largo, ImpP_Ancho, ImpP_UPC, ImpP_UPCUnidad, ImpP_Costounitario, ImpP_EAN, ImpP_SKU, impP_ClienteGrupo, impP_ClienteGrupoValor, ImpP_Valor, ImpP_ValorTipo, ImpP_Moneda, ImpP_LineaExcel);
      SELECT 0 AS error, 'Linea registrada' AS ErrorDesc;
    END IF;
  ELSEIF tipo = '1' THEN
    UPDATE MELVIFEN_ImportacionProducto i SET i.ImpP_Consumo = CASE
        WHEN EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = TRIM(i.ImpP_ClaveProducto)) THEN CONCAT('Ya existe el producto ', TRIM(i.ImpP_ClaveProducto))
        WHEN (SELECT COUNT(*) FROM MELVIFEN_ImportacionProducto x WHERE x.ImpP_Archivo = i.ImpP_Archivo AND TRIM(x.ImpP_ClaveProducto) = TRIM(i.ImpP_ClaveProducto)) > 1
          THEN CONCAT('La clave ', TRIM(i.ImpP_ClaveProducto), ' se repite en el archivo')
        ELSE NULL END
     WHERE i.ImpP_Archivo = ImpP_Archivo;
    IF NOT EXISTS (SELECT 1 FROM MELVIFEN_ImportacionProducto i WHERE i.ImpP_Archivo = ImpP_Archivo AND i.ImpP_Consumo IS NOT NULL) THEN
      INSERT INTO FHL_Producto (ID_ProductoFamilia, ID_Fabricante, ID_Pais, ID_ProductoTipo, ID_Marca, ID_UnidadMedida, ID_PersonaUsuario,
        ID_EntidadNegocio, ID_ProductoPresentacion, ID_ProductoComportamiento, ID_MaterialPeligroso, Prd_ClaveProducto, Prd_ClaveProducto2,
        Prd_Descripcion, Prd_ContenidoPorUnidad, Prd_ContenidoPorPallet, Prd_ContenidoPorCaja, Prd_Color, Prd_PesoNeto, Prd_PesoBruto,
        Prd_Coleccion, Prd_SubColeccion, Prd_Grupo, Prd_SubGrupo, Prd_Temporada, Prd_Modelo, Prd_Alto, Prd_Largo, Prd_Ancho, Prd_UPC)
      SELECT NULLIF(TRIM(i.ID_ProductoFamilia), '') + 0, NULLIF(TRIM(i.ID_Fabricante), '') + 0, NULLIF(TRIM(i.ID_Pais), ''), NULLIF(TRIM(i.ID_ProductoTipo), '') + 0, NULLIF(TRIM(i.ID_Marca), '') + 0,
        NULLIF(TRIM(i.ID_UnidadMedida), '') + 0, ID_PersonaUsuario + 0, NULLIF(TRIM(i.ID_EntidadNegocio), '') + 0, NULLIF(TRIM(i.ID_ProductoPresentacion), '') + 0,
        NULLIF(TRIM(i.ID_ProductoComportamiento), '') + 0, NULLIF(TRIM(i.ID_MaterialPeligroso), '') + 0, TRIM(i.ImpP_ClaveProducto), NULLIF(i.ImpP_ClaveProducto2, ''),
        i.ImpP_Descripcion, NULLIF(TRIM(i.ImpP_ContenidoPorUnidad), '') + 0, NULLIF(TRIM(i.ImpP_ContenidoPorPallet), '') + 0, NULLIF(TRIM(i.ImpP_ContenIDoPorCaja), '') + 0,
        NULLIF(i.ImpP_Color, ''), NULLIF(TRIM(i.ImpP_PesoNeto), '') + 0, NULLIF(TRIM(i.ImpP_PesoBruto), '') + 0, NULLIF(i.ImpP_Coleccion, ''), NULLIF(i.ImpP_SubColeccion, ''),
        NULLIF(i.ImpP_Grupo, ''), NULLIF(i.ImpP_SubGrupo, ''), NULLIF(i.ImpP_Temporada, ''), NULLIF(i.ImpP_Modelo, ''),
        NULLIF(i.ImpP_Alto, ''), NULLIF(i.ImpP_Largo, ''), NULLIF(i.ImpP_Ancho, ''), NULLIF(i.ImpP_UPC, '')
        FROM MELVIFEN_ImportacionProducto i WHERE i.ImpP_Archivo = ImpP_Archivo;
    END IF;
    SELECT 0 AS error, 'Productos procesados' AS ErrorDesc;
  ELSE
    SELECT 1 AS error, 'Modo no valido' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Imp_Productos;
DELIMITER //
CREATE PROCEDURE sp_FHL_Imp_Productos(IN Tipo VARCHAR(5), IN ID_Imp_Producto VARCHAR(20), IN ID_PersonaUsuario VARCHAR(20),
  IN ID_ProductoEstilo VARCHAR(50), IN ImpP_ClaveProducto VARCHAR(50), IN ImpP_Descripcion VARCHAR(250), IN ImpP_Color VARCHAR(50),
  IN ImpP_Temporada VARCHAR(100), IN ImpP_EAN VARCHAR(50), IN ImpP_Talla VARCHAR(50), IN ImpP_RequiereEtiqueta VARCHAR(10),
  IN ImpP_UPC VARCHAR(50), IN ImpP_NumFila VARCHAR(20), IN ImpP_NombreArchivo VARCHAR(255))
BEGIN
  IF Tipo = '3' THEN
    IF EXISTS (SELECT 1 FROM FHL_Imp_Producto i WHERE i.ImpP_NombreArchivo = ImpP_NombreArchivo) THEN
      SELECT 1 AS Error, CONCAT('El archivo ', ImpP_NombreArchivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
    ELSE
      SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
    END IF;
  ELSEIF Tipo = '1' THEN
    IF EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = ImpP_ClaveProducto) THEN
      SELECT 1 AS Error, CONCAT('Ya existe el producto ', ImpP_ClaveProducto) AS ErrorDesc;
    ELSE
      INSERT INTO FHL_Imp_Producto (ID_PersonaUsuario, ID_ProductoEstilo, ImpP_ClaveProducto, ImpP_Descripcion, ImpP_Color, ImpP_Temporada,
        ImpP_EAN, ImpP_Talla, ImpP_RequiereEtiqueta, ImpP_UPC, ImpP_NumFila, ImpP_NombreArchivo)
      VALUES (ID_PersonaUsuario + 0, ID_ProductoEstilo, ImpP_ClaveProducto, ImpP_Descripcion, ImpP_Color, ImpP_Temporada,
        ImpP_EAN, ImpP_Talla, ImpP_RequiereEtiqueta, ImpP_UPC, ImpP_NumFila + 0, ImpP_NombreArchivo);
      SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
    END IF;
  ELSEIF Tipo = '2' THEN
    INSERT INTO FHL_Producto (ID_PersonaUsuario, Prd_ClaveProducto, Prd_Descripcion, Prd_Color, Prd_Temporada, Prd_UPC, Prd_Modelo)
    SELECT i.ID_PersonaUsuario, i.ImpP_ClaveProducto, i.ImpP_Descripcion, i.ImpP_Color, i.ImpP_Temporada, i.ImpP_UPC, i.ID_ProductoEstilo
      FROM FHL_Imp_Producto i WHERE i.ImpP_NombreArchivo = ImpP_NombreArchivo;
    SELECT 0 AS Error, 'Se registraron los productos.' AS ErrorDesc;
  ELSE
    SELECT 1 AS Error, 'Tipo de operacion no valido.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;
