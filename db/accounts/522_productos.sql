-- Product catalogs (clsMELVIFEN_Cat_ProductoEntidadNegocio, _ProductoFamilia, _ProductoKit,
-- Wms_Classes.clsMELVIFEN_Cat_ProductoNegocio, _ProductoPresentacion, _ProductoTipo). Every account database.

-- ProductoEntidadNegocio: EXECUTE sp_MELVIFEN_ProductoEntidadNegocio @tipo=n, ...
--   tipo 0: @Busqueda (part of the product key or description) or @ID_ProductoEntidadNegocio (one row);
--   tipo 2: the rows of @ID_Producto (and of @ID_EntidadNegocio when > 0), narrowed by @Busqueda;
--   tipo 1: save (@ID_ProductoEntidadNegocio 0 = new); refuses a missing product or entity and a second
--           row for the same product and entity. Result: Error, ErrorDesc, ID_ProductoEntidadNegocio.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoEntidadNegocio;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoEntidadNegocio(IN tipo INT, IN ID_ProductoEntidadNegocio INT,
  IN ID_PersonaUsuario INT, IN ID_Producto INT, IN ID_EntidadNegocio INT, IN ID_UnidadMedida INT, IN ID_Estatus INT,
  IN ID_ProductoPresentacion INT, IN PrEnt_CantidadPorPresentacion INT, IN PrEnt_CantidadPorCaja DOUBLE,
  IN PrEnt_CantidadPorPallet DOUBLE, IN PrEnt_CantidadCajaPorPallet INT, IN PrEnt_CantidadFacturacion INT,
  IN PrEnt_PalletID INT, IN PrEnt_CARTONID INT, IN Busqueda VARCHAR(250))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ProductoEntidadNegocio, 0);
  DECLARE vBus VARCHAR(250) DEFAULT TRIM(IFNULL(Busqueda, ''));
  IF tipo IN (0, 2) THEN
    SELECT pe.*, p.Prd_ClaveProducto, p.Prd_Descripcion
    FROM MELVIFEN_ProductoEntidadNegocio pe LEFT JOIN FHL_Producto p ON p.ID_Producto = pe.ID_Producto
    WHERE (vId = 0 OR pe.ID_ProductoEntidadNegocio = vId)
      AND (tipo = 0 OR pe.ID_Producto = ID_Producto)
      AND (tipo = 0 OR IFNULL(ID_EntidadNegocio, 0) = 0 OR pe.ID_EntidadNegocio = ID_EntidadNegocio)
      AND (vBus = '' OR p.Prd_ClaveProducto LIKE CONCAT('%', vBus, '%') OR p.Prd_Descripcion LIKE CONCAT('%', vBus, '%'))
    ORDER BY p.Prd_ClaveProducto, pe.ID_EntidadNegocio;
    LEAVE proc;
  END IF;
  IF IFNULL(ID_Producto, 0) = 0 OR IFNULL(ID_EntidadNegocio, 0) = 0 THEN
    SELECT 1 AS Error, 'El producto y la entidad de negocio son obligatorios' AS ErrorDesc, vId AS ID_ProductoEntidadNegocio; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_ProductoEntidadNegocio pe WHERE pe.ID_Producto = ID_Producto
             AND pe.ID_EntidadNegocio = ID_EntidadNegocio AND pe.ID_ProductoEntidadNegocio <> vId) THEN
    SELECT 1 AS Error, 'El producto ya tiene datos para esa entidad de negocio' AS ErrorDesc, vId AS ID_ProductoEntidadNegocio; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_ProductoEntidadNegocio (ID_Producto, ID_EntidadNegocio) VALUES (ID_Producto, ID_EntidadNegocio);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_ProductoEntidadNegocio pe SET pe.ID_Producto = ID_Producto, pe.ID_EntidadNegocio = ID_EntidadNegocio,
    pe.ID_UnidadMedida = ID_UnidadMedida, pe.ID_Estatus = IF(IFNULL(ID_Estatus, 0) = 0, 1, ID_Estatus),
    pe.ID_ProductoPresentacion = ID_ProductoPresentacion, pe.PrEnt_CantidadPorPresentacion = PrEnt_CantidadPorPresentacion,
    pe.PrEnt_CantidadPorCaja = PrEnt_CantidadPorCaja, pe.PrEnt_CantidadPorPallet = PrEnt_CantidadPorPallet,
    pe.PrEnt_CantidadCajaPorPallet = PrEnt_CantidadCajaPorPallet, pe.PrEnt_CantidadFacturacion = PrEnt_CantidadFacturacion,
    pe.PrEnt_PalletID = PrEnt_PalletID, pe.PrEnt_CARTONID = PrEnt_CARTONID, pe.ID_PersonaUsuario = ID_PersonaUsuario
  WHERE pe.ID_ProductoEntidadNegocio = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_ProductoEntidadNegocio;
END //
DELIMITER ;

-- ProductoFamilia: sp_MELVIFEN_ConsultaCatProductoFamilia <ID_ProductoFamilia>,'<Fam_Descripcion>',<ID_PersonaUsuario>,<TipoBusqueda>
-- id 0 = any, description = part of it ('' = any); TipoBusqueda 1 = combo (active only: ID, description).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatProductoFamilia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatProductoFamilia(IN ID_ProductoFamilia INT, IN Fam_Descripcion VARCHAR(150),
  IN ID_PersonaUsuario INT, IN TipoBusqueda INT)
BEGIN
  IF TipoBusqueda = 1 THEN
    SELECT f.ID_ProductoFamilia, f.Fam_Descripcion FROM MELVIFEN_ProductoFamilia f WHERE f.ID_Estatus = 1 ORDER BY f.Fam_Descripcion;
  ELSE
    SELECT f.ID_ProductoFamilia, f.Fam_Descripcion, f.ID_Estatus, f.ID_PersonaUsuario, f.Fam_FechaRegistro
    FROM MELVIFEN_ProductoFamilia f
    WHERE (IFNULL(ID_ProductoFamilia, 0) = 0 OR f.ID_ProductoFamilia = ID_ProductoFamilia)
      AND (IFNULL(Fam_Descripcion, '') = '' OR f.Fam_Descripcion LIKE CONCAT('%', Fam_Descripcion, '%'))
    ORDER BY f.Fam_Descripcion;
  END IF;
END //
DELIMITER ;

-- ProductoFamilia.GuardaFamilia: EXEC sp_MELVIFEN_ProductoFamilia @ID_ProductoFamilia=n|NULL [,@ID_PersonaUsuario]
--   [,@ID_Estatus] [,@Fam_Descripcion]. NULL id = new; refuses a new family without description and a repeated one.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoFamilia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoFamilia(IN ID_ProductoFamilia INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN Fam_Descripcion VARCHAR(150))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ProductoFamilia, 0);
  IF vId = 0 AND IFNULL(Fam_Descripcion, '') = '' THEN
    SELECT 1 AS Error, 'La descripcion de la familia es obligatoria' AS ErrorDesc; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_ProductoFamilia f WHERE f.Fam_Descripcion = Fam_Descripcion AND f.ID_ProductoFamilia <> vId) THEN
    SELECT 1 AS Error, CONCAT('Ya existe la familia ', Fam_Descripcion) AS ErrorDesc; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_ProductoFamilia (Fam_Descripcion, ID_Estatus, ID_PersonaUsuario)
    VALUES (Fam_Descripcion, IFNULL(ID_Estatus, 1), ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_ProductoFamilia f SET f.Fam_Descripcion = IFNULL(Fam_Descripcion, f.Fam_Descripcion),
      f.ID_Estatus = IFNULL(ID_Estatus, f.ID_Estatus), f.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, f.ID_PersonaUsuario)
    WHERE f.ID_ProductoFamilia = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_ProductoFamilia;
END //
DELIMITER ;

-- ProductoKit.CargaProductoComponente: @ID_ProductoKit, @ID_ProductoComponente, @Prd_ClaveProducto, @ID_PersonaUsuario, @TipoBusqueda
--   TipoBusqueda 0: the kit's components (narrowed by component id / part of the key);
--   TipoBusqueda 1: the products that can be added to the kit (by part of the key), the kit itself excluded.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoComponente;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoComponente(IN ID_ProductoKit INT, IN ID_ProductoComponente INT,
  IN Prd_ClaveProducto VARCHAR(50), IN ID_PersonaUsuario INT, IN TipoBusqueda INT)
BEGIN
  DECLARE vClave VARCHAR(50) DEFAULT TRIM(IFNULL(Prd_ClaveProducto, ''));
  IF IFNULL(TipoBusqueda, 0) = 1 THEN
    SELECT p.ID_Producto AS ID_ProductoComponente, p.Prd_ClaveProducto, p.Prd_Descripcion
    FROM FHL_Producto p
    WHERE p.ID_Producto <> IFNULL(ID_ProductoKit, 0) AND (vClave = '' OR p.Prd_ClaveProducto LIKE CONCAT('%', vClave, '%'))
    ORDER BY p.Prd_ClaveProducto;
  ELSE
    SELECT k.ID_ProductoKit, k.ID_ProductoComponente, k.Prk_Cantidad, p.Prd_ClaveProducto, p.Prd_Descripcion
    FROM MELVIFEN_ProductoKit k LEFT JOIN FHL_Producto p ON p.ID_Producto = k.ID_ProductoComponente
    WHERE k.ID_ProductoKit = ID_ProductoKit
      AND (IFNULL(ID_ProductoComponente, 0) = 0 OR k.ID_ProductoComponente = ID_ProductoComponente)
      AND (vClave = '' OR p.Prd_ClaveProducto LIKE CONCAT('%', vClave, '%'))
    ORDER BY p.Prd_ClaveProducto;
  END IF;
END //
DELIMITER ;

-- ProductoKit.ProductoKit: sp_MELVIFEN_ProductoKit <kit>,<component>,<quantity>,<user>,<TipoBusqueda>
--   TipoBusqueda 2 = take the component out of the kit; otherwise put it in (or change its quantity).
--   Refuses an unknown product, a kit made of itself and a quantity <= 0. Result: Error, ErrorDesc.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoKit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoKit(IN ID_ProductoKit INT, IN ID_ProductoComponente INT, IN Prk_Cantidad DOUBLE,
  IN ID_PersonaUsuario INT, IN TipoBusqueda INT)
proc: BEGIN
  IF TipoBusqueda = 2 THEN
    DELETE FROM MELVIFEN_ProductoKit WHERE MELVIFEN_ProductoKit.ID_ProductoKit = ID_ProductoKit
      AND MELVIFEN_ProductoKit.ID_ProductoComponente = ID_ProductoComponente;
    SELECT 0 AS Error, '' AS ErrorDesc; LEAVE proc;
  END IF;
  IF (SELECT COUNT(*) FROM FHL_Producto p WHERE p.ID_Producto IN (ID_ProductoKit, ID_ProductoComponente)) < 2 THEN
    SELECT 1 AS Error, 'El kit y el componente deben ser productos distintos y existentes' AS ErrorDesc; LEAVE proc;
  END IF;
  IF IFNULL(Prk_Cantidad, 0) <= 0 THEN
    SELECT 1 AS Error, 'La cantidad debe ser mayor que cero' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_ProductoKit (ID_ProductoKit, ID_ProductoComponente, Prk_Cantidad, ID_PersonaUsuario)
  VALUES (ID_ProductoKit, ID_ProductoComponente, Prk_Cantidad, ID_PersonaUsuario)
  ON DUPLICATE KEY UPDATE Prk_Cantidad = VALUES(Prk_Cantidad), ID_PersonaUsuario = VALUES(ID_PersonaUsuario);
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- ProductoKit.CargaDatos: EXEC sp_MELVIFEN_ProductoKitConsulta : the kits with their number of components.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoKitConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoKitConsulta()
BEGIN
  SELECT k.ID_ProductoKit, p.Prd_ClaveProducto, p.Prd_Descripcion, CAST(COUNT(*) AS SIGNED) AS Componentes,
         f.ID_ProductoKitPadre
  FROM MELVIFEN_ProductoKit k LEFT JOIN FHL_Producto p ON p.ID_Producto = k.ID_ProductoKit
  LEFT JOIN MELVIFEN_ProductoKitFamilia f ON f.ID_ProductoKitComponente = k.ID_ProductoKit
  GROUP BY k.ID_ProductoKit, p.Prd_ClaveProducto, p.Prd_Descripcion, f.ID_ProductoKitPadre
  ORDER BY p.Prd_ClaveProducto;
END //
DELIMITER ;

-- ProductoKit.ProductoKit_ProductoKitFamilia: @ID_ProductoKitComponente=<kit>|NULL, @ID_ProductoKitPadre=n|NULL,
--   @ID_PersonaUsuario=n|NULL : puts a kit under a parent kit. Refuses a missing kit or parent, or the kit itself.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoKit_ProductoKitFamilia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoKit_ProductoKitFamilia(IN ID_ProductoKitComponente INT, IN ID_ProductoKitPadre INT,
  IN ID_PersonaUsuario INT)
proc: BEGIN
  IF ID_ProductoKitComponente IS NULL OR ID_ProductoKitPadre IS NULL OR ID_ProductoKitComponente = ID_ProductoKitPadre THEN
    SELECT 1 AS Error, 'Indique el kit y un kit padre distinto' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_ProductoKitFamilia (ID_ProductoKitComponente, ID_ProductoKitPadre, ID_PersonaUsuario)
  VALUES (ID_ProductoKitComponente, ID_ProductoKitPadre, ID_PersonaUsuario)
  ON DUPLICATE KEY UPDATE ID_ProductoKitPadre = VALUES(ID_ProductoKitPadre), ID_PersonaUsuario = VALUES(ID_PersonaUsuario);
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- ProductoNegocio.Consulta: EXEC sp_MELVIFEN_ProductoNegocio_Consulta : the active lines of business (the combo binds Pdn_Nombre).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoNegocio_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoNegocio_Consulta()
BEGIN
  SELECT ID_ProductoNegocio, Prn_Descripcion AS Pdn_Nombre FROM MELVIFEN_ProductoNegocio WHERE ID_Estatus = 1 ORDER BY Prn_Descripcion;
END //
DELIMITER ;

-- ProductoPresentacion: tipo 0 combo (@ID_PersonaUsuario); tipo 1 search (@ID_ProductoPresentacion 0 = any,
-- @Pps_Descripcion part of it); tipo 2 save (@ID_ProductoPresentacion 0 = new). The save answers one row,
-- DescripcionError: '' = saved, otherwise why not (blank or repeated description).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoPresentacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoPresentacion(IN tipo INT, IN ID_ProductoPresentacion INT, IN ID_PersonaUsuario INT,
  IN Pps_Descripcion VARCHAR(150))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ProductoPresentacion, 0);
  DECLARE vDes VARCHAR(150) DEFAULT TRIM(IFNULL(Pps_Descripcion, ''));
  IF tipo = 0 THEN
    SELECT p.ID_ProductoPresentacion, p.Pps_Descripcion FROM MELVIFEN_ProductoPresentacion p ORDER BY p.Pps_Descripcion;
  ELSEIF tipo = 1 THEN
    SELECT p.ID_ProductoPresentacion, p.ID_PersonaUsuario, p.Pps_Descripcion, p.Pps_FechaRegistro
    FROM MELVIFEN_ProductoPresentacion p
    WHERE (vId = 0 OR p.ID_ProductoPresentacion = vId) AND (vDes = '' OR p.Pps_Descripcion LIKE CONCAT('%', vDes, '%'))
    ORDER BY p.Pps_Descripcion;
  ELSE
    IF vDes = '' THEN SELECT 'La descripcion es obligatoria' AS DescripcionError; LEAVE proc; END IF;
    IF EXISTS (SELECT 1 FROM MELVIFEN_ProductoPresentacion p WHERE p.Pps_Descripcion = vDes AND p.ID_ProductoPresentacion <> vId) THEN
      SELECT CONCAT('Ya existe la presentacion ', vDes) AS DescripcionError; LEAVE proc;
    END IF;
    IF vId = 0 THEN
      INSERT INTO MELVIFEN_ProductoPresentacion (Pps_Descripcion, ID_PersonaUsuario) VALUES (vDes, IFNULL(ID_PersonaUsuario, 0));
    ELSE
      UPDATE MELVIFEN_ProductoPresentacion p SET p.Pps_Descripcion = vDes, p.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, 0)
      WHERE p.ID_ProductoPresentacion = vId;
    END IF;
    SELECT '' AS DescripcionError;
  END IF;
END //
DELIMITER ;

-- ProductoTipo: same shape as ProductoPresentacion (tipo 0 combo, 1 search, 2 save with DescripcionError).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoTipo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoTipo(IN tipo INT, IN ID_ProductoTipo INT, IN ID_PersonaUsuario INT,
  IN Pit_Descripcion VARCHAR(150))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ProductoTipo, 0);
  DECLARE vDes VARCHAR(150) DEFAULT TRIM(IFNULL(Pit_Descripcion, ''));
  IF tipo = 0 THEN
    SELECT t.ID_ProductoTipo, t.Pit_Descripcion FROM MELVIFEN_ProductoTipo t ORDER BY t.Pit_Descripcion;
  ELSEIF tipo = 1 THEN
    SELECT t.ID_ProductoTipo, t.ID_PersonaUsuario, t.Pit_Descripcion, t.Pit_FechaRegistro
    FROM MELVIFEN_ProductoTipo t
    WHERE (vId = 0 OR t.ID_ProductoTipo = vId) AND (vDes = '' OR t.Pit_Descripcion LIKE CONCAT('%', vDes, '%'))
    ORDER BY t.Pit_Descripcion;
  ELSE
    IF vDes = '' THEN SELECT 'La descripcion es obligatoria' AS DescripcionError; LEAVE proc; END IF;
    IF EXISTS (SELECT 1 FROM MELVIFEN_ProductoTipo t WHERE t.Pit_Descripcion = vDes AND t.ID_ProductoTipo <> vId) THEN
      SELECT CONCAT('Ya existe el tipo ', vDes) AS DescripcionError; LEAVE proc;
    END IF;
    IF vId = 0 THEN
      INSERT INTO MELVIFEN_ProductoTipo (Pit_Descripcion, ID_PersonaUsuario) VALUES (vDes, IFNULL(ID_PersonaUsuario, 0));
    ELSE
      UPDATE MELVIFEN_ProductoTipo t SET t.Pit_Descripcion = vDes, t.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, 0)
      WHERE t.ID_ProductoTipo = vId;
    END IF;
    SELECT '' AS DescripcionError;
  END IF;
END //
DELIMITER ;
