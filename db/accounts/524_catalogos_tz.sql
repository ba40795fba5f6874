-- Catalogs T..Z (clsMELVIFEN_Cat_Tarifa, _Tasas, _TipoOperacion, _TipoServicioDistribucion, _Transportista,
-- _UnidadMedida, _ValorGrupo, _Vehiculo, _VehiculoEvento, _VehiculoFamilia, _VehiculoTipo, _ViaComunicacion).
-- Every account database.

-- Tarifa (run on the organisation's own server, see MELVIFEN_PersonaEntidad):
--   MuestraTodosCab: EXEC sp_MELVIFEN_TabuladorCabConsulta; BuscaTarifaCab: the same with the header fields > 0 as filters.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_TabuladorCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_TabuladorCabConsulta(IN ID_Tabulador INT, IN ID_EstadoOrigen INT, IN ID_EstadoDestino INT,
  IN ID_EntidadNegocio INT, IN ID_VehiculoFamilia INT, IN ID_TipoServicioDistribucion INT, IN ID_Procedimiento INT,
  IN ID_Zona INT, IN ID_Cedis INT)
BEGIN
  SELECT c.* FROM MELVIFEN_TabuladorCab c
  WHERE (ID_Tabulador IS NULL OR c.ID_Tabulador = ID_Tabulador)
    AND (ID_EstadoOrigen IS NULL OR c.ID_EstadoOrigen = ID_EstadoOrigen)
    AND (ID_EstadoDestino IS NULL OR c.ID_EstadoDestino = ID_EstadoDestino)
    AND (ID_EntidadNegocio IS NULL OR c.ID_EntidadNegocio = ID_EntidadNegocio)
    AND (ID_VehiculoFamilia IS NULL OR c.ID_VehiculoFamilia = ID_VehiculoFamilia)
    AND (ID_TipoServicioDistribucion IS NULL OR c.ID_TipoServicioDistribucion = ID_TipoServicioDistribucion)
    AND (ID_Procedimiento IS NULL OR c.ID_Procedimiento = ID_Procedimiento)
    AND (ID_Zona IS NULL OR c.ID_Zona = ID_Zona)
    AND (ID_Cedis IS NULL OR c.ID_Cedis = ID_Cedis)
  ORDER BY c.ID_Tabulador;
END //
DELIMITER ;

-- Tarifa.guardaCabecera: EXEC sp_MELVIFEN_TabuladorCab [header fields > 0], @ID_PersonaUsuario=n
-- No @ID_Tabulador = new header. Refuses a header without origin, destination or business entity.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_TabuladorCab;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_TabuladorCab(IN ID_Tabulador INT, IN ID_EstadoOrigen INT, IN ID_EstadoDestino INT,
  IN ID_EntidadNegocio INT, IN ID_VehiculoFamilia INT, IN ID_TipoServicioDistribucion INT, IN ID_Procedimiento INT,
  IN ID_Zona INT, IN ID_Cedis INT, IN ID_PersonaUsuario INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Tabulador, 0);
  IF vId = 0 AND (ID_EstadoOrigen IS NULL OR ID_EstadoDestino IS NULL OR ID_EntidadNegocio IS NULL) THEN
    SELECT 1 AS Error, 'El origen, el destino y la entidad de negocio son obligatorios' AS ErrorDesc, 0 AS ID_Tabulador; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_TabuladorCab (ID_EstadoOrigen, ID_EstadoDestino, ID_EntidadNegocio, ID_PersonaUsuario)
    VALUES (ID_EstadoOrigen, ID_EstadoDestino, ID_EntidadNegocio, ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_TabuladorCab c SET c.ID_EstadoOrigen = IFNULL(ID_EstadoOrigen, c.ID_EstadoOrigen),
    c.ID_EstadoDestino = IFNULL(ID_EstadoDestino, c.ID_EstadoDestino), c.ID_EntidadNegocio = IFNULL(ID_EntidadNegocio, c.ID_EntidadNegocio),
    c.ID_VehiculoFamilia = IFNULL(ID_VehiculoFamilia, c.ID_VehiculoFamilia),
    c.ID_TipoServicioDistribucion = IFNULL(ID_TipoServicioDistribucion, c.ID_TipoServicioDistribucion),
    c.ID_Procedimiento = IFNULL(ID_Procedimiento, c.ID_Procedimiento), c.ID_Zona = IFNULL(ID_Zona, c.ID_Zona),
    c.ID_Cedis = IFNULL(ID_Cedis, c.ID_Cedis), c.ID_PersonaUsuario = ID_PersonaUsuario
  WHERE c.ID_Tabulador = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Tabulador;
END //
DELIMITER ;

-- Tarifa.MuestraTodosDet / BuscaTarifaDet: @ID_Tabulador=n (its lines) or @ID_TabuladorDet=n (one line).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_TabuladorDetConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_TabuladorDetConsulta(IN ID_Tabulador INT, IN ID_TabuladorDet INT)
BEGIN
  SELECT d.* FROM MELVIFEN_TabuladorDet d
  WHERE (IFNULL(ID_Tabulador, 0) = 0 OR d.ID_Tabulador = ID_Tabulador) AND (IFNULL(ID_TabuladorDet, 0) = 0 OR d.ID_TabuladorDet = ID_TabuladorDet)
  ORDER BY d.ID_TabuladorDet;
END //
DELIMITER ;

-- Tarifa.guardaDetalle: EXEC sp_MELVIFEN_TabuladorDet [line fields > 0 / not blank], @ID_PersonaUsuario=n
-- No @ID_TabuladorDet = new line of @ID_Tabulador. Refuses a line of an unknown header.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_TabuladorDet;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_TabuladorDet(IN ID_Tabulador INT, IN ID_TabuladorDet INT, IN ID_Concepto INT, IN ID_Moneda INT,
  IN TabDet_Cantidad DOUBLE, IN TabDet_PrecioUnitario DOUBLE, IN TabDet_Monto DOUBLE, IN TabDet_UnidadMedida VARCHAR(50),
  IN TabDet_RangoUnidadI DOUBLE, IN TabDet_RangoUnidadF DOUBLE, IN TabDet_CostoUnidad DOUBLE, IN TabDet_MinimoUnidad DOUBLE,
  IN TabDet_CostoManiobraPorUnidad DOUBLE, IN TabDet_TiempoEntrega VARCHAR(50), IN TabDet_CostoAF DOUBLE,
  IN TabDet_CostoFleteDirecto DOUBLE, IN ID_PersonaUsuario INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_TabuladorDet, 0);
  IF vId = 0 AND NOT EXISTS (SELECT 1 FROM MELVIFEN_TabuladorCab c WHERE c.ID_Tabulador = ID_Tabulador) THEN
    SELECT 1 AS Error, CONCAT('No existe el tabulador ', IFNULL(ID_Tabulador, '')) AS ErrorDesc, 0 AS ID_TabuladorDet; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_TabuladorDet (ID_Tabulador) VALUES (ID_Tabulador);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_TabuladorDet d SET d.ID_Concepto = IFNULL(ID_Concepto, d.ID_Concepto), d.ID_Moneda = IFNULL(ID_Moneda, d.ID_Moneda),
    d.TabDet_Cantidad = IFNULL(TabDet_Cantidad, d.TabDet_Cantidad), d.TabDet_PrecioUnitario = IFNULL(TabDet_PrecioUnitario, d.TabDet_PrecioUnitario),
    d.TabDet_Monto = IFNULL(TabDet_Monto, d.TabDet_Monto), d.TabDet_UnidadMedida = IFNULL(TabDet_UnidadMedida, d.TabDet_UnidadMedida),
    d.TabDet_RangoUnidadI = IFNULL(TabDet_RangoUnidadI, d.TabDet_RangoUnidadI), d.TabDet_RangoUnidadF = IFNULL(TabDet_RangoUnidadF, d.TabDet_RangoUnidadF),
    d.TabDet_CostoUnidad = IFNULL(TabDet_CostoUnidad, d.TabDet_CostoUnidad), d.TabDet_MinimoUnidad = IFNULL(TabDet_MinimoUnidad, d.TabDet_MinimoUnidad),
    d.TabDet_CostoManiobraPorUnidad = IFNULL(TabDet_CostoManiobraPorUnidad, d.TabDet_CostoManiobraPorUnidad),
    d.TabDet_TiempoEntrega = IFNULL(TabDet_TiempoEntrega, d.TabDet_TiempoEntrega), d.TabDet_CostoAF = IFNULL(TabDet_CostoAF, d.TabDet_CostoAF),
    d.TabDet_CostoFleteDirecto = IFNULL(TabDet_CostoFleteDirecto, d.TabDet_CostoFleteDirecto), d.ID_PersonaUsuario = ID_PersonaUsuario
  WHERE d.ID_TabuladorDet = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_TabuladorDet;
END //
DELIMITER ;

-- Tasas: sp_MELVIFEN_SalidasEstatusFacturacionTasas 0,'<id>' (load; '0' = all) |
--   1,'<id>','<descripcion>','<cargominimo>','<tarifaneta>','<costoOperacion>','<ID_Almacen>' (save; id '0' = new).
-- Refuses a blank description and one the warehouse has already. Save result: Error, ErrorDesc, ID_SalidasEstatusFacturacionTasas.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_SalidasEstatusFacturacionTasas;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_SalidasEstatusFacturacionTasas(IN tipo INT, IN ID_SalidasEstatusFacturacionTasas VARCHAR(20),
  IN descripciontasa VARCHAR(150), IN cargominimo VARCHAR(30), IN tarifaneta VARCHAR(30), IN costoOperacion VARCHAR(30),
  IN ID_Almacen VARCHAR(20))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(CAST(NULLIF(TRIM(ID_SalidasEstatusFacturacionTasas), '') AS SIGNED), 0);
  DECLARE vDes VARCHAR(150) DEFAULT TRIM(IFNULL(descripciontasa, ''));
  DECLARE vAlm INT DEFAULT IFNULL(CAST(NULLIF(TRIM(ID_Almacen), '') AS SIGNED), 0);
  IF tipo = 0 THEN
    SELECT t.* FROM MELVIFEN_SalidasEstatusFacturacionTasas t WHERE vId = 0 OR t.ID_SalidasEstatusFacturacionTasas = vId
    ORDER BY t.descripciontasa;
    LEAVE proc;
  END IF;
  IF vDes = '' THEN
    SELECT 1 AS Error, 'La descripcion de la tasa es obligatoria' AS ErrorDesc, vId AS ID_SalidasEstatusFacturacionTasas; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_SalidasEstatusFacturacionTasas t WHERE t.descripciontasa = vDes AND IFNULL(t.ID_Almacen, 0) = vAlm
             AND t.ID_SalidasEstatusFacturacionTasas <> vId) THEN
    SELECT 1 AS Error, CONCAT('Ya existe la tasa ', vDes, ' en el almacen') AS ErrorDesc, vId AS ID_SalidasEstatusFacturacionTasas; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_SalidasEstatusFacturacionTasas (descripciontasa) VALUES (vDes);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_SalidasEstatusFacturacionTasas t SET t.descripciontasa = vDes, t.cargominimo = CAST(cargominimo AS DOUBLE),
    t.tarifaneta = CAST(tarifaneta AS DOUBLE), t.costoOperacion = CAST(costoOperacion AS DOUBLE), t.ID_Almacen = NULLIF(vAlm, 0)
  WHERE t.ID_SalidasEstatusFacturacionTasas = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_SalidasEstatusFacturacionTasas;
END //
DELIMITER ;

-- TipoOperacion.MuestraCatalogo: exec sp_TipoOperacionConsulta '<top_Descripcion>',<ParaCombo>
-- Part of the description ('' = all); ParaCombo 1 = ID and description only.
DROP PROCEDURE IF EXISTS sp_TipoOperacionConsulta;
DELIMITER //
CREATE PROCEDURE sp_TipoOperacionConsulta(IN top_Descripcion VARCHAR(150), IN ParaCombo INT)
BEGIN
  IF ParaCombo = 1 THEN
    SELECT t.ID_TipoOperacion, t.top_Descripcion FROM MELVIFEN_TipoOperacion t
    WHERE IFNULL(top_Descripcion, '') = '' OR t.top_Descripcion LIKE CONCAT('%', top_Descripcion, '%') ORDER BY t.top_Descripcion;
  ELSE
    SELECT t.ID_TipoOperacion, t.top_Descripcion, t.Id_PersonaOperador FROM MELVIFEN_TipoOperacion t
    WHERE IFNULL(top_Descripcion, '') = '' OR t.top_Descripcion LIKE CONCAT('%', top_Descripcion, '%') ORDER BY t.top_Descripcion;
  END IF;
END //
DELIMITER ;

-- TipoServicioDistribucion: Exec sp_MELVIFEN_TipoServicioDistribucion <TipoConsulta> [,@id_personaUsuario=n]
-- TipoConsulta 0 = the active types (combo), otherwise every type with its status.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_TipoServicioDistribucion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_TipoServicioDistribucion(IN TipoConsulta INT, IN id_personaUsuario INT)
BEGIN
  SELECT t.ID_TipoServicioDistribucion, t.Tsd_Descripcion, t.ID_Estatus FROM MELVIFEN_TipoServicioDistribucion t
  WHERE IFNULL(TipoConsulta, 0) <> 0 OR t.ID_Estatus = 1 ORDER BY t.Tsd_Descripcion;
END //
DELIMITER ;

-- Transportista.CargaCombo: Exec sp_MELVIFEN_ConsultaCatTransportista 1,-88888,'' (-88888 = any carrier, '' = any description)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatTransportista;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatTransportista(IN ParaCombo INT, IN ID_Transportista INT, IN Descripcion VARCHAR(150))
BEGIN
  SELECT t.ID_Transportista, t.Tra_Descripcion, t.Tra_SCAC, t.ID_ViaComunicacion FROM MELVIFEN_Transportista t
  WHERE t.ID_Estatus = 1 AND (IFNULL(ID_Transportista, -88888) = -88888 OR t.ID_Transportista = ID_Transportista)
    AND (IFNULL(Descripcion, '') = '' OR t.Tra_Descripcion LIKE CONCAT('%', Descripcion, '%'))
  ORDER BY t.Tra_Descripcion;
END //
DELIMITER ;

-- Transportista.GuardaTransportista / GuardaTransportistaBool:
--   EXECUTE [sp_MELVIFEN_Transportista] '<OptWeb>',<ID_Transportista>,<ID_ViaComunicacion>,<ID_PersonaUsuario>,
--   '<Tra_Descripcion>','<Tra_SCAC>'|NULL[,<Tra_ClaveTransportistaDeCliente>]
-- ID_Transportista 0 = new. Refuses a blank description and a description or SCAC another carrier has.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Transportista;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Transportista(IN OptWeb VARCHAR(10), IN ID_Transportista INT, IN ID_ViaComunicacion INT,
  IN ID_PersonaUsuario INT, IN Tra_Descripcion VARCHAR(150), IN Tra_SCAC VARCHAR(10), IN Tra_ClaveTransportistaDeCliente INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Transportista, 0);
  DECLARE vDes VARCHAR(150) DEFAULT TRIM(IFNULL(Tra_Descripcion, ''));
  DECLARE vScac VARCHAR(10) DEFAULT NULLIF(TRIM(IFNULL(Tra_SCAC, '')), '');
  IF vDes = '' THEN
    SELECT 1 AS Error, 'La descripcion del transportista es obligatoria' AS ErrorDesc, vId AS ID_Transportista; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_Transportista t WHERE (t.Tra_Descripcion = vDes OR t.Tra_SCAC = vScac) AND t.ID_Transportista <> vId) THEN
    SELECT 1 AS Error, CONCAT('Ya existe un transportista ', vDes, IF(vScac IS NULL, '', CONCAT(' o con SCAC ', vScac))) AS ErrorDesc,
           vId AS ID_Transportista; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_Transportista (Tra_Descripcion) VALUES (vDes);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_Transportista t SET t.Tra_Descripcion = vDes, t.Tra_SCAC = vScac, t.ID_ViaComunicacion = NULLIF(ID_ViaComunicacion, 0),
    t.ID_PersonaUsuario = ID_PersonaUsuario, t.Tra_ClaveTransportistaDeCliente = IFNULL(Tra_ClaveTransportistaDeCliente, t.Tra_ClaveTransportistaDeCliente)
  WHERE t.ID_Transportista = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Transportista;
END //
DELIMITER ;

-- Transportista.Consulta_OnTransit: EXEC sP_MELVIFEN_Carrier_OnTransit : the OnTransit carriers (id_Carrier, Car_Descripcion).
DROP PROCEDURE IF EXISTS sP_MELVIFEN_Carrier_OnTransit;
DELIMITER //
CREATE PROCEDURE sP_MELVIFEN_Carrier_OnTransit()
BEGIN
  SELECT c.id_Carrier, c.Car_Descripcion FROM MELVIFEN_Carrier c WHERE c.ID_Estatus = 1 ORDER BY c.Car_Descripcion;
END //
DELIMITER ;

-- UnidadMedida.CargaCombo: Exec sp_MELVIFEN_ConsultaCatUnidadMedida @ParaCombo=1,@ID_Unidad=-88888,@Descripcion='',
--   @ID_PersonaUsuario=n[,@SoloPeso=1] (-88888 = any unit, '' = any description, SoloPeso 1 = weight units only)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatUnidadMedida;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatUnidadMedida(IN ParaCombo INT, IN ID_Unidad INT, IN Descripcion VARCHAR(100),
  IN ID_PersonaUsuario INT, IN SoloPeso INT)
BEGIN
  SELECT u.ID_UnidadMedida, u.Unm_Unidad, u.Unm_Descripcion, u.Unm_DescripcionPlural, u.Unm_CantidadReal FROM MELVIFEN_UnidadMedida u
  WHERE (IFNULL(ID_Unidad, -88888) = -88888 OR u.ID_UnidadMedida = ID_Unidad)
    AND (IFNULL(Descripcion, '') = '' OR u.Unm_Descripcion LIKE CONCAT('%', Descripcion, '%'))
    AND (IFNULL(SoloPeso, 0) = 0 OR u.Unm_EsPeso = 1)
  ORDER BY u.Unm_Descripcion;
END //
DELIMITER ;

-- UnidadMedida.CargaComboUm_Tiempo: the time units.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatUnidadMedidaTiempo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatUnidadMedidaTiempo()
BEGIN
  SELECT u.ID_UnidadMedida, u.Unm_Unidad, u.Unm_Descripcion FROM MELVIFEN_UnidadMedida u WHERE u.Unm_EsTiempo = 1 ORDER BY u.Unm_Descripcion;
END //
DELIMITER ;

-- UnidadMedida.Guarda: EXEC sp_MELVIFEN_UnidadMedida @ID_UnidadMedida=n|NULL [,@ID_PersonaUsuario] [,@Unm_Unidad] [,@Unm_Descripcion]
--   [,@Unm_DescripcionPlural] [,@Unm_CantidadReal] [,@Unm_Redondea] [,@Unm_ClaveUnidadMedidaDeCliente]
-- NULL id = new (needs unit and description); refuses a unit another row has.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_UnidadMedida;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_UnidadMedida(IN ID_UnidadMedida INT, IN ID_PersonaUsuario INT, IN Unm_Unidad VARCHAR(20),
  IN Unm_Descripcion VARCHAR(100), IN Unm_DescripcionPlural VARCHAR(100), IN Unm_CantidadReal DOUBLE, IN Unm_Redondea VARCHAR(10),
  IN Unm_ClaveUnidadMedidaDeCliente INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_UnidadMedida, 0);
  IF vId = 0 AND (Unm_Unidad IS NULL OR Unm_Descripcion IS NULL) THEN
    SELECT 1 AS Error, 'La unidad y la descripcion son obligatorias' AS ErrorDesc; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_UnidadMedida u WHERE u.Unm_Unidad = Unm_Unidad AND u.ID_UnidadMedida <> vId) THEN
    SELECT 1 AS Error, CONCAT('Ya existe la unidad ', Unm_Unidad) AS ErrorDesc; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_UnidadMedida (Unm_Unidad, Unm_Descripcion) VALUES (Unm_Unidad, Unm_Descripcion);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_UnidadMedida u SET u.Unm_Unidad = IFNULL(Unm_Unidad, u.Unm_Unidad), u.Unm_Descripcion = IFNULL(Unm_Descripcion, u.Unm_Descripcion),
    u.Unm_DescripcionPlural = IFNULL(Unm_DescripcionPlural, u.Unm_DescripcionPlural), u.Unm_CantidadReal = IFNULL(Unm_CantidadReal, u.Unm_CantidadReal),
    u.Unm_Redondea = IFNULL(Unm_Redondea, u.Unm_Redondea),
    u.Unm_ClaveUnidadMedidaDeCliente = IFNULL(Unm_ClaveUnidadMedidaDeCliente, u.Unm_ClaveUnidadMedidaDeCliente),
    u.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, u.ID_PersonaUsuario)
  WHERE u.ID_UnidadMedida = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_UnidadMedida;
END //
DELIMITER ;

-- ValorGrupo.CargaCombo: Exec sp_MELVIFEN_ValorGrupo '<Tipo>','<ID_ValorGrupo>',@id_PersonaUsuario=n
-- The values of group Tipo; ID_ValorGrupo '0' = all of them.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ValorGrupo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ValorGrupo(IN Tipo VARCHAR(50), IN ID_ValorGrupo VARCHAR(20), IN id_PersonaUsuario INT)
BEGIN
  DECLARE vId INT DEFAULT IFNULL(CAST(NULLIF(TRIM(ID_ValorGrupo), '') AS SIGNED), 0);
  SELECT v.ID_ValorGrupo, v.Vag_Descripcion FROM MELVIFEN_ValorGrupo v
  WHERE v.Vag_Tipo = Tipo AND (vId = 0 OR v.ID_ValorGrupo = vId) ORDER BY v.Vag_Descripcion;
END //
DELIMITER ;

-- Vehiculo.CargaUnVehiculo: execute sp_MELVIFEN_CargaVehiculoUn <ID_Vehiculo>
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaVehiculoUn;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaVehiculoUn(IN ID_Vehiculo INT)
BEGIN
  SELECT v.*, t.Vit_Descripcion AS VehiculoTipo FROM MELVIFEN_Vehiculo v LEFT JOIN MELVIFEN_VehiculoTipo t ON t.ID_VehiculoTipo = v.ID_VehiculoTipo
  WHERE v.ID_Vehiculo = ID_Vehiculo;
END //
DELIMITER ;

-- Vehiculo: EXECUTE sp_MELVIFEN_VehiculoCabConsulta @ID_Vehiculo, @Parametro, @Tipo, @Vit_Remolcable
--   Tipo 1 (combo): the active vehicles, of type @Parametro ('0'/''/NULL = any) and towable or not (@Vit_Remolcable, NULL = any);
--   Tipo 0 (search): by @ID_Vehiculo (NULL = any) and part of the description (@Parametro, NULL = any).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_VehiculoCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_VehiculoCabConsulta(IN ID_Vehiculo INT, IN Parametro VARCHAR(150), IN Tipo INT, IN Vit_Remolcable INT)
BEGIN
  IF Tipo = 1 THEN
    SELECT v.ID_Vehiculo, v.Vit_Descripcion, v.Vit_Placas FROM MELVIFEN_Vehiculo v
    WHERE v.ID_Estatus = 1 AND (IFNULL(Parametro, '') IN ('', '0') OR v.ID_VehiculoTipo = CAST(Parametro AS SIGNED))
      AND (Vit_Remolcable IS NULL OR v.Vit_Remolcable = Vit_Remolcable)
    ORDER BY v.Vit_Descripcion;
  ELSE
    SELECT v.*, t.Vit_Descripcion AS VehiculoTipo FROM MELVIFEN_Vehiculo v LEFT JOIN MELVIFEN_VehiculoTipo t ON t.ID_VehiculoTipo = v.ID_VehiculoTipo
    WHERE (ID_Vehiculo IS NULL OR v.ID_Vehiculo = ID_Vehiculo) AND (Parametro IS NULL OR v.Vit_Descripcion LIKE CONCAT('%', Parametro, '%'))
    ORDER BY v.Vit_Descripcion;
  END IF;
END //
DELIMITER ;

-- Vehiculo.GuardaVehiculo: EXEC sp_MELVIFEN_VehiculoCabEdit @ID_Vehiculo=n (0 = new), ... (dates 'yyyyMMdd HH:mm:ss'|NULL)
-- Refuses a blank description and plates another vehicle has.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_VehiculoCabEdit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_VehiculoCabEdit(IN ID_Vehiculo INT, IN ID_PersonaUsuario INT, IN Vit_Descripcion VARCHAR(150),
  IN Vit_Placas VARCHAR(20), IN Vit_SubMarca VARCHAR(50), IN `Vit_Año` VARCHAR(10), IN Vit_color VARCHAR(50),
  IN Vit_Observaciones VARCHAR(500), IN Vit_NumeroSerie VARCHAR(50), IN Vit_NumeroMotor VARCHAR(50), IN Vit_NumeroCilindros INT,
  IN Vit_Kilometraje VARCHAR(20), IN Vit_Marca VARCHAR(50), IN Vit_Combustible VARCHAR(50), IN Vit_Carga VARCHAR(50),
  IN Id_Estatus VARCHAR(10), IN Vit_TipoPlacas VARCHAR(50), IN Vit_Modelo VARCHAR(50), IN Vit_VECO VARCHAR(50),
  IN Vit_RevistaVehicular VARCHAR(50), IN Vit_PolizaSeguro VARCHAR(50), IN Vit_PerZonaCentro VARCHAR(50),
  IN Vit_FechaVenTarjetaCirculacion VARCHAR(30), IN Vit_Veri1SemIn VARCHAR(30), IN Vit_Veri1SemFin VARCHAR(30),
  IN Vit_Veri2SemIn VARCHAR(30), IN Vit_Veri2SemFin VARCHAR(30), IN ID_VehiculoTipo INT, IN ID_Estado INT,
  IN Vit_CapacidadLts DECIMAL(18,2), IN Vit_NumeroTarjetaIAVE VARCHAR(50))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_Vehiculo, 0);
  IF TRIM(IFNULL(Vit_Descripcion, '')) = '' THEN
    SELECT 1 AS Error, 'La descripcion del vehiculo es obligatoria' AS ErrorDesc, vId AS ID_Vehiculo; LEAVE proc;
  END IF;
  IF TRIM(IFNULL(Vit_Placas, '')) <> '' AND EXISTS (SELECT 1 FROM MELVIFEN_Vehiculo v WHERE v.Vit_Placas = Vit_Placas AND v.ID_Vehiculo <> vId) THEN
    SELECT 1 AS Error, CONCAT('Ya existe un vehiculo con placas ', Vit_Placas) AS ErrorDesc, vId AS ID_Vehiculo; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_Vehiculo (Vit_Descripcion) VALUES (Vit_Descripcion);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_Vehiculo v SET v.ID_PersonaUsuario = ID_PersonaUsuario, v.Vit_Descripcion = Vit_Descripcion, v.Vit_Placas = Vit_Placas,
    v.Vit_SubMarca = Vit_SubMarca, v.`Vit_Año` = `Vit_Año`, v.Vit_color = Vit_color, v.Vit_Observaciones = Vit_Observaciones,
    v.Vit_NumeroSerie = Vit_NumeroSerie, v.Vit_NumeroMotor = Vit_NumeroMotor, v.Vit_NumeroCilindros = Vit_NumeroCilindros,
    v.Vit_Kilometraje = Vit_Kilometraje, v.Vit_Marca = Vit_Marca, v.Vit_Combustible = Vit_Combustible, v.Vit_Carga = Vit_Carga,
    v.ID_Estatus = IF(IFNULL(Id_Estatus, '') IN ('', '0'), 1, CAST(Id_Estatus AS SIGNED)), v.Vit_TipoPlacas = Vit_TipoPlacas,
    v.Vit_Modelo = Vit_Modelo, v.Vit_VECO = Vit_VECO, v.Vit_RevistaVehicular = Vit_RevistaVehicular, v.Vit_PolizaSeguro = Vit_PolizaSeguro,
    v.Vit_PerZonaCentro = Vit_PerZonaCentro,
    v.Vit_FechaVenTarjetaCirculacion = STR_TO_DATE(Vit_FechaVenTarjetaCirculacion, '%Y%m%d %H:%i:%s'),
    v.Vit_Veri1SemIn = STR_TO_DATE(Vit_Veri1SemIn, '%Y%m%d %H:%i:%s'), v.Vit_Veri1SemFin = STR_TO_DATE(Vit_Veri1SemFin, '%Y%m%d %H:%i:%s'),
    v.Vit_Veri2SemIn = STR_TO_DATE(Vit_Veri2SemIn, '%Y%m%d %H:%i:%s'), v.Vit_Veri2SemFin = STR_TO_DATE(Vit_Veri2SemFin, '%Y%m%d %H:%i:%s'),
    v.ID_VehiculoTipo = NULLIF(ID_VehiculoTipo, 0), v.ID_Estado = NULLIF(ID_Estado, 0), v.Vit_CapacidadLts = Vit_CapacidadLts,
    v.Vit_NumeroTarjetaIAVE = Vit_NumeroTarjetaIAVE
  WHERE v.ID_Vehiculo = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_Vehiculo;
END //
DELIMITER ;

-- Vehiculo.GuardaTipoCarga: execute sp_MelviFen_VehiculoUn <ID_Vehiculo>,'<Id_materialPeligroso>',<ID_PersonaUsuario>
-- Sets the hazardous material the vehicle carries; refuses an unknown vehicle.
DROP PROCEDURE IF EXISTS sp_MelviFen_VehiculoUn;
DELIMITER //
CREATE PROCEDURE sp_MelviFen_VehiculoUn(IN ID_Vehiculo INT, IN Id_materialPeligroso VARCHAR(20), IN ID_PersonaUsuario INT)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Vehiculo v WHERE v.ID_Vehiculo = ID_Vehiculo) THEN
    SELECT 1 AS Error, CONCAT('No existe el vehiculo ', IFNULL(ID_Vehiculo, '')) AS ErrorDesc; LEAVE proc;
  END IF;
  UPDATE MELVIFEN_Vehiculo v SET v.ID_MaterialPeligroso = NULLIF(TRIM(Id_materialPeligroso), ''), v.ID_PersonaUsuario = ID_PersonaUsuario
  WHERE v.ID_Vehiculo = ID_Vehiculo;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- Vehiculo.ObtieneoperadorVehiculo: execute sp_MELVIFEN_CargaPersonaVehiculo <ID_Vehiculo> : its active operators.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaPersonaVehiculo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaPersonaVehiculo(IN ID_Vehiculo INT)
BEGIN
  SELECT pv.ID_Vehiculo, p.ID_Persona AS ID_PersonaOperador, CONCAT_WS(' ', p.Per_Nombre, p.Per_Paterno, p.Per_Materno) AS Nombre
  FROM FHL_PersonaVehiculo pv JOIN MELVIFEN_Persona p ON p.ID_Persona = pv.ID_PersonaOperador
  WHERE pv.ID_Vehiculo = ID_Vehiculo AND pv.ID_Estatus = 1;
END //
DELIMITER ;

-- VehiculoEvento.CargaVehiculoEvento: EXECUTE sp_MELVIFEN_VehiculoEventoCabConsulta <id_VeEvento>,'<veENombre>' (0 / '' = any)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_VehiculoEventoCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_VehiculoEventoCabConsulta(IN id_VeEvento INT, IN veENombre VARCHAR(150))
BEGIN
  SELECT e.id_VeEvento, e.veENombre, e.ID_PersonaUsuario FROM MELVIFEN_VehiculoEvento e
  WHERE (IFNULL(id_VeEvento, 0) = 0 OR e.id_VeEvento = id_VeEvento) AND (IFNULL(veENombre, '') = '' OR e.veENombre LIKE CONCAT('%', veENombre, '%'))
  ORDER BY e.veENombre;
END //
DELIMITER ;

-- VehiculoEvento.GuardaVehiculoEvento: EXECUTE sp_MELVIFEN_VehiculoEventoCabEdit <id_VeEvento>,'<veENombre>',<ID_PersonaUsuario>
-- 0 = new; refuses a blank or repeated name.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_VehiculoEventoCabEdit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_VehiculoEventoCabEdit(IN id_VeEvento INT, IN veENombre VARCHAR(150), IN ID_PersonaUsuario INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(id_VeEvento, 0);
  IF TRIM(IFNULL(veENombre, '')) = '' THEN
    SELECT 1 AS Error, 'El nombre del evento es obligatorio' AS ErrorDesc, vId AS id_VeEvento; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_VehiculoEvento e WHERE e.veENombre = veENombre AND e.id_VeEvento <> vId) THEN
    SELECT 1 AS Error, CONCAT('Ya existe el evento ', veENombre) AS ErrorDesc, vId AS id_VeEvento; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_VehiculoEvento (veENombre, ID_PersonaUsuario) VALUES (veENombre, ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_VehiculoEvento e SET e.veENombre = veENombre, e.ID_PersonaUsuario = ID_PersonaUsuario WHERE e.id_VeEvento = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS id_VeEvento;
END //
DELIMITER ;

-- VehiculoFamilia: execute sp_MELVIFEN_CargaGridVehiculoFamilia '<text>',<mode>
--   mode 0 grid / 1 combo: families whose description holds the text ('' = all); mode 2: the family whose id is the text.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaGridVehiculoFamilia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaGridVehiculoFamilia(IN Parametro VARCHAR(150), IN Tipo INT)
BEGIN
  IF Tipo = 2 THEN
    SELECT f.ID_VehiculoFamilia, f.Vif_Descripcion, f.ID_PersonaUsuario FROM MELVIFEN_VehiculoFamilia f
    WHERE f.ID_VehiculoFamilia = CAST(Parametro AS SIGNED);
  ELSE
    SELECT f.ID_VehiculoFamilia, f.Vif_Descripcion, f.ID_PersonaUsuario FROM MELVIFEN_VehiculoFamilia f
    WHERE IFNULL(Parametro, '') = '' OR f.Vif_Descripcion LIKE CONCAT('%', Parametro, '%') ORDER BY f.Vif_Descripcion;
  END IF;
END //
DELIMITER ;

-- VehiculoFamilia.GuardaVehiculoFamilia: execute sp_MELVIFEN_GuardaVehiculoFamilia <id>,<user>,'<Vif_Descripcion>' (0 = new)
-- Refuses a blank or repeated description.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GuardaVehiculoFamilia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GuardaVehiculoFamilia(IN ID_VehiculoFamilia INT, IN ID_PersonaUsuario INT, IN Vif_Descripcion VARCHAR(150))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_VehiculoFamilia, 0);
  DECLARE vDes VARCHAR(150) DEFAULT TRIM(IFNULL(Vif_Descripcion, ''));
  IF vDes = '' THEN
    SELECT 1 AS Error, 'La descripcion de la familia es obligatoria' AS ErrorDesc, vId AS ID_VehiculoFamilia; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_VehiculoFamilia f WHERE f.Vif_Descripcion = vDes AND f.ID_VehiculoFamilia <> vId) THEN
    SELECT 1 AS Error, CONCAT('Ya existe la familia ', vDes) AS ErrorDesc, vId AS ID_VehiculoFamilia; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_VehiculoFamilia (Vif_Descripcion, ID_PersonaUsuario) VALUES (vDes, ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_VehiculoFamilia f SET f.Vif_Descripcion = vDes, f.ID_PersonaUsuario = ID_PersonaUsuario WHERE f.ID_VehiculoFamilia = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_VehiculoFamilia;
END //
DELIMITER ;

-- VehiculoTipo: EXEC sp_MELVIFEN_CargaGridVehiculoTipo @Parametro, @Tipo [,@ID_VehiculoFamilia]
--   Tipo 0 grid / 1 combo: types whose description holds @Parametro (NULL = all), combo narrowed by family (NULL = any);
--   Tipo 2: the type whose id is @Parametro.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaGridVehiculoTipo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaGridVehiculoTipo(IN Parametro VARCHAR(150), IN Tipo INT, IN ID_VehiculoFamilia INT)
BEGIN
  SELECT t.ID_VehiculoTipo, t.ID_VehiculoFamilia, f.Vif_Descripcion, t.Vit_Descripcion, t.Vit_RendimientoLocal,
         t.Vit_RendimientoForaneo, t.Vit_RendimientoTotalForaneo, t.ID_Combustible
  FROM MELVIFEN_VehiculoTipo t LEFT JOIN MELVIFEN_VehiculoFamilia f ON f.ID_VehiculoFamilia = t.ID_VehiculoFamilia
  WHERE IF(Tipo = 2, t.ID_VehiculoTipo = CAST(Parametro AS SIGNED),
           (Parametro IS NULL OR t.Vit_Descripcion LIKE CONCAT('%', Parametro, '%'))
           AND (ID_VehiculoFamilia IS NULL OR t.ID_VehiculoFamilia = ID_VehiculoFamilia))
  ORDER BY t.Vit_Descripcion;
END //
DELIMITER ;

-- VehiculoTipo.GuardaVehiculoTipo: EXEC sp_MELVIFEN_GuardaVehiculoTipo @ID_VehiculoTipo (NULL = new), @ID_PersonaUsuario,
--   @ID_VehiculoFamilia, @Vit_Descripcion, @Vit_RendimientoLocal, @Vit_RendimientoForaneo, @Vit_RendimientoTotalForaneo, @ID_Combustible
-- Refuses a type without description or family, and a description the family has already.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GuardaVehiculoTipo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GuardaVehiculoTipo(IN ID_VehiculoTipo INT, IN ID_PersonaUsuario INT, IN ID_VehiculoFamilia INT,
  IN Vit_Descripcion VARCHAR(150), IN Vit_RendimientoLocal DOUBLE, IN Vit_RendimientoForaneo DOUBLE,
  IN Vit_RendimientoTotalForaneo DOUBLE, IN ID_Combustible INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_VehiculoTipo, 0);
  IF Vit_Descripcion IS NULL OR ID_VehiculoFamilia IS NULL THEN
    SELECT 1 AS Error, 'La descripcion y la familia son obligatorias' AS ErrorDesc, vId AS ID_VehiculoTipo; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_VehiculoTipo t WHERE t.Vit_Descripcion = Vit_Descripcion AND t.ID_VehiculoFamilia = ID_VehiculoFamilia
             AND t.ID_VehiculoTipo <> vId) THEN
    SELECT 1 AS Error, CONCAT('Ya existe el tipo ', Vit_Descripcion, ' en la familia') AS ErrorDesc, vId AS ID_VehiculoTipo; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_VehiculoTipo (Vit_Descripcion, ID_VehiculoFamilia) VALUES (Vit_Descripcion, ID_VehiculoFamilia);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_VehiculoTipo t SET t.Vit_Descripcion = Vit_Descripcion, t.ID_VehiculoFamilia = ID_VehiculoFamilia,
    t.Vit_RendimientoLocal = Vit_RendimientoLocal, t.Vit_RendimientoForaneo = Vit_RendimientoForaneo,
    t.Vit_RendimientoTotalForaneo = Vit_RendimientoTotalForaneo, t.ID_Combustible = ID_Combustible, t.ID_PersonaUsuario = ID_PersonaUsuario
  WHERE t.ID_VehiculoTipo = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_VehiculoTipo;
END //
DELIMITER ;

-- ViaComunicacion.CargaComboViaComunicacion: EXECUTE sp_MELVIFEN_ViaComunicacion
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ViaComunicacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ViaComunicacion()
BEGIN
  SELECT ID_ViaComunicacion, Via_Descripcion FROM MELVIFEN_ViaComunicacion ORDER BY Via_Descripcion;
END //
DELIMITER ;
