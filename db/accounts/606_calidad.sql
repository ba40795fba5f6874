-- Quality: clsMELVIFEN_Prc_Calidad (Prc_Clases.cs). Saves and executes return Error / ErrorDesc (+ the id).
-- An executed record (ID_Estatus 2) can be neither changed nor executed again.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_DevolucionInconformidadEnLinea;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_DevolucionInconformidadEnLinea(IN ID_Calidad_DevolucionInconformidadEnLinea INT, IN ID_OrdenProduccionTarima INT,
  IN Opt_Clave VARCHAR(50), IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN Cdl_Observaciones VARCHAR(1000))
BEGIN
  DECLARE vId INT DEFAULT ID_Calidad_DevolucionInconformidadEnLinea;
  IF EXISTS (SELECT 1 FROM MELVIFEN_Calidad_DevolucionInconformidadEnLinea c WHERE c.ID_Calidad_DevolucionInconformidadEnLinea = vId AND c.ID_Estatus = 2) THEN
    SELECT 1 AS Error, 'La devolución ya fue ejecutada.' AS ErrorDesc, vId AS ID_Calidad_DevolucionInconformidadEnLinea;
  ELSEIF vId IS NULL AND IFNULL(Opt_Clave, '') = '' AND ID_OrdenProduccionTarima IS NULL THEN
    SELECT 2 AS Error, 'Falta la tarima.' AS ErrorDesc, 0 AS ID_Calidad_DevolucionInconformidadEnLinea;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO MELVIFEN_Calidad_DevolucionInconformidadEnLinea (ID_OrdenProduccionTarima, Opt_Clave, ID_PersonaUsuario, Cdl_Observaciones)
      VALUES (ID_OrdenProduccionTarima, Opt_Clave, ID_PersonaUsuario, Cdl_Observaciones);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE MELVIFEN_Calidad_DevolucionInconformidadEnLinea c SET c.ID_OrdenProduccionTarima = IFNULL(ID_OrdenProduccionTarima, c.ID_OrdenProduccionTarima),
        c.Opt_Clave = IFNULL(Opt_Clave, c.Opt_Clave), c.Cdl_Observaciones = IFNULL(Cdl_Observaciones, c.Cdl_Observaciones)
      WHERE c.ID_Calidad_DevolucionInconformidadEnLinea = vId;
    END IF;
    SELECT 0 AS Error, 'Devolución guardada.' AS ErrorDesc, vId AS ID_Calidad_DevolucionInconformidadEnLinea;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet(IN ID_Calidad_DevolucionInconformidadEnLinea INT,
  IN ID_Calidad_DevolucionInconformidadEnLineaDet INT, IN ID_Producto INT, IN ID_Inconformidad INT, IN Cdd_Cantidad INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vEst INT DEFAULT NULL;
  SELECT c.ID_Estatus INTO vEst FROM MELVIFEN_Calidad_DevolucionInconformidadEnLinea c
  WHERE c.ID_Calidad_DevolucionInconformidadEnLinea = ID_Calidad_DevolucionInconformidadEnLinea;
  IF vEst IS NULL OR vEst = 2 THEN
    SELECT 1 AS Error, 'La devolución no existe o ya fue ejecutada.' AS ErrorDesc, 0 AS ID_Calidad_DevolucionInconformidadEnLineaDet;
  ELSEIF IFNULL(Cdd_Cantidad, 0) <= 0 OR IFNULL(ID_Inconformidad, 0) <= 0 THEN
    SELECT 2 AS Error, 'Faltan la inconformidad o la cantidad.' AS ErrorDesc, 0 AS ID_Calidad_DevolucionInconformidadEnLineaDet;
  ELSEIF ID_Calidad_DevolucionInconformidadEnLineaDet IS NULL THEN
    INSERT INTO MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet (ID_Calidad_DevolucionInconformidadEnLinea, ID_Producto, ID_Inconformidad, Cdd_Cantidad, ID_PersonaUsuario)
    VALUES (ID_Calidad_DevolucionInconformidadEnLinea, ID_Producto, ID_Inconformidad, Cdd_Cantidad, ID_PersonaUsuario);
    SELECT 0 AS Error, 'Detalle guardado.' AS ErrorDesc, LAST_INSERT_ID() AS ID_Calidad_DevolucionInconformidadEnLineaDet;
  ELSE
    UPDATE MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet d SET d.ID_Producto = IFNULL(ID_Producto, d.ID_Producto), d.ID_Inconformidad = ID_Inconformidad,
      d.Cdd_Cantidad = Cdd_Cantidad WHERE d.ID_Calidad_DevolucionInconformidadEnLineaDet = ID_Calidad_DevolucionInconformidadEnLineaDet;
    SELECT 0 AS Error, 'Detalle guardado.' AS ErrorDesc, ID_Calidad_DevolucionInconformidadEnLineaDet AS ID_Calidad_DevolucionInconformidadEnLineaDet;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaEjecuta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaEjecuta(IN ID_Calidad_DevolucionInconformidadEnLinea INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vEst INT DEFAULT NULL;
  SELECT c.ID_Estatus INTO vEst FROM MELVIFEN_Calidad_DevolucionInconformidadEnLinea c WHERE c.ID_Calidad_DevolucionInconformidadEnLinea = ID_Calidad_DevolucionInconformidadEnLinea;
  IF vEst IS NULL THEN
    SELECT 1 AS Error, 'No existe la devolución.' AS ErrorDesc;
  ELSEIF vEst = 2 THEN
    SELECT 2 AS Error, 'La devolución ya fue ejecutada.' AS ErrorDesc;
  ELSEIF NOT EXISTS (SELECT 1 FROM MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet d WHERE d.ID_Calidad_DevolucionInconformidadEnLinea = ID_Calidad_DevolucionInconformidadEnLinea) THEN
    SELECT 3 AS Error, 'La devolución no tiene detalle.' AS ErrorDesc;
  ELSE
    UPDATE MELVIFEN_Calidad_DevolucionInconformidadEnLinea c SET c.ID_Estatus = 2, c.Cdl_FechaEjecucion = NOW()
    WHERE c.ID_Calidad_DevolucionInconformidadEnLinea = ID_Calidad_DevolucionInconformidadEnLinea;
    SELECT 0 AS Error, 'Devolución ejecutada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaConsulta(IN ID_Calidad_DevolucionInconformidadEnLinea INT)
BEGIN
  SELECT c.*, (SELECT IFNULL(SUM(d.Cdd_Cantidad), 0) FROM MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet d
               WHERE d.ID_Calidad_DevolucionInconformidadEnLinea = c.ID_Calidad_DevolucionInconformidadEnLinea) AS Cantidad
  FROM MELVIFEN_Calidad_DevolucionInconformidadEnLinea c
  WHERE ID_Calidad_DevolucionInconformidadEnLinea IS NULL OR c.ID_Calidad_DevolucionInconformidadEnLinea = ID_Calidad_DevolucionInconformidadEnLinea
  ORDER BY c.ID_Calidad_DevolucionInconformidadEnLinea DESC;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaDetConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_DevolucionInconformidadEnLineaDetConsulta(IN ID_Calidad_DevolucionInconformidadEnLinea INT, IN ID_Calidad_DevolucionInconformidadEnLineaDet INT)
BEGIN
  SELECT d.* FROM MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet d
  WHERE d.ID_Calidad_DevolucionInconformidadEnLinea = ID_Calidad_DevolucionInconformidadEnLinea
    AND (ID_Calidad_DevolucionInconformidadEnLineaDet IS NULL OR d.ID_Calidad_DevolucionInconformidadEnLineaDet = ID_Calidad_DevolucionInconformidadEnLineaDet)
  ORDER BY d.ID_Calidad_DevolucionInconformidadEnLineaDet;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_RegistroDefectos;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_RegistroDefectos(IN ID_Calidad_RegistroDefectos INT, IN ID_Calidad_RegistroDefectosTipo INT, IN ID_Estatus INT,
  IN Opt_Clave VARCHAR(50), IN ID_CalidadEntidad INT, IN Crd_SinInconformidad INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vId INT DEFAULT ID_Calidad_RegistroDefectos;
  IF EXISTS (SELECT 1 FROM MELVIFEN_Calidad_RegistroDefectos r WHERE r.ID_Calidad_RegistroDefectos = vId AND r.ID_Estatus = 2) THEN
    SELECT 1 AS Error, 'El registro de defectos ya fue ejecutado.' AS ErrorDesc, vId AS ID_Calidad_RegistroDefectos;
  ELSEIF ID_Calidad_RegistroDefectosTipo IS NULL THEN
    SELECT 2 AS Error, 'Falta el tipo de registro.' AS ErrorDesc, 0 AS ID_Calidad_RegistroDefectos;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO MELVIFEN_Calidad_RegistroDefectos (ID_Calidad_RegistroDefectosTipo) VALUES (ID_Calidad_RegistroDefectosTipo);
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE MELVIFEN_Calidad_RegistroDefectos r SET r.ID_Calidad_RegistroDefectosTipo = ID_Calidad_RegistroDefectosTipo, r.Opt_Clave = Opt_Clave,
      r.ID_CalidadEntidad = ID_CalidadEntidad, r.Crd_SinInconformidad = IFNULL(Crd_SinInconformidad, 0), r.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE r.ID_Calidad_RegistroDefectos = vId;
    SELECT 0 AS Error, 'Registro de defectos guardado.' AS ErrorDesc, vId AS ID_Calidad_RegistroDefectos;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_RegistroDefectosDetalle;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_RegistroDefectosDetalle(IN ID_Calidad_RegistroDefectosDetalle INT, IN ID_Calidad_RegistroDefectos INT,
  IN ID_Inconformidad INT, IN ID_InconformidadGrado INT, IN Cdd_Cantidad INT, IN ID_PersonaAuxiliar INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vEst INT DEFAULT NULL;
  SELECT r.ID_Estatus INTO vEst FROM MELVIFEN_Calidad_RegistroDefectos r WHERE r.ID_Calidad_RegistroDefectos = ID_Calidad_RegistroDefectos;
  IF vEst IS NULL OR vEst = 2 THEN
    SELECT 1 AS Error, 'El registro de defectos no existe o ya fue ejecutado.' AS ErrorDesc, 0 AS ID_Calidad_RegistroDefectosDetalle;
  ELSEIF ID_Inconformidad IS NULL OR IFNULL(Cdd_Cantidad, 0) <= 0 THEN
    SELECT 2 AS Error, 'Faltan la inconformidad o la cantidad.' AS ErrorDesc, 0 AS ID_Calidad_RegistroDefectosDetalle;
  ELSEIF ID_Calidad_RegistroDefectosDetalle IS NULL THEN
    INSERT INTO MELVIFEN_Calidad_RegistroDefectosDetalle (ID_Calidad_RegistroDefectos, ID_Inconformidad, ID_InconformidadGrado, Cdd_Cantidad, ID_PersonaAuxiliar, ID_PersonaUsuario)
    VALUES (ID_Calidad_RegistroDefectos, ID_Inconformidad, ID_InconformidadGrado, Cdd_Cantidad, ID_PersonaAuxiliar, ID_PersonaUsuario);
    SELECT 0 AS Error, 'Defecto guardado.' AS ErrorDesc, LAST_INSERT_ID() AS ID_Calidad_RegistroDefectosDetalle;
  ELSE
    UPDATE MELVIFEN_Calidad_RegistroDefectosDetalle d SET d.ID_Inconformidad = ID_Inconformidad, d.ID_InconformidadGrado = ID_InconformidadGrado,
      d.Cdd_Cantidad = Cdd_Cantidad, d.ID_PersonaAuxiliar = ID_PersonaAuxiliar WHERE d.ID_Calidad_RegistroDefectosDetalle = ID_Calidad_RegistroDefectosDetalle;
    SELECT 0 AS Error, 'Defecto guardado.' AS ErrorDesc, ID_Calidad_RegistroDefectosDetalle AS ID_Calidad_RegistroDefectosDetalle;
  END IF;
END //
DELIMITER ;

-- Executing needs at least one defect unless the record says "without nonconformity".
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_RegistroDefectosEjecuta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_RegistroDefectosEjecuta(IN ID_Calidad_RegistroDefectos INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vEst INT DEFAULT NULL;
  DECLARE vSin INT DEFAULT 0;
  SELECT r.ID_Estatus, r.Crd_SinInconformidad INTO vEst, vSin FROM MELVIFEN_Calidad_RegistroDefectos r WHERE r.ID_Calidad_RegistroDefectos = ID_Calidad_RegistroDefectos;
  IF vEst IS NULL THEN
    SELECT 1 AS Error, 'No existe el registro de defectos.' AS ErrorDesc;
  ELSEIF vEst = 2 THEN
    SELECT 2 AS Error, 'El registro de defectos ya fue ejecutado.' AS ErrorDesc;
  ELSEIF vSin = 0 AND NOT EXISTS (SELECT 1 FROM MELVIFEN_Calidad_RegistroDefectosDetalle d WHERE d.ID_Calidad_RegistroDefectos = ID_Calidad_RegistroDefectos) THEN
    SELECT 3 AS Error, 'El registro no tiene defectos capturados.' AS ErrorDesc;
  ELSE
    UPDATE MELVIFEN_Calidad_RegistroDefectos r SET r.ID_Estatus = 2, r.Crd_FechaEjecucion = NOW() WHERE r.ID_Calidad_RegistroDefectos = ID_Calidad_RegistroDefectos;
    SELECT 0 AS Error, 'Registro de defectos ejecutado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_RegistroDefectosConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_RegistroDefectosConsulta(IN ID_Calidad_RegistroDefectos INT, IN ID_Calidad_RegistroDefectosTipo INT)
BEGIN
  SELECT r.*, (SELECT IFNULL(SUM(d.Cdd_Cantidad), 0) FROM MELVIFEN_Calidad_RegistroDefectosDetalle d
               WHERE d.ID_Calidad_RegistroDefectos = r.ID_Calidad_RegistroDefectos) AS Defectos
  FROM MELVIFEN_Calidad_RegistroDefectos r
  WHERE (ID_Calidad_RegistroDefectos IS NULL OR r.ID_Calidad_RegistroDefectos = ID_Calidad_RegistroDefectos)
    AND (ID_Calidad_RegistroDefectosTipo IS NULL OR r.ID_Calidad_RegistroDefectosTipo = ID_Calidad_RegistroDefectosTipo)
  ORDER BY r.ID_Calidad_RegistroDefectos DESC;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Calidad_RegistroDefectosDetalleConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Calidad_RegistroDefectosDetalleConsulta(IN ID_Calidad_RegistroDefectos INT, IN ID_Calidad_RegistroDefectosTipo INT, IN ID_Calidad_RegistroDefectosDetalle INT)
BEGIN
  SELECT d.* FROM MELVIFEN_Calidad_RegistroDefectosDetalle d
  WHERE d.ID_Calidad_RegistroDefectos = ID_Calidad_RegistroDefectos
    AND (ID_Calidad_RegistroDefectosDetalle IS NULL OR d.ID_Calidad_RegistroDefectosDetalle = ID_Calidad_RegistroDefectosDetalle)
  ORDER BY d.ID_Calidad_RegistroDefectosDetalle;
END //
DELIMITER ;
