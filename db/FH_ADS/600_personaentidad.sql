-- Organisations ("persona entidad"): clsFHL_Cat_PersonaEntidad. The account databases call these same procedures
-- (db/accounts/612_personaentidad.sql passes through), so the organisations live in FH_ADS.FHL_PersonaEntidad only.

-- Search: 0 / NULL = any; names by part; @ID_PersonaUsuario = the user's organisations; TipoBusqueda 1 = active only.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaEntidadConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEntidadConsulta(IN ID_PersonaEntidad INT, IN Pem_RazonSocial VARCHAR(150), IN Pem_Alias VARCHAR(100),
  IN Pem_RFC VARCHAR(20), IN Pem_Direccion VARCHAR(300), IN ID_Persona INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN TipoBusqueda INT, IN ID_AxClienteContable VARCHAR(50))
BEGIN
  SELECT e.* FROM FH_ADS.FHL_PersonaEntidad e
  WHERE (IFNULL(ID_PersonaEntidad, 0) <= 0 OR e.ID_PersonaEntidad = ID_PersonaEntidad)
    AND (Pem_RazonSocial IS NULL OR e.Pem_RazonSocial LIKE CONCAT('%', Pem_RazonSocial, '%'))
    AND (Pem_Alias IS NULL OR e.Pem_Alias LIKE CONCAT('%', Pem_Alias, '%'))
    AND (Pem_RFC IS NULL OR e.Pem_RFC = Pem_RFC)
    AND (Pem_Direccion IS NULL OR e.Pem_Direccion LIKE CONCAT('%', Pem_Direccion, '%'))
    AND (ID_PersonaUsuario IS NULL OR e.ID_PersonaEntidad IN
         (SELECT u.ID_PersonaEntidad FROM FH_ADS.FHL_PersonaEntidadUsuario u WHERE u.ID_PersonaUsuario = ID_PersonaUsuario))
    AND (ID_Estatus IS NULL OR e.ID_Estatus = ID_Estatus)
    AND (IFNULL(TipoBusqueda, 0) <> 1 OR e.ID_Estatus = 1)
    AND (ID_AxClienteContable IS NULL OR e.ID_AxClienteContable = ID_AxClienteContable)
  ORDER BY e.Pem_RazonSocial;
END //
DELIMITER ;

-- @Tipo 1 = the user's organisations, 2 = combo of active ones; no @Tipo = save (new when no id; razón social, RFC,
-- address and alias required; a repeated RFC is refused). Save returns Error, ErrorDesc, ID_PersonaEntidad.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaEntidad;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEntidad(IN Tipo INT, IN ID_PersonaEntidad INT, IN ID_Estatus INT, IN Pem_RazonSocial VARCHAR(150),
  IN Pem_RFC VARCHAR(20), IN Pem_Direccion VARCHAR(300), IN Pem_Alias VARCHAR(100), IN ID_AxClienteContable VARCHAR(50), IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vId INT DEFAULT ID_PersonaEntidad;
  IF Tipo = 1 THEN
    SELECT e.ID_PersonaEntidad, e.Pem_Alias, e.Pem_RazonSocial, e.Pem_BaseDatos FROM FH_ADS.FHL_PersonaEntidad e
    JOIN FH_ADS.FHL_PersonaEntidadUsuario u ON u.ID_PersonaEntidad = e.ID_PersonaEntidad
    WHERE u.ID_PersonaUsuario = ID_PersonaUsuario AND e.ID_Estatus = 1 ORDER BY e.Pem_Alias;
  ELSEIF Tipo = 2 THEN
    SELECT e.ID_PersonaEntidad, e.Pem_Alias FROM FH_ADS.FHL_PersonaEntidad e WHERE e.ID_Estatus = 1 ORDER BY e.Pem_Alias;
  ELSEIF IFNULL(Pem_RazonSocial, '') = '' OR IFNULL(Pem_RFC, '') = '' OR IFNULL(Pem_Direccion, '') = '' OR IFNULL(Pem_Alias, '') = '' THEN
    SELECT 1 AS Error, 'Faltan la razón social, el RFC, la dirección o el alias.' AS ErrorDesc, IFNULL(vId, 0) AS ID_PersonaEntidad;
  ELSEIF EXISTS (SELECT 1 FROM FH_ADS.FHL_PersonaEntidad e WHERE e.Pem_RFC = Pem_RFC AND e.ID_PersonaEntidad <> IFNULL(vId, 0)) THEN
    SELECT 2 AS Error, CONCAT('Ya existe una entidad con el RFC ', Pem_RFC, '.') AS ErrorDesc, IFNULL(vId, 0) AS ID_PersonaEntidad;
  ELSE
    IF vId IS NULL OR NOT EXISTS (SELECT 1 FROM FH_ADS.FHL_PersonaEntidad e WHERE e.ID_PersonaEntidad = vId) THEN
      SELECT IFNULL(vId, IFNULL(MAX(e.ID_PersonaEntidad), 0) + 1) INTO vId FROM FH_ADS.FHL_PersonaEntidad e;
      INSERT INTO FH_ADS.FHL_PersonaEntidad (ID_PersonaEntidad, Pem_Nombre) VALUES (vId, Pem_RazonSocial);
    END IF;
    UPDATE FH_ADS.FHL_PersonaEntidad e SET e.ID_Estatus = IFNULL(ID_Estatus, e.ID_Estatus), e.Pem_RazonSocial = Pem_RazonSocial,
      e.Pem_RFC = Pem_RFC, e.Pem_Direccion = Pem_Direccion, e.Pem_Alias = Pem_Alias, e.ID_AxClienteContable = ID_AxClienteContable
    WHERE e.ID_PersonaEntidad = vId;
    SELECT 0 AS Error, 'Entidad guardada.' AS ErrorDesc, vId AS ID_PersonaEntidad;
  END IF;
END //
DELIMITER ;

-- Options switched on for an organisation (and CEDIS); @ID_OpcionConfiguracion NULL = all of them.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaEntidadOpcionConfiguracionConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEntidadOpcionConfiguracionConsulta(IN ID_PersonaEntidad INT, IN ID_Cedis INT, IN TipoBusqueda INT, IN ID_OpcionConfiguracion INT)
BEGIN
  SELECT o.* FROM FH_ADS.FHL_PersonaEntidadOpcionConfiguracion o
  WHERE (ID_PersonaEntidad IS NULL OR o.ID_PersonaEntidad = ID_PersonaEntidad)
    AND (ID_Cedis IS NULL OR o.ID_Cedis = ID_Cedis)
    AND (IFNULL(ID_OpcionConfiguracion, 0) <= 0 OR o.ID_OpcionConfiguracion = ID_OpcionConfiguracion)
    AND (IFNULL(TipoBusqueda, 0) <> 1 OR o.ID_Estatus = 1)
  ORDER BY o.ID_OpcionConfiguracion;
END //
DELIMITER ;

-- GuardaOpcionPorCedis: switches an option on (or to @ID_Estatus) for the organisation and CEDIS.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaEntidadOpcionConfiguracion;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEntidadOpcionConfiguracion(IN ID_OpcionConfiguracion INT, IN ID_PersonaEntidad INT, IN ID_Cedis INT,
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN DevuelveSet INT)
BEGIN
  IF ID_OpcionConfiguracion IS NULL OR ID_PersonaEntidad IS NULL THEN
    SELECT 1 AS Error, 'Faltan la opción o la entidad.' AS ErrorDesc;
  ELSE
    INSERT INTO FH_ADS.FHL_PersonaEntidadOpcionConfiguracion (ID_OpcionConfiguracion, ID_PersonaEntidad, ID_Cedis, ID_Estatus, ID_PersonaUsuario)
    VALUES (ID_OpcionConfiguracion, ID_PersonaEntidad, IFNULL(ID_Cedis, 0), IFNULL(ID_Estatus, 1), ID_PersonaUsuario)
    ON DUPLICATE KEY UPDATE ID_Estatus = IFNULL(VALUES(ID_Estatus), 1), ID_PersonaUsuario = VALUES(ID_PersonaUsuario);
    SELECT 0 AS Error, 'Opción guardada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;
