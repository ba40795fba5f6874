-- Catalogs Es to Ex: clsMELVIFEN_Cat_EstacionProduccion, _EstacionProduccionPersona,
-- _EstacionProduccionPosicion, _Estado, _EstadoCivil, _Estados, _Estatus, _EstatusTipo, _Examen and
-- Wms_Classes.clsMELVIFEN_Cat_EntidadCuentaContable. Conventions as in 500_catalogos_c.sql.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_EstacionProduccionConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EstacionProduccionConsulta(
  IN ID_EstacionProduccion INT, IN ID_LineaProduccion INT, IN Esp_Clave VARCHAR(50), IN Esp_Descripcion VARCHAR(150))
BEGIN
  DECLARE vClave VARCHAR(50) DEFAULT NULLIF(TRIM(Esp_Clave), '');
  DECLARE vDesc VARCHAR(150) DEFAULT NULLIF(TRIM(Esp_Descripcion), '');
  SELECT s.ID_EstacionProduccion, s.ID_LineaProduccion, s.Esp_Clave, s.Esp_Descripcion, s.ID_Estatus, s.ID_PersonaUsuario, s.Esp_FechaRegistro
  FROM MELVIFEN_EstacionProduccion s
  WHERE (IFNULL(ID_EstacionProduccion, 0) <= 0 OR s.ID_EstacionProduccion = ID_EstacionProduccion)
    AND (IFNULL(ID_LineaProduccion, 0) <= 0 OR s.ID_LineaProduccion = ID_LineaProduccion)
    AND (vClave IS NULL OR s.Esp_Clave LIKE CONCAT('%', vClave, '%'))
    AND (vDesc IS NULL OR s.Esp_Descripcion LIKE CONCAT('%', vDesc, '%'))
  ORDER BY s.Esp_Clave;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EstacionProduccion.Guarda: ID 0 = new; the key is required and unique. Read: last
-- table, Error.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EstacionProduccion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EstacionProduccion(
  IN ID_EstacionProduccion INT, IN ID_LineaProduccion INT, IN ID_PersonaUsuario INT, IN Esp_Clave VARCHAR(50), IN Esp_Descripcion VARCHAR(150))
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_EstacionProduccion, 0) > 0, ID_EstacionProduccion, NULL);
  DECLARE vClave VARCHAR(50) DEFAULT NULLIF(TRIM(Esp_Clave), '');
  IF vClave IS NULL AND vId IS NULL THEN
    SELECT 1 AS Error, 'La clave de la estación es obligatoria.' AS ErrorDesc, vId AS ID_EstacionProduccion;
  ELSEIF vClave IS NOT NULL AND EXISTS (SELECT 1 FROM MELVIFEN_EstacionProduccion s WHERE s.Esp_Clave = vClave AND s.ID_EstacionProduccion <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('La estación ', vClave, ' ya existe.') AS ErrorDesc, vId AS ID_EstacionProduccion;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_EstacionProduccion (ID_LineaProduccion, Esp_Clave, Esp_Descripcion, ID_PersonaUsuario)
    VALUES (ID_LineaProduccion, vClave, NULLIF(TRIM(Esp_Descripcion), ''), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Estación guardada.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_EstacionProduccion;
  ELSE
    UPDATE MELVIFEN_EstacionProduccion s SET s.ID_LineaProduccion = IFNULL(ID_LineaProduccion, s.ID_LineaProduccion),
      s.Esp_Clave = IFNULL(vClave, s.Esp_Clave), s.Esp_Descripcion = IFNULL(NULLIF(TRIM(Esp_Descripcion), ''), s.Esp_Descripcion),
      s.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, s.ID_PersonaUsuario)
    WHERE s.ID_EstacionProduccion = vId;
    SELECT 0 AS Error, 'Estación guardada.' AS ErrorDesc, vId AS ID_EstacionProduccion;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EstacionProduccionPersona: @tipo 0 assign (ID 0 = new; station and person required;
-- a person holds one active assignment), 1 load (0 = any for each ID), 2 transfer (moves the person's
-- active assignment to @ID_EstacionProduccion, marked as a transfer). @Epp_FechaAsignacion comes as the
-- caller's text: 'yyyyMMdd HH:mm[:ss]', 'dd/MM/yyyy[ HH:mm[:ss]]' or 'yyyy-MM-dd ...'; '' = now.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EstacionProduccionPersona;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EstacionProduccionPersona(
  IN tipo INT, IN ID_EstacionProduccionPersona INT, IN ID_EstacionProduccion INT, IN ID_Persona INT,
  IN ID_PersonaUsuario INT, IN ID_EstacionProduccionPosicion INT, IN ID_Estatus INT,
  IN Epp_FechaAsignacion VARCHAR(30), IN Es_Transferencia INT)
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_EstacionProduccionPersona, 0) > 0, ID_EstacionProduccionPersona, NULL);
  DECLARE vTxt VARCHAR(30) DEFAULT NULLIF(TRIM(Epp_FechaAsignacion), '');
  DECLARE vFecha DATETIME DEFAULT COALESCE(
    STR_TO_DATE(vTxt, '%Y%m%d %H:%i:%s'), STR_TO_DATE(vTxt, '%Y%m%d %H:%i'), STR_TO_DATE(vTxt, '%d/%m/%Y %H:%i:%s'),
    STR_TO_DATE(vTxt, '%d/%m/%Y %H:%i'), STR_TO_DATE(vTxt, '%d/%m/%Y'), STR_TO_DATE(vTxt, '%Y-%m-%d %H:%i:%s'),
    STR_TO_DATE(vTxt, '%Y-%m-%d'), NOW());
  IF IFNULL(tipo, 0) = 1 THEN
    SELECT p.ID_EstacionProduccionPersona, p.ID_EstacionProduccion, s.Esp_Clave, s.Esp_Descripcion, p.ID_Persona,
           p.ID_EstacionProduccionPosicion, o.Epo_Descripcion, p.ID_Estatus, p.Epp_FechaAsignacion, p.Epp_EsTransferencia,
           p.ID_PersonaUsuario, p.Epp_FechaRegistro
    FROM MELVIFEN_EstacionProduccionPersona p
    JOIN MELVIFEN_EstacionProduccion s ON s.ID_EstacionProduccion = p.ID_EstacionProduccion
    LEFT JOIN MELVIFEN_EstacionProduccionPosicion o ON o.ID_EstacionProduccionPosicion = p.ID_EstacionProduccionPosicion
    WHERE (vId IS NULL OR p.ID_EstacionProduccionPersona = vId)
      AND (IFNULL(ID_EstacionProduccion, 0) <= 0 OR p.ID_EstacionProduccion = ID_EstacionProduccion)
      AND (IFNULL(ID_Persona, 0) <= 0 OR p.ID_Persona = ID_Persona)
      AND (IFNULL(ID_EstacionProduccionPosicion, 0) <= 0 OR p.ID_EstacionProduccionPosicion = ID_EstacionProduccionPosicion)
      AND (IFNULL(ID_Estatus, 0) <= 0 OR p.ID_Estatus = ID_Estatus)
    ORDER BY p.ID_EstacionProduccionPersona;
  ELSEIF NOT EXISTS (SELECT 1 FROM MELVIFEN_EstacionProduccion s WHERE s.ID_EstacionProduccion = ID_EstacionProduccion) OR IFNULL(ID_Persona, 0) <= 0 THEN
    SELECT 1 AS Error, 'La estación y la persona son obligatorias.' AS ErrorDesc, vId AS ID_EstacionProduccionPersona;
  ELSEIF tipo = 2 THEN
    IF vId IS NULL THEN
      SELECT MAX(p.ID_EstacionProduccionPersona) INTO vId FROM MELVIFEN_EstacionProduccionPersona p WHERE p.ID_Persona = ID_Persona AND p.ID_Estatus = 1;
    END IF;
    IF vId IS NULL THEN
      SELECT 1 AS Error, 'La persona no tiene una estación asignada.' AS ErrorDesc, vId AS ID_EstacionProduccionPersona;
    ELSE
      UPDATE MELVIFEN_EstacionProduccionPersona p SET p.ID_EstacionProduccion = ID_EstacionProduccion,
        p.ID_EstacionProduccionPosicion = IFNULL(NULLIF(ID_EstacionProduccionPosicion, 0), p.ID_EstacionProduccionPosicion),
        p.Epp_FechaAsignacion = vFecha, p.Epp_EsTransferencia = 1, p.ID_PersonaUsuario = ID_PersonaUsuario
      WHERE p.ID_EstacionProduccionPersona = vId;
      SELECT 0 AS Error, 'Persona transferida.' AS ErrorDesc, vId AS ID_EstacionProduccionPersona;
    END IF;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_EstacionProduccionPersona p WHERE p.ID_Persona = ID_Persona AND p.ID_Estatus = 1
                   AND p.ID_EstacionProduccionPersona <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, 'La persona ya está asignada a una estación.' AS ErrorDesc, vId AS ID_EstacionProduccionPersona;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_EstacionProduccionPersona (ID_EstacionProduccion, ID_Persona, ID_EstacionProduccionPosicion, ID_Estatus,
      Epp_FechaAsignacion, Epp_EsTransferencia, ID_PersonaUsuario)
    VALUES (ID_EstacionProduccion, ID_Persona, NULLIF(ID_EstacionProduccionPosicion, 0), IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1),
      vFecha, IFNULL(Es_Transferencia, 0), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Persona asignada.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_EstacionProduccionPersona;
  ELSE
    UPDATE MELVIFEN_EstacionProduccionPersona p SET p.ID_EstacionProduccion = ID_EstacionProduccion, p.ID_Persona = ID_Persona,
      p.ID_EstacionProduccionPosicion = NULLIF(ID_EstacionProduccionPosicion, 0),
      p.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, p.ID_Estatus), p.Epp_FechaAsignacion = vFecha,
      p.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE p.ID_EstacionProduccionPersona = vId;
    SELECT 0 AS Error, 'Persona asignada.' AS ErrorDesc, vId AS ID_EstacionProduccionPersona;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_EstacionProduccionPosicion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EstacionProduccionPosicion(IN tipo INT)
BEGIN
  SELECT o.ID_EstacionProduccionPosicion, o.Epo_Descripcion FROM MELVIFEN_EstacionProduccionPosicion o
  WHERE o.ID_Estatus = 1 ORDER BY o.Epo_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estado.CargaEstado / CargaEstadoCiudad: state, country ('' = any), description (part of
-- the city's description or the state's name), city (part), TipoBusqueda, user. One row per state and city.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEstado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEstado(
  IN ID_Estado INT, IN ID_Pais VARCHAR(10), IN Ciu_Descripcion VARCHAR(250), IN Ciu_Ciudad VARCHAR(150), IN TipoBusqueda INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vPais VARCHAR(10) DEFAULT NULLIF(TRIM(ID_Pais), '');
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(Ciu_Descripcion), '');
  DECLARE vCiu VARCHAR(150) DEFAULT NULLIF(TRIM(Ciu_Ciudad), '');
  SELECT e.ID_Estado, e.ID_Pais, e.Edo_Descripcion, c.ID_Ciudad, c.Ciu_Ciudad, c.Ciu_Descripcion
  FROM MELVIFEN_Estado e LEFT JOIN MELVIFEN_Ciudad c ON c.ID_Estado = e.ID_Estado
  WHERE (IFNULL(ID_Estado, 0) <= 0 OR e.ID_Estado = ID_Estado)
    AND (vPais IS NULL OR e.ID_Pais = vPais)
    AND (vDesc IS NULL OR c.Ciu_Descripcion LIKE CONCAT('%', vDesc, '%') OR e.Edo_Descripcion LIKE CONCAT('%', vDesc, '%'))
    AND (vCiu IS NULL OR c.Ciu_Ciudad LIKE CONCAT('%', vCiu, '%'))
  ORDER BY e.Edo_Descripcion, c.Ciu_Ciudad;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estado.EstadoContenidoEnTabulador: the same rows, only for the states a rate table
-- covers (Edo_EnTabulador = 1).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EstadoContenidoEnTabulador;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EstadoContenidoEnTabulador(
  IN ID_Estado INT, IN ID_Pais VARCHAR(10), IN Ciu_Descripcion VARCHAR(250), IN Ciu_Ciudad VARCHAR(150), IN TipoBusqueda INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vPais VARCHAR(10) DEFAULT NULLIF(TRIM(ID_Pais), '');
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(Ciu_Descripcion), '');
  DECLARE vCiu VARCHAR(150) DEFAULT NULLIF(TRIM(Ciu_Ciudad), '');
  SELECT e.ID_Estado, e.ID_Pais, e.Edo_Descripcion, c.ID_Ciudad, c.Ciu_Ciudad, c.Ciu_Descripcion
  FROM MELVIFEN_Estado e LEFT JOIN MELVIFEN_Ciudad c ON c.ID_Estado = e.ID_Estado
  WHERE e.Edo_EnTabulador = 1
    AND (IFNULL(ID_Estado, 0) <= 0 OR e.ID_Estado = ID_Estado)
    AND (vPais IS NULL OR e.ID_Pais = vPais)
    AND (vDesc IS NULL OR c.Ciu_Descripcion LIKE CONCAT('%', vDesc, '%') OR e.Edo_Descripcion LIKE CONCAT('%', vDesc, '%'))
    AND (vCiu IS NULL OR c.Ciu_Ciudad LIKE CONCAT('%', vCiu, '%'))
  ORDER BY e.Edo_Descripcion, c.Ciu_Ciudad;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estado.CargaComboEstados: the states of a country.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaComboEstados;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaComboEstados(IN ID_Pais VARCHAR(10))
BEGIN
  SELECT e.ID_Estado, e.Edo_Descripcion FROM MELVIFEN_Estado e
  WHERE e.ID_Estatus = 1 AND (NULLIF(TRIM(ID_Pais), '') IS NULL OR e.ID_Pais = TRIM(ID_Pais)) ORDER BY e.Edo_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estado.ConsultaOnTransit: the cities the OnTransit carrier serves (part of the name,
-- NULL = all). Read: ID_Estado, Ciu_Ciudad.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Estado_ConsultaOnTransit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Estado_ConsultaOnTransit(IN Ciu_Ciudad VARCHAR(150))
BEGIN
  SELECT c.ID_Estado, c.Ciu_Ciudad, e.Edo_Descripcion FROM MELVIFEN_Ciudad c JOIN MELVIFEN_Estado e ON e.ID_Estado = c.ID_Estado
  WHERE c.Ciu_OnTransit = 1 AND (NULLIF(TRIM(Ciu_Ciudad), '') IS NULL OR c.Ciu_Ciudad LIKE CONCAT('%', TRIM(Ciu_Ciudad), '%'))
  ORDER BY c.Ciu_Ciudad;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estados.CargaCombo: exec sp_MELVIFEN_Estados 0,'<country>'.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Estados;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Estados(IN Tipo INT, IN ID_Pais VARCHAR(10))
BEGIN
  SELECT e.ID_Estado, e.Edo_Descripcion, e.ID_Pais FROM MELVIFEN_Estado e
  WHERE e.ID_Estatus = 1 AND (NULLIF(TRIM(ID_Pais), '') IS NULL OR e.ID_Pais = TRIM(ID_Pais)) ORDER BY e.Edo_Descripcion;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_EstadoCivil;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EstadoCivil(IN Tipo INT)
BEGIN
  SELECT e.ID_EstadoCivil, e.Escv_Descripcion FROM MELVIFEN_EstadoCivil e WHERE e.ID_Estatus = 1 ORDER BY e.Escv_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estatus.CargaCombo / CargaComboXProcedimiento: @ParaCombo 1, 2, ... = the statuses
-- listed in that combo kind (Est_Combo), 4 = the statuses of @ID_Procedimiento; @id_Estatus -88888 = all;
-- @Descripcion part of the name. Read: ID_Estatus, Est_Nombre.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEstatus;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEstatus(IN ParaCombo INT, IN id_Estatus INT, IN Descripcion VARCHAR(100), IN ID_Procedimiento INT)
BEGIN
  DECLARE vDesc VARCHAR(100) DEFAULT NULLIF(TRIM(Descripcion), '');
  SELECT s.ID_Estatus, s.Est_Nombre, s.ID_EstatusTipo, s.Est_Alias FROM MELVIFEN_Estatus s
  WHERE (IFNULL(id_Estatus, 0) <= 0 OR s.ID_Estatus = id_Estatus)
    AND (vDesc IS NULL OR s.Est_Nombre LIKE CONCAT('%', vDesc, '%'))
    AND CASE WHEN IFNULL(ParaCombo, 0) = 4 THEN s.ID_Procedimiento = ID_Procedimiento
             WHEN IFNULL(ParaCombo, 0) > 0 THEN FIND_IN_SET(ParaCombo, REPLACE(s.Est_Combo, ' ', '')) > 0
             ELSE 1 END
  ORDER BY s.ID_Estatus;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estatus.CargaComboGlobal: every status, whatever combo it belongs to.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEstatusGlobal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEstatusGlobal(IN ParaCombo INT, IN id_Estatus INT, IN Descripcion VARCHAR(100))
BEGIN
  DECLARE vDesc VARCHAR(100) DEFAULT NULLIF(TRIM(Descripcion), '');
  SELECT s.ID_Estatus, s.Est_Nombre, s.ID_EstatusTipo, s.Est_Alias FROM MELVIFEN_Estatus s
  WHERE (IFNULL(id_Estatus, 0) <= 0 OR s.ID_Estatus = id_Estatus)
    AND (vDesc IS NULL OR s.Est_Nombre LIKE CONCAT('%', vDesc, '%'))
  ORDER BY s.ID_Estatus;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estatus.CargaEstatus: ID (0 = all), name (part).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EstatusCab;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EstatusCab(IN ID_Estatus INT, IN Est_Nombre VARCHAR(100))
BEGIN
  DECLARE vName VARCHAR(100) DEFAULT NULLIF(TRIM(Est_Nombre), '');
  SELECT s.*, t.Eti_Nombre FROM MELVIFEN_Estatus s LEFT JOIN MELVIFEN_EstatusTipo t ON t.ID_EstatusTipo = s.ID_EstatusTipo
  WHERE (IFNULL(ID_Estatus, 0) <= 0 OR s.ID_Estatus = ID_Estatus)
    AND (vName IS NULL OR s.Est_Nombre LIKE CONCAT('%', vName, '%'))
  ORDER BY s.ID_Estatus;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Estatus.GuardaEstatus: 15 positional values; ID 0 = new; the name is required and unique.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EstatusCabEdit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EstatusCabEdit(
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN ID_EstatusResponsable INT, IN Est_Nombre VARCHAR(100),
  IN ID_EstatusTipo INT, IN Est_Nombre_ES_US VARCHAR(100), IN Est_CodigoCliente VARCHAR(50), IN Est_Grupo VARCHAR(100),
  IN Est_Grupo_ES_US VARCHAR(100), IN Est_CodigoClienteA VARCHAR(50), IN Est_DetieneAlertaTiempo INT,
  IN Est_Alias VARCHAR(100), IN Est_Alias_ES_US VARCHAR(100), IN Est_Detecta VARCHAR(250), IN Est_Libera VARCHAR(250))
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, NULL);
  DECLARE vName VARCHAR(100) DEFAULT NULLIF(TRIM(Est_Nombre), '');
  IF vName IS NULL THEN
    SELECT 1 AS Error, 'El nombre del estatus es obligatorio.' AS ErrorDesc, vId AS ID_Estatus;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_Estatus s WHERE s.Est_Nombre = vName AND s.ID_Estatus <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('El estatus ', vName, ' ya existe.') AS ErrorDesc, vId AS ID_Estatus;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO MELVIFEN_Estatus (Est_Nombre) VALUES (vName);
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE MELVIFEN_Estatus s SET s.Est_Nombre = vName, s.ID_PersonaUsuario = ID_PersonaUsuario,
      s.ID_EstatusResponsable = NULLIF(ID_EstatusResponsable, 0), s.ID_EstatusTipo = NULLIF(ID_EstatusTipo, 0),
      s.Est_Nombre_ES_US = Est_Nombre_ES_US, s.Est_CodigoCliente = Est_CodigoCliente, s.Est_Grupo = Est_Grupo,
      s.Est_Grupo_ES_US = Est_Grupo_ES_US, s.Est_CodigoClienteA = Est_CodigoClienteA,
      s.Est_DetieneAlertaTiempo = IFNULL(Est_DetieneAlertaTiempo, 0), s.Est_Alias = Est_Alias,
      s.Est_Alias_ES_US = Est_Alias_ES_US, s.Est_Detecta = Est_Detecta, s.Est_Libera = Est_Libera
    WHERE s.ID_Estatus = vId;
    SELECT 0 AS Error, 'Estatus guardado.' AS ErrorDesc, vId AS ID_Estatus;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EstatusTipo.CargaCombo: ID (0 = all), name (part).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEstatusTipo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEstatusTipo(IN ID_EstatusTipo INT, IN Eti_Nombre VARCHAR(100))
BEGIN
  SELECT t.ID_EstatusTipo, t.Eti_Nombre FROM MELVIFEN_EstatusTipo t
  WHERE (IFNULL(ID_EstatusTipo, 0) <= 0 OR t.ID_EstatusTipo = ID_EstatusTipo)
    AND (NULLIF(TRIM(Eti_Nombre), '') IS NULL OR t.Eti_Nombre LIKE CONCAT('%', TRIM(Eti_Nombre), '%'))
  ORDER BY t.Eti_Nombre;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Examen: @tipo 0 search, 1 save (key and description required, key unique), 2 combo.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Examen;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Examen(
  IN tipo INT, IN ID_Examen INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT, IN Exa_Clave VARCHAR(50), IN Exa_Descripcion VARCHAR(250))
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_Examen, 0) > 0, ID_Examen, NULL);
  DECLARE vClave VARCHAR(50) DEFAULT NULLIF(TRIM(Exa_Clave), '');
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(Exa_Descripcion), '');
  IF IFNULL(tipo, 0) = 0 THEN
    SELECT x.ID_Examen, x.Exa_Clave, x.Exa_Descripcion, x.ID_Estatus, x.ID_PersonaUsuario, x.Exa_FechaRegistro
    FROM MELVIFEN_Examen x
    WHERE (vId IS NULL OR x.ID_Examen = vId)
      AND (IFNULL(ID_Estatus, 0) <= 0 OR x.ID_Estatus = ID_Estatus)
      AND (vClave IS NULL OR x.Exa_Clave LIKE CONCAT('%', vClave, '%'))
      AND (vDesc IS NULL OR x.Exa_Descripcion LIKE CONCAT('%', vDesc, '%'))
    ORDER BY x.Exa_Clave;
  ELSEIF tipo = 2 THEN
    SELECT x.ID_Examen, x.Exa_Clave, x.Exa_Descripcion FROM MELVIFEN_Examen x WHERE x.ID_Estatus = 1 ORDER BY x.Exa_Descripcion;
  ELSEIF vClave IS NULL OR vDesc IS NULL THEN
    SELECT 1 AS Error, 'La clave y la descripción son obligatorias.' AS ErrorDesc, vId AS ID_Examen;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_Examen x WHERE x.Exa_Clave = vClave AND x.ID_Examen <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('La clave ', vClave, ' ya existe.') AS ErrorDesc, vId AS ID_Examen;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_Examen (Exa_Clave, Exa_Descripcion, ID_Estatus, ID_PersonaUsuario)
    VALUES (vClave, vDesc, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Examen guardado.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_Examen;
  ELSE
    UPDATE MELVIFEN_Examen x SET x.Exa_Clave = vClave, x.Exa_Descripcion = vDesc,
      x.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, x.ID_Estatus), x.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE x.ID_Examen = vId;
    SELECT 0 AS Error, 'Examen guardado.' AS ErrorDesc, vId AS ID_Examen;
  END IF;
END //
DELIMITER ;

-- Wms_Classes.clsMELVIFEN_Cat_EntidadCuentaContable.EntidadCuentaContableConsulta: ID, status, name
-- (part); NULL = any.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EntidadCuentaContableConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EntidadCuentaContableConsulta(IN ID_EntidadCuentaContable INT, IN ID_Estatus INT, IN Enc_Nombre VARCHAR(150))
BEGIN
  DECLARE vName VARCHAR(150) DEFAULT NULLIF(TRIM(Enc_Nombre), '');
  SELECT c.ID_EntidadCuentaContable, c.Enc_Nombre, c.ID_Estatus, c.ID_PersonaRegistra, c.Enc_FechaRegistro
  FROM MELVIFEN_EntidadCuentaContable c
  WHERE (IFNULL(ID_EntidadCuentaContable, 0) <= 0 OR c.ID_EntidadCuentaContable = ID_EntidadCuentaContable)
    AND (IFNULL(ID_Estatus, 0) <= 0 OR c.ID_Estatus = ID_Estatus)
    AND (vName IS NULL OR c.Enc_Nombre LIKE CONCAT('%', vName, '%'))
  ORDER BY c.Enc_Nombre;
END //
DELIMITER ;
