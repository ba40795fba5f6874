-- clsFHL_Cat_Producto: the product master. Named calls built by ParamAdd (ids <= 0 and blank texts -> NULL).

-- @OptWeb '0' (or NULL) = load (@ID_Producto, NULL = every product); '1' = save (no @ID_Producto = new).
DROP PROCEDURE IF EXISTS sp_FHL_Producto;
DELIMITER //
CREATE PROCEDURE sp_FHL_Producto(IN OptWeb VARCHAR(10), IN ID_Producto INT, IN ID_ProductoFamilia INT, IN ID_Fabricante INT, IN ID_Pais VARCHAR(10),
  IN ID_ProductoTipo INT, IN ID_Marca INT, IN ID_UnidadMedida INT, IN ID_PersonaUsuario INT, IN ID_EntidadNegocio INT, IN ID_ProductoPresentacion INT,
  IN Prd_ClaveProducto VARCHAR(50), IN Prd_ClaveProducto2 VARCHAR(50), IN Prd_Descripcion VARCHAR(250), IN Prd_ContenidoPorUnidad DECIMAL(18,4),
  IN Prd_Color VARCHAR(50), IN Prd_PesoNeto DECIMAL(18,4), IN Prd_PesoBruto DECIMAL(18,4), IN Prd_Coleccion VARCHAR(100), IN Prd_SubColeccion VARCHAR(100),
  IN Prd_Grupo VARCHAR(100), IN Prd_SubGrupo VARCHAR(100), IN Prd_Temporada VARCHAR(100), IN Prd_Modelo VARCHAR(100), IN Prd_Alto VARCHAR(30),
  IN Prd_Largo VARCHAR(30), IN Prd_Ancho VARCHAR(30), IN Prd_ContenidoPorPallet DECIMAL(18,4), IN Prd_UPC VARCHAR(50), IN ID_ProductoComportamiento INT,
  IN Prd_UPCUnidad VARCHAR(50), IN Prd_ContenidoPorCaja DECIMAL(18,4), IN Prd_CostoUnitario DECIMAL(18,4), IN ID_MaterialPeligroso INT,
  IN Prd_CantidadMaximaLote INT, IN ExistenciaMinima INT, IN ExistenciaMaxima INT, IN ID_ProductoNegocio INT)
p: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Producto, 0);
  IF IFNULL(OptWeb, '0') = '0' THEN
    SELECT x.* FROM FHL_Producto x WHERE vId = 0 OR x.ID_Producto = vId ORDER BY x.Prd_ClaveProducto;
    LEAVE p;
  END IF;
  IF IFNULL(TRIM(Prd_ClaveProducto), '') = '' THEN
    SELECT 1 AS Error, 'La clave del producto es obligatoria.' AS ErrorDesc, vId AS ID_Producto; LEAVE p;
  END IF;
  IF EXISTS (SELECT 1 FROM FHL_Producto x WHERE x.Prd_ClaveProducto = TRIM(Prd_ClaveProducto) AND x.ID_Producto <> vId) THEN
    SELECT 1 AS Error, 'Ya existe un producto con esa clave.' AS ErrorDesc, vId AS ID_Producto; LEAVE p;
  END IF;
  IF vId = 0 THEN
    INSERT INTO FHL_Producto (Prd_ClaveProducto) VALUES (TRIM(Prd_ClaveProducto));
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE FHL_Producto x SET x.ID_ProductoFamilia = ID_ProductoFamilia, x.ID_Fabricante = ID_Fabricante, x.ID_Pais = ID_Pais,
    x.ID_ProductoTipo = ID_ProductoTipo, x.ID_Marca = ID_Marca, x.ID_UnidadMedida = ID_UnidadMedida, x.ID_PersonaUsuario = ID_PersonaUsuario,
    x.ID_EntidadNegocio = ID_EntidadNegocio, x.ID_ProductoPresentacion = ID_ProductoPresentacion, x.Prd_ClaveProducto = TRIM(Prd_ClaveProducto),
    x.Prd_ClaveProducto2 = Prd_ClaveProducto2, x.Prd_Descripcion = Prd_Descripcion, x.Prd_ContenidoPorUnidad = Prd_ContenidoPorUnidad,
    x.Prd_Color = Prd_Color, x.Prd_PesoNeto = Prd_PesoNeto, x.Prd_PesoBruto = Prd_PesoBruto, x.Prd_Coleccion = Prd_Coleccion,
    x.Prd_SubColeccion = Prd_SubColeccion, x.Prd_Grupo = Prd_Grupo, x.Prd_SubGrupo = Prd_SubGrupo, x.Prd_Temporada = Prd_Temporada,
    x.Prd_Modelo = Prd_Modelo, x.Prd_Alto = Prd_Alto, x.Prd_Largo = Prd_Largo, x.Prd_Ancho = Prd_Ancho,
    x.Prd_ContenidoPorPallet = Prd_ContenidoPorPallet, x.Prd_UPC = Prd_UPC, x.ID_ProductoComportamiento = ID_ProductoComportamiento,
    x.Prd_UPCUnidad = Prd_UPCUnidad, x.Prd_ContenidoPorCaja = Prd_ContenidoPorCaja, x.Prd_CostoUnitario = Prd_CostoUnitario,
    x.ID_MaterialPeligroso = ID_MaterialPeligroso, x.Prd_CantidadMaximaLote = Prd_CantidadMaximaLote,
    x.Prd_ExistenciaMinima = ExistenciaMinima, x.Prd_ExistenciaMaxima = ExistenciaMaxima,
    x.ID_ProductoNegocio = IFNULL(ID_ProductoNegocio, x.ID_ProductoNegocio)
  WHERE x.ID_Producto = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Producto;
END //
DELIMITER ;

-- Header search (parts of key and description); @Tipo 1 = combo of a family.
DROP PROCEDURE IF EXISTS sp_FHL_ProductoCab;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProductoCab(IN Prd_ClaveProducto VARCHAR(50), IN Prd_Descripcion VARCHAR(250), IN ID_ProductoFamilia INT, IN Tipo INT)
BEGIN
  SELECT x.ID_Producto, x.Prd_ClaveProducto, x.Prd_Descripcion, CONCAT(x.Prd_ClaveProducto, ' - ', IFNULL(x.Prd_Descripcion, '')) AS Concatenacion,
         x.ID_ProductoFamilia, x.ID_Estatus
  FROM FHL_Producto x
  WHERE (IFNULL(Prd_ClaveProducto, '') = '' OR x.Prd_ClaveProducto LIKE CONCAT('%', Prd_ClaveProducto, '%'))
    AND (IFNULL(Prd_Descripcion, '') = '' OR x.Prd_Descripcion LIKE CONCAT('%', Prd_Descripcion, '%'))
    AND (ID_ProductoFamilia IS NULL OR x.ID_ProductoFamilia = ID_ProductoFamilia)
    AND (IFNULL(Tipo, 0) <> 1 OR x.ID_Estatus = 1)
  ORDER BY x.Prd_ClaveProducto;
END //
DELIMITER ;

-- Product search by key: exact, or with @Tipo '3' (the family combo's search) a part of key or description;
-- ID_Producto + Concatenacion; @ID_ProductoNegocio narrows.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaProducto;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaProducto(IN Prd_ClaveProducto VARCHAR(50), IN Tipo VARCHAR(10), IN ticket VARCHAR(50), IN ID_ProductoNegocio INT)
BEGIN
  SELECT x.ID_Producto, x.Prd_ClaveProducto, x.Prd_Descripcion, CONCAT(x.Prd_ClaveProducto, ' - ', IFNULL(x.Prd_Descripcion, '')) AS Concatenacion
  FROM FHL_Producto x
  WHERE x.ID_Estatus = 1
    AND (Prd_ClaveProducto IS NULL OR x.Prd_ClaveProducto = Prd_ClaveProducto
         OR (Tipo = '3' AND (x.Prd_ClaveProducto LIKE CONCAT('%', Prd_ClaveProducto, '%') OR x.Prd_Descripcion LIKE CONCAT('%', Prd_ClaveProducto, '%'))))
    AND (ID_ProductoNegocio IS NULL OR x.ID_ProductoNegocio = ID_ProductoNegocio)
  ORDER BY x.Prd_ClaveProducto;
END //
DELIMITER ;

-- Supplies: products of the supplies line of business (ID_ProductoNegocio 3) whose key or description contains @Busqueda.
DROP PROCEDURE IF EXISTS sp_FHL_MuestraSuministros;
DELIMITER //
CREATE PROCEDURE sp_FHL_MuestraSuministros(IN Opcion INT, IN Busqueda VARCHAR(100))
BEGIN
  SELECT x.ID_Producto, x.Prd_ClaveProducto, x.Prd_Descripcion FROM FHL_Producto x
  WHERE x.ID_Estatus = 1 AND x.ID_ProductoNegocio = 3
    AND (IFNULL(Busqueda, '') = '' OR x.Prd_ClaveProducto LIKE CONCAT('%', Busqueda, '%') OR x.Prd_Descripcion LIKE CONCAT('%', Busqueda, '%'))
  ORDER BY x.Prd_ClaveProducto;
END //
DELIMITER ;

-- Pallet components: the products of the collection (Prd_Coleccion) given by @Opt_Clave.
DROP PROCEDURE IF EXISTS sp_FHL_ProductoTarima;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProductoTarima(IN Opt_Clave VARCHAR(100))
BEGIN
  SELECT x.ID_Producto, x.Prd_ClaveProducto, x.Prd_Descripcion FROM FHL_Producto x
  WHERE x.ID_Estatus = 1 AND x.Prd_Coleccion = Opt_Clave ORDER BY x.Prd_ClaveProducto;
END //
DELIMITER ;

-- Products for an order (Tables[0]: combo/grid columns) and the kit rows (Tables[1]: the products of the family asked for).
-- Available: the account's stock (FHL_Inventario) less what sent orders hold, as sp_MELVIFEN_OrdenSalida_Mobil_ValidaDisponible
-- counts it, as text (12, 2.5: the page method's field is a string); the service times are the delivery address's
-- (as sp_MELVIFEN_OrdenSalida_Mobil_TiempoEstimadoServicio gives them), none without an address.
DROP PROCEDURE IF EXISTS sp_FHL_Producto_Disponible;
DELIMITER //
CREATE PROCEDURE sp_FHL_Producto_Disponible(IN Prd_ClaveProducto VARCHAR(50), IN ID_ProductoFamiliaConsultaDetalle INT, IN ID_PersonaUsuario INT,
  IN ID_ProcedimientoDistribucion INT, IN ID_EntidadNegocio INT, IN ID_EntidadNegocioDireccion INT)
BEGIN
  DECLARE vMin INT DEFAULT IFNULL(fn_MELVIFEN_MinutosServicio(ID_EntidadNegocioDireccion, 0), 0);
  DECLARE vSur INT DEFAULT IFNULL(fn_MELVIFEN_MinutosServicio(ID_EntidadNegocioDireccion, 1), 0);
  SELECT x.ID_Producto, x.Prd_ClaveProducto, x.Prd_Descripcion, CONCAT(x.Prd_ClaveProducto, ' - ', IFNULL(x.Prd_Descripcion, '')) AS Concatenacion,
         CONCAT(GREATEST(IFNULL((SELECT SUM(i.Inv_Cantidad) FROM FHL_Inventario i WHERE i.ID_Producto = x.ID_Producto), 0)
           - IFNULL((SELECT SUM(d.Osd_Cantidad) FROM FHL_OrdenSalidaDetalle d JOIN FHL_OrdenSalida o ON o.ID_Incidencia = d.ID_Incidencia
                     WHERE d.ID_Producto = x.ID_Producto AND o.Osa_FechaEnvioOperacion IS NOT NULL), 0), 0) + 0e0) AS Oed_CantidadDisponible,
         '' AS TiempoEstimado, CAST(NULL AS SIGNED) AS ID_ProductoKit,
         x.ID_ProductoFamilia AS ID_ProductoKitFamilia, vMin MOD 60 AS MinutosServicio, vMin DIV 60 AS HorasServicio, fn_MELVIFEN_TextoServicio(vMin) AS TiempoEstimadoServicio,
         vSur MOD 60 AS MinutosServicioFH_Sur, vSur DIV 60 AS HorasServicioFH_Sur, fn_MELVIFEN_TextoServicio(vSur) AS TiempoEstimadoServicioFH_Sur
  FROM FHL_Producto x
  WHERE x.ID_Estatus = 1
    AND (Prd_ClaveProducto IS NULL OR x.Prd_ClaveProducto LIKE CONCAT('%', Prd_ClaveProducto, '%'))
    AND (ID_EntidadNegocio IS NULL OR x.ID_EntidadNegocio IS NULL OR x.ID_EntidadNegocio = ID_EntidadNegocio)
  ORDER BY x.Prd_ClaveProducto
  LIMIT 1000;
  SELECT x.ID_Producto, x.Prd_ClaveProducto, x.Prd_Descripcion, x.ID_ProductoFamilia FROM FHL_Producto x
  WHERE ID_ProductoFamiliaConsultaDetalle IS NOT NULL AND x.ID_Estatus = 1 AND x.ID_ProductoFamilia = ID_ProductoFamiliaConsultaDetalle
  ORDER BY x.Prd_ClaveProducto;
END //
DELIMITER ;
