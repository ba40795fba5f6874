-- clsMELVIFEN_Imp_Tabulador's two imports:
-- importaTST_FH_BOSTON: sp_MELVIFEN_ImportacionSTS_ArchivoProcesado refuses a file name already loaded,
--   sp_MELVIFEN_ImportacionSTS stores one line (a key that is no product is refused); the comparison report reads them.
-- importaTabulador_FH_CLIENTE: sp_MELVIFEN_ImportacionTabulador_ArchivoProcesado / sp_MELVIFEN_ImportacionTabulador
--   (a line without origin or destination state is refused) / sp_MELVIFEN_ImportacionTabulador_Procesa (makes one rate
--   header MELVIFEN_TabuladorCab with its line MELVIFEN_TabuladorDet per staged line).

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionSTS_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionSTS_ArchivoProcesado(IN ImpSTS_Archivo VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM MELVIFEN_ImportacionSTS i WHERE i.ImpSTS_Archivo = ImpSTS_Archivo) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', ImpSTS_Archivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionSTS;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionSTS(IN ImpSTS_ClaveProducto VARCHAR(50), IN ImpSTS_Almacen VARCHAR(100), IN ImpSTS_Cantidad VARCHAR(30),
  IN ID_PersonaUsuario VARCHAR(20), IN ImpSTS_Archivo VARCHAR(255), IN ImpSTS_LineaExcel VARCHAR(20))
BEGIN
  DECLARE vProducto INT DEFAULT NULL;
  SELECT MIN(p.ID_Producto) INTO vProducto FROM FHL_Producto p WHERE p.Prd_ClaveProducto = ImpSTS_ClaveProducto;
  IF vProducto IS NULL THEN
    SELECT 1 AS Error, CONCAT('No existe el producto ', IFNULL(ImpSTS_ClaveProducto, ''), '.') AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionSTS (ImpSTS_ClaveProducto, ImpSTS_Almacen, ImpSTS_Cantidad, ID_Producto, ID_PersonaUsuario, ImpSTS_Archivo, ImpSTS_LineaExcel)
    VALUES (ImpSTS_ClaveProducto, ImpSTS_Almacen, IFNULL(ImpSTS_Cantidad + 0, 0), vProducto, ID_PersonaUsuario + 0, ImpSTS_Archivo, ImpSTS_LineaExcel + 0);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionTabulador_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionTabulador_ArchivoProcesado(IN ImpTab_Archivo VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM MELVIFEN_ImportacionTabulador i WHERE i.ImpTab_Archivo = ImpTab_Archivo) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', ImpTab_Archivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionTabulador;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionTabulador(
  IN `ImpTab_Cedis` VARCHAR(150),
  IN `ImpTab_Tipo_Servicio` VARCHAR(150),
  IN `ImpTab_Modo_envio` VARCHAR(150),
  IN `ImpTab_Tipo_Mercancía` VARCHAR(150),
  IN `ID_EstadoOrigen` VARCHAR(150),
  IN `ImpTab_Origen` VARCHAR(150),
  IN `ID_EstadoDestino` VARCHAR(150),
  IN `ImpTab_Destino` VARCHAR(150),
  IN `ImpTab_Zona` VARCHAR(150),
  IN `ImpTab_VehiculoFamilia` VARCHAR(150),
  IN `ImpTab_Flete_Directo_Costo` VARCHAR(150),
  IN `ImpTab_Maniobra_Cantidad` VARCHAR(150),
  IN `ImpTab_Maniobra_CostoUnitario` VARCHAR(150),
  IN `ImpTab_Maniobra_Total` VARCHAR(150),
  IN `ImpTab_UnidadMedida` VARCHAR(150),
  IN `ImpTab_UnidadMedida_Cantidad_Inicial` VARCHAR(150),
  IN `ImpTab_UnidadMedida_Cantidad_Final` VARCHAR(150),
  IN `ImpTab_UnidadMedida_CostoUnitario` VARCHAR(150),
  IN `ImpTab_Flete_Minimo_Facturar` VARCHAR(150),
  IN `ImpTab_Maniobra_Costo_Por_Kilo` VARCHAR(150),
  IN `ImpTab_Costo_Por_Pallet` VARCHAR(150),
  IN `ImpTab_Moneda` VARCHAR(150),
  IN `ImpTab_Tiempo_entrega` VARCHAR(150),
  IN `ImpTab_Cliente` VARCHAR(150),
  IN `ImpTab_CostoUnitario_Por_Tiro` VARCHAR(150),
  IN `ID_PersonaUsuario` VARCHAR(150),
  IN `ImpTab_Archivo` VARCHAR(150),
  IN `ImpTab_LineaExcel` VARCHAR(150))
BEGIN
  IF `ID_EstadoOrigen` IS NULL OR `ID_EstadoDestino` IS NULL THEN
    SELECT 1 AS Error, 'Son necesarios el estado de origen y el de destino.' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionTabulador (`ImpTab_Cedis`, `ImpTab_Tipo_Servicio`, `ImpTab_Modo_envio`, `ImpTab_Tipo_Mercancía`, `ID_EstadoOrigen`, `ImpTab_Origen`, `ID_EstadoDestino`, `ImpTab_Destino`, `ImpTab_Zona`, `ImpTab_VehiculoFamilia`, `ImpTab_Flete_Directo_Costo`, `ImpTab_Maniobra_Cantidad`, `ImpTab_Maniobra_CostoUnitario`, `ImpTab_Maniobra_Total`, `ImpTab_UnidadMedida`, `ImpTab_UnidadMedida_Cantidad_Inicial`, `ImpTab_UnidadMedida_Cantidad_Final`, `ImpTab_UnidadMedida_CostoUnitario`, `ImpTab_Flete_Minimo_Facturar`, `ImpTab_Maniobra_Costo_Por_Kilo`, `ImpTab_Costo_Por_Pallet`, `ImpTab_Moneda`, `ImpTab_Tiempo_entrega`, `ImpTab_Cliente`, `ImpTab_CostoUnitario_Por_Tiro`, ID_PersonaUsuario, ImpTab_Archivo, ImpTab_LineaExcel)
    VALUES (`ImpTab_Cedis`, `ImpTab_Tipo_Servicio`, `ImpTab_Modo_envio`, `ImpTab_Tipo_Mercancía`, NULLIF(`ID_EstadoOrigen`, '') + 0, `ImpTab_Origen`, NULLIF(`ID_EstadoDestino`, '') + 0, `ImpTab_Destino`, `ImpTab_Zona`, `ImpTab_VehiculoFamilia`, NULLIF(`ImpTab_Flete_Directo_Costo`, '') + 0, NULLIF(`ImpTab_Maniobra_Cantidad`, '') + 0, NULLIF(`ImpTab_Maniobra_CostoUnitario`, '') + 0, NULLIF(`ImpTab_Maniobra_Total`, '') + 0, `ImpTab_UnidadMedida`, NULLIF(`ImpTab_UnidadMedida_Cantidad_Inicial`, '') + 0, NULLIF(`ImpTab_UnidadMedida_Cantidad_Final`, '') + 0, NULLIF(`ImpTab_UnidadMedida_CostoUnitario`, '') + 0, NULLIF(`ImpTab_Flete_Minimo_Facturar`, '') + 0, NULLIF(`ImpTab_Maniobra_Costo_Por_Kilo`, '') + 0, NULLIF(`ImpTab_Costo_Por_Pallet`, '') + 0, `ImpTab_Moneda`, NULLIF(`ImpTab_Tiempo_entrega`, '') + 0, `ImpTab_Cliente`, NULLIF(`ImpTab_CostoUnitario_Por_Tiro`, '') + 0, ID_PersonaUsuario + 0, ImpTab_Archivo, ImpTab_LineaExcel + 0);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionTabulador_Procesa;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionTabulador_Procesa(IN ImpTab_Archivo VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  DECLARE vFin INT DEFAULT 0;
  DECLARE vLinea INT;
  DECLARE c CURSOR FOR SELECT i.ID_ImportacionTabulador FROM MELVIFEN_ImportacionTabulador i WHERE i.ImpTab_Archivo = ImpTab_Archivo AND i.ID_Tabulador IS NULL;
  DECLARE CONTINUE HANDLER FOR NOT FOUND SET vFin = 1;
  OPEN c;
  lineas: LOOP
    FETCH c INTO vLinea;
    IF vFin = 1 THEN LEAVE lineas; END IF;
    INSERT INTO MELVIFEN_TabuladorCab (ID_EstadoOrigen, ID_EstadoDestino, ID_PersonaUsuario)
    SELECT i.ID_EstadoOrigen, i.ID_EstadoDestino, ID_PersonaUsuario + 0 FROM MELVIFEN_ImportacionTabulador i WHERE i.ID_ImportacionTabulador = vLinea;
    UPDATE MELVIFEN_ImportacionTabulador i SET i.ID_Tabulador = LAST_INSERT_ID(), i.ImpTab_Consumo = CONCAT('Tabulador ', LAST_INSERT_ID())
     WHERE i.ID_ImportacionTabulador = vLinea;
    INSERT INTO MELVIFEN_TabuladorDet (ID_Tabulador, TabDet_Cantidad, TabDet_PrecioUnitario, TabDet_Monto, TabDet_UnidadMedida, TabDet_RangoUnidadI,
      TabDet_RangoUnidadF, TabDet_CostoUnidad, TabDet_MinimoUnidad, TabDet_CostoManiobraPorUnidad, TabDet_TiempoEntrega, TabDet_CostoFleteDirecto, ID_PersonaUsuario)
    SELECT i.ID_Tabulador, i.ImpTab_Maniobra_Cantidad, i.ImpTab_Maniobra_CostoUnitario, i.ImpTab_Maniobra_Total, i.ImpTab_UnidadMedida,
      i.ImpTab_UnidadMedida_Cantidad_Inicial, i.ImpTab_UnidadMedida_Cantidad_Final, i.ImpTab_UnidadMedida_CostoUnitario, i.ImpTab_Flete_Minimo_Facturar,
      i.ImpTab_Maniobra_Costo_Por_Kilo, i.ImpTab_Tiempo_entrega, i.ImpTab_Flete_Directo_Costo, ID_PersonaUsuario + 0
      FROM MELVIFEN_ImportacionTabulador i WHERE i.ID_ImportacionTabulador = vLinea;
  END LOOP;
  CLOSE c;
  SELECT 0 AS Error, 'Se generaron los tabuladores.' AS ErrorDesc, i.ImpTab_LineaExcel, i.ImpTab_Consumo
    FROM MELVIFEN_ImportacionTabulador i WHERE i.ImpTab_Archivo = ImpTab_Archivo;
END //
DELIMITER ;
