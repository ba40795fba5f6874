-- clsFHL_Prc_Seguimiento's follow-up jobs in every account database: 3B18 capture and search, new DUI, process dates,
-- delay causes, the regulatory catalogs, a product's tariff classification with its agencies and restrictions, and the
-- country files (Peru, Ecuador, Bolivia). Saves answer Error (0 = ok) and Descripcion (sp_FHL_AgregaNuevoDUI: ErrorDesc).

ALTER TABLE B2B_3B18CAB
  ADD COLUMN IF NOT EXISTS C3B18_Aerolinea     VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS C3b18_MAWB          VARCHAR(50) NULL,
  ADD COLUMN IF NOT EXISTS C3b18_HAWB          VARCHAR(50) NULL,
  ADD COLUMN IF NOT EXISTS C3b18_DUI           VARCHAR(50) NULL,
  ADD COLUMN IF NOT EXISTS C3b18_ReceivedBy    VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS C3b18_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP;
ALTER TABLE MELVIFEN_IncidenciaDetalle ADD COLUMN IF NOT EXISTS Ide_FechaInicio DATETIME NULL;

-- ---------------------------------------------------------------- 3B18 capture

-- exec sp_Actualizab2b3b18Cab @id_incidencia, @id_proceso, @Aerolinea, @MAWB, @HAWB, @DUI, @Recibidopor, @Rollback=True|False:
-- process 125 sets the airline, MAWB and HAWB; 127/130 the DUI; 128/131 who received it. Rollback clears them.
DROP PROCEDURE IF EXISTS sp_Actualizab2b3b18Cab;
DELIMITER //
CREATE PROCEDURE sp_Actualizab2b3b18Cab(IN id_incidencia VARCHAR(30), IN id_proceso INT, IN Aerolinea VARCHAR(100), IN MAWB VARCHAR(50),
  IN HAWB VARCHAR(50), IN DUI VARCHAR(50), IN Recibidopor VARCHAR(100), IN `Rollback` VARCHAR(10))
BEGIN
  DECLARE deshace BOOL DEFAULT IFNULL(`Rollback`, '') IN ('True', '1');
  IF NOT EXISTS (SELECT 1 FROM B2B_3B18CAB c WHERE c.ID_Incidencia = id_incidencia) THEN
    SELECT 1 AS Error, CONCAT('El ticket ', id_incidencia, ' no tiene 3B18.') AS Descripcion;
  ELSEIF NOT deshace AND ((id_proceso = 125 AND IFNULL(TRIM(MAWB), '') = '') OR (id_proceso IN (127, 130) AND IFNULL(TRIM(DUI), '') = '')
      OR (id_proceso IN (128, 131) AND IFNULL(TRIM(Recibidopor), '') = '')) THEN
    SELECT 1 AS Error, 'Falta el dato del proceso.' AS Descripcion;
  ELSE
    UPDATE B2B_3B18CAB c SET
      c.C3B18_Aerolinea  = IF(id_proceso = 125, IF(deshace, NULL, Aerolinea), c.C3B18_Aerolinea),
      c.C3b18_MAWB       = IF(id_proceso = 125, IF(deshace, NULL, MAWB), c.C3b18_MAWB),
      c.C3b18_HAWB       = IF(id_proceso = 125, IF(deshace, NULL, HAWB), c.C3b18_HAWB),
      c.C3b18_DUI        = IF(id_proceso IN (127, 130), IF(deshace, NULL, DUI), c.C3b18_DUI),
      c.C3b18_ReceivedBy = IF(id_proceso IN (128, 131), IF(deshace, NULL, Recibidopor), c.C3b18_ReceivedBy)
    WHERE c.ID_Incidencia = id_incidencia;
    SELECT 0 AS Error, '3B18 actualizado.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- EXEC sp_FHL_b2b_3b18Cab_Consulta_IMPEXP @FechaInicio, @FechaTermino, @ID_Incidencia, @ID_Proceso (NULL = all):
-- the 3B18 headers registered in the period, of the ticket, whose ticket went through the process.
DROP PROCEDURE IF EXISTS sp_FHL_b2b_3b18Cab_Consulta_IMPEXP;
DELIMITER //
CREATE PROCEDURE sp_FHL_b2b_3b18Cab_Consulta_IMPEXP(IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30), IN ID_Incidencia VARCHAR(30), IN ID_Proceso INT)
BEGIN
  SELECT c.ID_B2B_3B18_Cab, c.ID_Incidencia, c.C3B18_Aerolinea AS Aerolinea, c.C3b18_MAWB AS MAWB, c.C3b18_HAWB AS HAWB,
         c.C3b18_DUI AS DUI, c.C3b18_ReceivedBy AS ReceivedBy, c.C3b18_GUIAConfirmada AS Guia, c.C3b18_FechaRegistro AS FechaRegistro
  FROM B2B_3B18CAB c
  WHERE (FechaInicio IS NULL OR c.C3b18_FechaRegistro >= fn_MELVIFEN_ImpFecha(FechaInicio))
    AND (FechaTermino IS NULL OR c.C3b18_FechaRegistro <= fn_MELVIFEN_ImpFecha(FechaTermino))
    AND (IFNULL(ID_Incidencia, '') = '' OR c.ID_Incidencia = ID_Incidencia)
    AND (ID_Proceso IS NULL OR EXISTS (SELECT 1 FROM MELVIFEN_IncidenciaDetalle d WHERE d.ID_Incidencia = c.ID_Incidencia AND d.ID_Proceso = ID_Proceso))
  ORDER BY c.ID_B2B_3B18_Cab;
END //
DELIMITER ;

-- exec sp_FHL_AgregaNuevoDUI @ID_Incidencia, @Ide_FechaInicio, @Ide_FechaTermino, @DUI, @Ide_FechaArrival -> Error, ErrorDesc
DROP PROCEDURE IF EXISTS sp_FHL_AgregaNuevoDUI;
DELIMITER //
CREATE PROCEDURE sp_FHL_AgregaNuevoDUI(IN ID_Incidencia VARCHAR(30), IN Ide_FechaInicio VARCHAR(30), IN Ide_FechaTermino VARCHAR(30), IN DUI VARCHAR(50), IN Ide_FechaArrival VARCHAR(30))
BEGIN
  IF IFNULL(TRIM(DUI), '') = '' OR IFNULL(TRIM(ID_Incidencia), '') = '' THEN
    SELECT 1 AS Error, 'Faltan el ticket o el DUI.' AS ErrorDesc;
  ELSEIF EXISTS (SELECT 1 FROM FHL_IncidenciaDUI d WHERE d.ID_Incidencia = ID_Incidencia AND d.Ide_DUI = TRIM(DUI)) THEN
    SELECT 1 AS Error, CONCAT('El DUI ', TRIM(DUI), ' ya existe en el ticket.') AS ErrorDesc;
  ELSE
    INSERT INTO FHL_IncidenciaDUI (ID_Incidencia, Ide_DUI, Ide_FechaInicio, Ide_FechaTermino, Ide_FechaArrival)
    VALUES (ID_Incidencia, TRIM(DUI), fn_MELVIFEN_ImpFecha(Ide_FechaInicio), fn_MELVIFEN_ImpFecha(Ide_FechaTermino), fn_MELVIFEN_ImpFecha(Ide_FechaArrival));
    SELECT 0 AS Error, 'DUI agregado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------- process dates

-- sp_ActualizaFechasProcesos 'fini','horaini','ffin','horafin','incidencia','proceso': a ticket's process start and end
DROP PROCEDURE IF EXISTS sp_ActualizaFechasProcesos;
DELIMITER //
CREATE PROCEDURE sp_ActualizaFechasProcesos(IN fini VARCHAR(20), IN horaini VARCHAR(10), IN ffin VARCHAR(20), IN horafin VARCHAR(10),
  IN incidencia VARCHAR(30), IN proceso INT)
BEGIN
  DECLARE i DATETIME DEFAULT fn_MELVIFEN_ImpFecha(CONCAT(fini, ' ', IFNULL(horaini, '')));
  DECLARE f DATETIME DEFAULT fn_MELVIFEN_ImpFecha(CONCAT(ffin, ' ', IFNULL(horafin, '')));
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_IncidenciaDetalle d WHERE d.ID_Incidencia = incidencia AND d.ID_Proceso = proceso) THEN
    SELECT 1 AS Error, 'El ticket no tiene ese proceso.' AS Descripcion;
  ELSEIF i IS NULL OR f IS NULL OR f < i THEN
    SELECT 1 AS Error, 'Fechas no validas.' AS Descripcion;
  ELSE
    UPDATE MELVIFEN_IncidenciaDetalle d SET d.Ide_FechaInicio = i, d.Ide_FechaTermino = f WHERE d.ID_Incidencia = incidencia AND d.ID_Proceso = proceso;
    SELECT 0 AS Error, 'Fechas actualizadas.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------- delay causes

-- Exec sp_FHL_CausasRetrasoProcesos @ticket: the ticket's processes
DROP PROCEDURE IF EXISTS sp_FHL_CausasRetrasoProcesos;
DELIMITER //
CREATE PROCEDURE sp_FHL_CausasRetrasoProcesos(IN ticket VARCHAR(30))
BEGIN
  SELECT d.ID_IncidenciaDetalle, d.ID_Proceso, d.ID_Estatus, d.Ide_FechaRegistro, d.Ide_FechaTermino
  FROM MELVIFEN_IncidenciaDetalle d WHERE d.ID_Incidencia = ticket ORDER BY d.ID_IncidenciaDetalle;
END //
DELIMITER ;

-- Exec sp_FHL_CausasRetrasoBuscar @texto: the statuses (causes) whose name holds the text
DROP PROCEDURE IF EXISTS sp_FHL_CausasRetrasoBuscar;
DELIMITER //
CREATE PROCEDURE sp_FHL_CausasRetrasoBuscar(IN texto VARCHAR(100))
BEGIN
  SELECT e.ID_Estatus, e.Est_Nombre FROM FHL_Estatus e WHERE e.Est_Nombre LIKE CONCAT('%', IFNULL(texto, ''), '%') ORDER BY e.Est_Nombre;
END //
DELIMITER ;

-- Exec sp_FHL_CausasRetrasoAgregar @ID_Incidencia, @ID_IncidenciaDetalle, @ID_Estatus, @ID_PersonaUsuario
DROP PROCEDURE IF EXISTS sp_FHL_CausasRetrasoAgregar;
DELIMITER //
CREATE PROCEDURE sp_FHL_CausasRetrasoAgregar(IN ID_Incidencia VARCHAR(30), IN ID_IncidenciaDetalle INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT)
BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_IncidenciaDetalle d WHERE d.ID_IncidenciaDetalle = ID_IncidenciaDetalle AND d.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error, 'El proceso no pertenece al ticket.' AS Descripcion;
  ELSEIF NOT EXISTS (SELECT 1 FROM FHL_Estatus e WHERE e.ID_Estatus = ID_Estatus) THEN
    SELECT 1 AS Error, 'La causa de retraso no existe.' AS Descripcion;
  ELSE
    INSERT INTO FHL_IncidenciaCausaRetraso (ID_Incidencia, ID_IncidenciaDetalle, ID_Estatus, ID_PersonaUsuario)
    VALUES (ID_Incidencia, ID_IncidenciaDetalle, ID_Estatus, ID_PersonaUsuario);
    SELECT 0 AS Error, 'Causa de retraso agregada.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- Exec sp_FHL_CausasRetrasoMostrar @ticket: the causes recorded on the ticket
DROP PROCEDURE IF EXISTS sp_FHL_CausasRetrasoMostrar;
DELIMITER //
CREATE PROCEDURE sp_FHL_CausasRetrasoMostrar(IN ticket VARCHAR(30))
BEGIN
  SELECT c.ID_IncidenciaCausaRetraso, c.ID_IncidenciaDetalle, d.ID_Proceso, c.ID_Estatus, e.Est_Nombre AS CausaRetraso,
         c.ID_PersonaUsuario, c.Icr_FechaRegistro AS Fecha
  FROM FHL_IncidenciaCausaRetraso c
  JOIN MELVIFEN_IncidenciaDetalle d ON d.ID_IncidenciaDetalle = c.ID_IncidenciaDetalle
  LEFT JOIN FHL_Estatus e ON e.ID_Estatus = c.ID_Estatus
  WHERE c.ID_Incidencia = ticket ORDER BY c.ID_IncidenciaCausaRetraso;
END //
DELIMITER ;

-- ---------------------------------------------------------------- regulatory catalogs
-- Each save: id 0 (or unknown) adds, an existing id renames, @Baja=1 retires (ID_Estatus 0). A description already
-- active under another id is refused. The id saved comes back in the caller's column.

DROP PROCEDURE IF EXISTS sp_FHL_Cat_CodigoRequisito;
DELIMITER //
CREATE PROCEDURE sp_FHL_Cat_CodigoRequisito(IN id_CodigoRequisito INT, IN Descripcion VARCHAR(250), IN Baja INT)
BEGIN
  DECLARE id INT DEFAULT (SELECT c.ID_CodigoRequisito FROM FHL_CodigoRequisito c WHERE c.ID_CodigoRequisito = id_CodigoRequisito);
  IF IFNULL(Baja, 0) = 1 THEN
    UPDATE FHL_CodigoRequisito c SET c.ID_Estatus = 0 WHERE c.ID_CodigoRequisito = id;
    SELECT IF(id IS NULL, 1, 0) AS Error, IF(id IS NULL, 'El codigo de requisito no existe.', 'Codigo de requisito dado de baja.') AS Descripcion, id AS id_CodigoRequisito;
  ELSEIF IFNULL(TRIM(Descripcion), '') = '' THEN
    SELECT 1 AS Error, 'Falta la descripcion.' AS Descripcion, id AS id_CodigoRequisito;
  ELSEIF EXISTS (SELECT 1 FROM FHL_CodigoRequisito c WHERE c.CodR_Descripcion = TRIM(Descripcion) AND c.ID_Estatus = 1 AND c.ID_CodigoRequisito <> IFNULL(id, 0)) THEN
    SELECT 1 AS Error, CONCAT('El codigo de requisito ', TRIM(Descripcion), ' ya existe.') AS Descripcion, id AS id_CodigoRequisito;
  ELSE
    IF id IS NULL THEN
      INSERT INTO FHL_CodigoRequisito (CodR_Descripcion) VALUES (TRIM(Descripcion));
      SET id = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_CodigoRequisito c SET c.CodR_Descripcion = TRIM(Descripcion), c.ID_Estatus = 1 WHERE c.ID_CodigoRequisito = id;
    END IF;
    SELECT 0 AS Error, 'Codigo de requisito guardado.' AS Descripcion, id AS id_CodigoRequisito;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Cat_AplicaRestriccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_Cat_AplicaRestriccion(IN id_AplicaRestriccion INT, IN Descripcion VARCHAR(250), IN Baja INT)
BEGIN
  DECLARE id INT DEFAULT (SELECT c.ID_AplicaRestriccion FROM FHL_AplicaRestriccion c WHERE c.ID_AplicaRestriccion = id_AplicaRestriccion);
  IF IFNULL(Baja, 0) = 1 THEN
    UPDATE FHL_AplicaRestriccion c SET c.ID_Estatus = 0 WHERE c.ID_AplicaRestriccion = id;
    SELECT IF(id IS NULL, 1, 0) AS Error, IF(id IS NULL, 'La aplicacion de restriccion no existe.', 'Aplicacion de restriccion dada de baja.') AS Descripcion, id AS id_AplicaRestriccion;
  ELSEIF IFNULL(TRIM(Descripcion), '') = '' THEN
    SELECT 1 AS Error, 'Falta la descripcion.' AS Descripcion, id AS id_AplicaRestriccion;
  ELSEIF EXISTS (SELECT 1 FROM FHL_AplicaRestriccion c WHERE c.Descripcion = TRIM(Descripcion) AND c.ID_Estatus = 1 AND c.ID_AplicaRestriccion <> IFNULL(id, 0)) THEN
    SELECT 1 AS Error, CONCAT('La aplicacion de restriccion ', TRIM(Descripcion), ' ya existe.') AS Descripcion, id AS id_AplicaRestriccion;
  ELSE
    IF id IS NULL THEN
      INSERT INTO FHL_AplicaRestriccion (Descripcion) VALUES (TRIM(Descripcion));
      SET id = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_AplicaRestriccion c SET c.Descripcion = TRIM(Descripcion), c.ID_Estatus = 1 WHERE c.ID_AplicaRestriccion = id;
    END IF;
    SELECT 0 AS Error, 'Aplicacion de restriccion guardada.' AS Descripcion, id AS id_AplicaRestriccion;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Cat_UMT;
DELIMITER //
CREATE PROCEDURE sp_FHL_Cat_UMT(IN id_UMT INT, IN Descripcion VARCHAR(250), IN Baja INT)
BEGIN
  DECLARE id INT DEFAULT (SELECT c.ID_UMT FROM FHL_UMT c WHERE c.ID_UMT = id_UMT);
  IF IFNULL(Baja, 0) = 1 THEN
    UPDATE FHL_UMT c SET c.ID_Estatus = 0 WHERE c.ID_UMT = id;
    SELECT IF(id IS NULL, 1, 0) AS Error, IF(id IS NULL, 'La UMT no existe.', 'UMT dada de baja.') AS Descripcion, id AS ID_UMT;
  ELSEIF IFNULL(TRIM(Descripcion), '') = '' THEN
    SELECT 1 AS Error, 'Falta la descripcion.' AS Descripcion, id AS ID_UMT;
  ELSEIF EXISTS (SELECT 1 FROM FHL_UMT c WHERE c.Descripcion = TRIM(Descripcion) AND c.ID_Estatus = 1 AND c.ID_UMT <> IFNULL(id, 0)) THEN
    SELECT 1 AS Error, CONCAT('La UMT ', TRIM(Descripcion), ' ya existe.') AS Descripcion, id AS ID_UMT;
  ELSE
    IF id IS NULL THEN
      INSERT INTO FHL_UMT (Descripcion) VALUES (TRIM(Descripcion));
      SET id = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_UMT c SET c.Descripcion = TRIM(Descripcion), c.ID_Estatus = 1 WHERE c.ID_UMT = id;
    END IF;
    SELECT 0 AS Error, 'UMT guardada.' AS Descripcion, id AS ID_UMT;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_Dependencia;
DELIMITER //
CREATE PROCEDURE sp_FHL_Dependencia(IN id_Dependencia INT, IN Nombre VARCHAR(250), IN Pais VARCHAR(10), IN Baja INT)
BEGIN
  DECLARE id INT DEFAULT (SELECT c.ID_Dependencia FROM FHL_Dependencia c WHERE c.ID_Dependencia = id_Dependencia);
  IF IFNULL(Baja, 0) = 1 THEN
    UPDATE FHL_Dependencia c SET c.ID_Estatus = 0 WHERE c.ID_Dependencia = id;
    SELECT IF(id IS NULL, 1, 0) AS Error, IF(id IS NULL, 'La dependencia no existe.', 'Dependencia dada de baja.') AS Descripcion, id AS id_Dependencia;
  ELSEIF IFNULL(TRIM(Nombre), '') = '' OR IFNULL(TRIM(Pais), '') = '' THEN
    SELECT 1 AS Error, 'Faltan el nombre o el pais.' AS Descripcion, id AS id_Dependencia;
  ELSEIF EXISTS (SELECT 1 FROM FHL_Dependencia c WHERE c.Dep_Nombre = TRIM(Nombre) AND c.Dep_Pais = TRIM(Pais) AND c.ID_Estatus = 1 AND c.ID_Dependencia <> IFNULL(id, 0)) THEN
    SELECT 1 AS Error, CONCAT('La dependencia ', TRIM(Nombre), ' ya existe en ', TRIM(Pais), '.') AS Descripcion, id AS id_Dependencia;
  ELSE
    IF id IS NULL THEN
      INSERT INTO FHL_Dependencia (Dep_Nombre, Dep_Pais) VALUES (TRIM(Nombre), TRIM(Pais));
      SET id = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_Dependencia c SET c.Dep_Nombre = TRIM(Nombre), c.Dep_Pais = TRIM(Pais), c.ID_Estatus = 1 WHERE c.ID_Dependencia = id;
    END IF;
    SELECT 0 AS Error, 'Dependencia guardada.' AS Descripcion, id AS id_Dependencia;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_TipoRestriccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_TipoRestriccion(IN Id_TipoRestriccion INT, IN Descripcion VARCHAR(250), IN Baja INT)
BEGIN
  DECLARE id INT DEFAULT (SELECT c.ID_TipoRestriccion FROM FHL_TipoRestriccion c WHERE c.ID_TipoRestriccion = Id_TipoRestriccion);
  IF IFNULL(Baja, 0) = 1 THEN
    UPDATE FHL_TipoRestriccion c SET c.ID_Estatus = 0 WHERE c.ID_TipoRestriccion = id;
    SELECT IF(id IS NULL, 1, 0) AS Error, IF(id IS NULL, 'El tipo de restriccion no existe.', 'Tipo de restriccion dado de baja.') AS Descripcion, id AS Id_TipoRestriccion;
  ELSEIF IFNULL(TRIM(Descripcion), '') = '' THEN
    SELECT 1 AS Error, 'Falta la descripcion.' AS Descripcion, id AS Id_TipoRestriccion;
  ELSEIF EXISTS (SELECT 1 FROM FHL_TipoRestriccion c WHERE c.TipoRestriccion = TRIM(Descripcion) AND c.ID_Estatus = 1 AND c.ID_TipoRestriccion <> IFNULL(id, 0)) THEN
    SELECT 1 AS Error, CONCAT('El tipo de restriccion ', TRIM(Descripcion), ' ya existe.') AS Descripcion, id AS Id_TipoRestriccion;
  ELSE
    IF id IS NULL THEN
      INSERT INTO FHL_TipoRestriccion (TipoRestriccion) VALUES (TRIM(Descripcion));
      SET id = LAST_INSERT_ID();
    ELSE
      UPDATE FHL_TipoRestriccion c SET c.TipoRestriccion = TRIM(Descripcion), c.ID_Estatus = 1 WHERE c.ID_TipoRestriccion = id;
    END IF;
    SELECT 0 AS Error, 'Tipo de restriccion guardado.' AS Descripcion, id AS Id_TipoRestriccion;
  END IF;
END //
DELIMITER ;

-- exec SP_fhl_ConsultaDependencias @ParaCombo=1[, @Pais]: the active agencies (of the country), a 'Select...' row first for a combo
DROP PROCEDURE IF EXISTS SP_fhl_ConsultaDependencias;
DELIMITER //
CREATE PROCEDURE SP_fhl_ConsultaDependencias(IN ParaCombo INT, IN Pais VARCHAR(10))
BEGIN
  SELECT -1 AS ID_Dependencia, 'Select...' AS dep_Nombre, '' AS Pais FROM DUAL WHERE IFNULL(ParaCombo, 0) = 1
  UNION ALL
  SELECT * FROM (SELECT d.ID_Dependencia, d.Dep_Nombre, d.Dep_Pais FROM FHL_Dependencia d
                 WHERE d.ID_Estatus = 1 AND (IFNULL(Pais, '') = '' OR d.Dep_Pais = Pais) ORDER BY d.Dep_Nombre LIMIT 100000) x;
END //
DELIMITER ;

-- exec SP_fhl_ConsultaCatFraccionTipoRestriccion @ParaCombo=1: the active restriction types
DROP PROCEDURE IF EXISTS SP_fhl_ConsultaCatFraccionTipoRestriccion;
DELIMITER //
CREATE PROCEDURE SP_fhl_ConsultaCatFraccionTipoRestriccion(IN ParaCombo INT)
BEGIN
  SELECT -1 AS ID_TipoRestriccion, 'Select...' AS TipoRestriccion FROM DUAL WHERE IFNULL(ParaCombo, 0) = 1
  UNION ALL
  SELECT * FROM (SELECT t.ID_TipoRestriccion, t.TipoRestriccion FROM FHL_TipoRestriccion t WHERE t.ID_Estatus = 1 ORDER BY t.TipoRestriccion LIMIT 100000) x;
END //
DELIMITER ;

-- ---------------------------------------------------------------- tariff classification

-- EXEC sp_FHL_GuardaFraccion (34 named values): a product's classification for a country, added or replaced
DROP PROCEDURE IF EXISTS sp_FHL_GuardaFraccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_GuardaFraccion(IN claveProducto VARCHAR(50), IN Descripcion VARCHAR(500), IN Fraccion VARCHAR(50),
  IN codigoComplementario VARCHAR(50), IN codigoSuplementario VARCHAR(50), IN Id_InstitucionRegulatoria VARCHAR(20), IN Id_TipoRestriccion VARCHAR(20),
  IN FechaAplicaRestriccion VARCHAR(30), IN Pais VARCHAR(10), IN Comentarios VARCHAR(1000), IN Peso VARCHAR(30), IN UMC VARCHAR(50), IN UMT VARCHAR(50),
  IN Subpartida_ROCALVI VARCHAR(50), IN Advalorem VARCHAR(50), IN Tnan VARCHAR(50), IN Restriccion VARCHAR(250), IN Tiempo_para_Gestionar_La_Licencia VARCHAR(100),
  IN Tipo_de_Cable_Funcion_Principal VARCHAR(50), IN SubPartida_tipo_Cable VARCHAR(50), IN AD_VALOREM INT, IN Arancel_especifico VARCHAR(50),
  IN ANTIDUMPING INT, IN FONDO_INNFA VARCHAR(30), IN ICE_AD_VALOREM INT, IN PORCENTAJE_TECH VARCHAR(30), IN SALVAGUARDIA VARCHAR(30),
  IN INCREMENTO_ICE VARCHAR(30), IN AEC VARCHAR(30), IN Iva VARCHAR(30), IN Codigo_de_requisito VARCHAR(50), IN Criterio_adicional_de_aplicacion VARCHAR(250),
  IN Factor_Conversion_UMC_UMT VARCHAR(50), IN ClaveUMT VARCHAR(50))
BEGIN
  IF IFNULL(TRIM(claveProducto), '') = '' OR IFNULL(TRIM(Fraccion), '') = '' OR IFNULL(TRIM(Pais), '') = '' THEN
    SELECT 1 AS Error, 'Faltan el producto, la fraccion o el pais.' AS Descripcion;
  ELSE
    REPLACE INTO FHL_ProductoFraccion (Pfr_ClaveProducto, Pfr_Pais, Pfr_Descripcion, Pfr_Fraccion, Pfr_CodigoComplementario, Pfr_CodigoSuplementario,
      ID_Dependencia, ID_TipoRestriccion, Pfr_FechaAplicaRestriccion, Pfr_Comentarios, Pfr_Peso, Pfr_UMC, Pfr_UMT, Pfr_SubpartidaROCALVI, Pfr_Advalorem,
      Pfr_Tnan, Pfr_Restriccion, Pfr_TiempoLicencia, Pfr_TipoCableFuncion, Pfr_SubPartidaTipoCable, Pfr_AD_VALOREM, Pfr_ArancelEspecifico, Pfr_ANTIDUMPING,
      Pfr_FONDO_INNFA, Pfr_ICE_AD_VALOREM, Pfr_PORCENTAJE_TECH, Pfr_SALVAGUARDIA, Pfr_INCREMENTO_ICE, Pfr_AEC, Pfr_Iva, Pfr_CodigoRequisito,
      Pfr_CriterioAdicional, Pfr_FactorConversionUMCUMT, Pfr_ClaveUMT)
    VALUES (TRIM(claveProducto), TRIM(Pais), Descripcion, TRIM(Fraccion), codigoComplementario, codigoSuplementario,
      NULLIF(Id_InstitucionRegulatoria, ''), NULLIF(Id_TipoRestriccion, ''), FechaAplicaRestriccion, Comentarios, NULLIF(Peso, ''), UMC, UMT, Subpartida_ROCALVI, Advalorem,
      Tnan, Restriccion, Tiempo_para_Gestionar_La_Licencia, Tipo_de_Cable_Funcion_Principal, SubPartida_tipo_Cable, AD_VALOREM, Arancel_especifico, ANTIDUMPING,
      NULLIF(FONDO_INNFA, ''), ICE_AD_VALOREM, NULLIF(PORCENTAJE_TECH, ''), NULLIF(SALVAGUARDIA, ''), NULLIF(INCREMENTO_ICE, ''), NULLIF(AEC, ''), NULLIF(Iva, ''),
      Codigo_de_requisito, Criterio_adicional_de_aplicacion, Factor_Conversion_UMC_UMT, ClaveUMT);
    SELECT 0 AS Error, 'Fraccion guardada.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- exec sp_FHL_ActualizaFracion (15 named values): the classification screen's save (Peru's own fraction and description)
DROP PROCEDURE IF EXISTS sp_FHL_ActualizaFracion;
DELIMITER //
CREATE PROCEDURE sp_FHL_ActualizaFracion(IN ClaveProducto VARCHAR(50), IN Fraccion VARCHAR(50), IN DescripcionEs VARCHAR(500), IN id_PersonaUsuario INT,
  IN Descripcion_es_Peru VARCHAR(500), IN Fraccion_Peru VARCHAR(50), IN RequiereRestriccionArancelaria INT, IN RequiereHomologacion INT,
  IN CertificadoDeHomologacion VARCHAR(100), IN EsDigital INT, IN PagaImpuestosalaPercepcion INT, IN Observaciones VARCHAR(1000),
  IN ID_Dependencia INT, IN pais VARCHAR(10), IN ApprovalDate VARCHAR(30))
BEGIN
  IF IFNULL(TRIM(ClaveProducto), '') = '' OR IFNULL(TRIM(Fraccion), '') = '' OR IFNULL(TRIM(pais), '') = '' THEN
    SELECT 1 AS Error, 'Faltan el producto, la fraccion o el pais.' AS Descripcion;
  ELSE
    INSERT INTO FHL_ProductoFraccion (Pfr_ClaveProducto, Pfr_Pais, Pfr_Fraccion, Pfr_DescripcionEs, ID_PersonaUsuario, Pfr_DescripcionEsPeru, Pfr_FraccionPeru,
      Pfr_RequiereRestriccionArancelaria, Pfr_RequiereHomologacion, Pfr_CertificadoHomologacion, Pfr_EsDigital, Pfr_PagaImpuestosPercepcion,
      Pfr_Observaciones, ID_Dependencia, Pfr_ApprovalDate)
    VALUES (TRIM(ClaveProducto), TRIM(pais), TRIM(Fraccion), DescripcionEs, id_PersonaUsuario, Descripcion_es_Peru, Fraccion_Peru,
      RequiereRestriccionArancelaria, RequiereHomologacion, CertificadoDeHomologacion, EsDigital, PagaImpuestosalaPercepcion,
      Observaciones, NULLIF(ID_Dependencia, -1), ApprovalDate)
    ON DUPLICATE KEY UPDATE Pfr_Fraccion = VALUES(Pfr_Fraccion), Pfr_DescripcionEs = VALUES(Pfr_DescripcionEs), ID_PersonaUsuario = VALUES(ID_PersonaUsuario),
      Pfr_DescripcionEsPeru = VALUES(Pfr_DescripcionEsPeru), Pfr_FraccionPeru = VALUES(Pfr_FraccionPeru),
      Pfr_RequiereRestriccionArancelaria = VALUES(Pfr_RequiereRestriccionArancelaria), Pfr_RequiereHomologacion = VALUES(Pfr_RequiereHomologacion),
      Pfr_CertificadoHomologacion = VALUES(Pfr_CertificadoHomologacion), Pfr_EsDigital = VALUES(Pfr_EsDigital),
      Pfr_PagaImpuestosPercepcion = VALUES(Pfr_PagaImpuestosPercepcion), Pfr_Observaciones = VALUES(Pfr_Observaciones),
      ID_Dependencia = VALUES(ID_Dependencia), Pfr_ApprovalDate = VALUES(Pfr_ApprovalDate);
    SELECT 0 AS Error, 'Fraccion actualizada.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- exec sp_FHL_muestraInfoFraccionProducto @ClaveProducto, @Pais
DROP PROCEDURE IF EXISTS sp_FHL_muestraInfoFraccionProducto;
DELIMITER //
CREATE PROCEDURE sp_FHL_muestraInfoFraccionProducto(IN ClaveProducto VARCHAR(50), IN Pais VARCHAR(10))
BEGIN
  SELECT f.Pfr_ClaveProducto AS ClaveProducto, f.Pfr_Pais AS Pais, f.Pfr_Descripcion AS Descripcion, f.Pfr_Fraccion AS Fraccion,
         f.Pfr_CodigoComplementario AS codigoComplementario, f.Pfr_CodigoSuplementario AS codigoSuplementario, f.ID_Dependencia AS Id_InstitucionRegulatoria,
         d.Dep_Nombre AS InstitucionRegulatoria, f.ID_TipoRestriccion AS Id_TipoRestriccion, f.Pfr_FechaAplicaRestriccion AS FechaAplicaRestriccion,
         f.Pfr_Comentarios AS Comentarios, IFNULL(f.Pfr_Peso, p.Prd_PesoNeto) AS Peso, f.Pfr_UMC AS UMC, f.Pfr_UMT AS UMT, f.Pfr_ClaveUMT AS ClaveUMT,
         f.Pfr_DescripcionEs AS DescripcionEs, f.Pfr_FraccionPeru AS Fraccion_Peru, f.Pfr_DescripcionEsPeru AS Descripcion_es_Peru,
         f.Pfr_Observaciones AS Observaciones, f.Pfr_ApprovalDate AS ApprovalDate, f.Pfr_AD_VALOREM AS AD_VALOREM, f.Pfr_Iva AS Iva
  FROM FHL_ProductoFraccion f
  LEFT JOIN FHL_Dependencia d ON d.ID_Dependencia = f.ID_Dependencia
  LEFT JOIN FHL_Producto p ON p.Prd_ClaveProducto = f.Pfr_ClaveProducto
  WHERE f.Pfr_ClaveProducto = ClaveProducto AND (IFNULL(Pais, '') = '' OR f.Pfr_Pais = Pais);
END //
DELIMITER ;

-- exec sp_FHL_GuardaPesoSeguimiento @ClaveProducto, @peso: the product's weight
DROP PROCEDURE IF EXISTS sp_FHL_GuardaPesoSeguimiento;
DELIMITER //
CREATE PROCEDURE sp_FHL_GuardaPesoSeguimiento(IN ClaveProducto VARCHAR(50), IN peso DECIMAL(18,4))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.Prd_ClaveProducto = ClaveProducto) THEN
    SELECT 1 AS Error, CONCAT('El producto ', IFNULL(ClaveProducto, ''), ' no existe.') AS Descripcion;
  ELSEIF IFNULL(peso, 0) <= 0 THEN
    SELECT 1 AS Error, 'El peso debe ser mayor que cero.' AS Descripcion;
  ELSE
    UPDATE FHL_Producto p SET p.Prd_PesoNeto = peso WHERE p.Prd_ClaveProducto = ClaveProducto;
    UPDATE FHL_ProductoFraccion f SET f.Pfr_Peso = peso WHERE f.Pfr_ClaveProducto = ClaveProducto;
    SELECT 0 AS Error, 'Peso guardado.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- sp_FHL_ProductoAgenciaGubernamental @opcion 1 add / 2 remove / 3 list (dep_Nombre, ID_Dependencia), @ClaveProducto, @ID_Dependencia[, @pais]
DROP PROCEDURE IF EXISTS sp_FHL_ProductoAgenciaGubernamental;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProductoAgenciaGubernamental(IN opcion INT, IN ClaveProducto VARCHAR(50), IN ID_Dependencia INT, IN pais VARCHAR(10))
BEGIN
  IF opcion = 3 THEN
    SELECT d.ID_Dependencia, d.Dep_Nombre AS dep_Nombre, pd.Pde_Pais AS Pais
    FROM FHL_ProductoDependencia pd JOIN FHL_Dependencia d ON d.ID_Dependencia = pd.ID_Dependencia
    WHERE pd.Pde_ClaveProducto = ClaveProducto AND (IFNULL(pais, '') = '' OR pd.Pde_Pais = pais) ORDER BY d.Dep_Nombre;
  ELSEIF opcion = 1 THEN
    IF NOT EXISTS (SELECT 1 FROM FHL_Dependencia d WHERE d.ID_Dependencia = ID_Dependencia AND d.ID_Estatus = 1) THEN
      SELECT 1 AS Error, 'La dependencia no existe.' AS Descripcion;
    ELSEIF EXISTS (SELECT 1 FROM FHL_ProductoDependencia pd WHERE pd.Pde_ClaveProducto = ClaveProducto AND pd.ID_Dependencia = ID_Dependencia) THEN
      SELECT 1 AS Error, 'El producto ya tiene esa dependencia.' AS Descripcion;
    ELSE
      INSERT INTO FHL_ProductoDependencia (Pde_ClaveProducto, ID_Dependencia, Pde_Pais)
      VALUES (ClaveProducto, ID_Dependencia, IFNULL(NULLIF(pais, ''), (SELECT d.Dep_Pais FROM FHL_Dependencia d WHERE d.ID_Dependencia = ID_Dependencia)));
      SELECT 0 AS Error, 'Dependencia agregada.' AS Descripcion;
    END IF;
  ELSEIF opcion = 2 THEN
    DELETE FROM FHL_ProductoDependenciaRestriccion WHERE Pdr_ClaveProducto = ClaveProducto AND FHL_ProductoDependenciaRestriccion.ID_Dependencia = ID_Dependencia;
    DELETE FROM FHL_ProductoDependencia WHERE Pde_ClaveProducto = ClaveProducto AND FHL_ProductoDependencia.ID_Dependencia = ID_Dependencia;
    SELECT IF(ROW_COUNT() > 0, 0, 1) AS Error, IF(ROW_COUNT() > 0, 'Dependencia quitada.', 'El producto no tiene esa dependencia.') AS Descripcion;
  ELSE
    SELECT 1 AS Error, 'Opcion no valida.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- EXEC sp_FHL_ProductoFraccionDependenciaRestriccion @opcion 1 add / 2 remove / 3 list (TipoRestriccion, ID_TipoRestriccion) /
-- 4 the date it applies (FechaAplicaRestriccion), @ClaveProducto, @ID_Dependencia, @ID_TipoRestriccion, @FechaAplicacion
DROP PROCEDURE IF EXISTS sp_FHL_ProductoFraccionDependenciaRestriccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProductoFraccionDependenciaRestriccion(IN opcion INT, IN ClaveProducto VARCHAR(50), IN ID_Dependencia INT, IN ID_TipoRestriccion INT, IN FechaAplicacion VARCHAR(50))
BEGIN
  IF opcion = 3 THEN
    SELECT t.ID_TipoRestriccion, t.TipoRestriccion, r.FechaAplicaRestriccion
    FROM FHL_ProductoDependenciaRestriccion r JOIN FHL_TipoRestriccion t ON t.ID_TipoRestriccion = r.ID_TipoRestriccion
    WHERE r.Pdr_ClaveProducto = ClaveProducto AND r.ID_Dependencia = ID_Dependencia ORDER BY t.TipoRestriccion;
  ELSEIF opcion = 4 THEN
    SELECT r.FechaAplicaRestriccion FROM FHL_ProductoDependenciaRestriccion r
    WHERE r.Pdr_ClaveProducto = ClaveProducto AND r.ID_Dependencia = ID_Dependencia AND r.ID_TipoRestriccion = ID_TipoRestriccion AND r.FechaAplicaRestriccion IS NOT NULL;
  ELSEIF opcion = 1 THEN
    IF NOT EXISTS (SELECT 1 FROM FHL_ProductoDependencia pd WHERE pd.Pde_ClaveProducto = ClaveProducto AND pd.ID_Dependencia = ID_Dependencia) THEN
      SELECT 1 AS Error, 'El producto no tiene esa dependencia.' AS Descripcion;
    ELSEIF NOT EXISTS (SELECT 1 FROM FHL_TipoRestriccion t WHERE t.ID_TipoRestriccion = ID_TipoRestriccion AND t.ID_Estatus = 1) THEN
      SELECT 1 AS Error, 'El tipo de restriccion no existe.' AS Descripcion;
    ELSEIF EXISTS (SELECT 1 FROM FHL_ProductoDependenciaRestriccion r WHERE r.Pdr_ClaveProducto = ClaveProducto AND r.ID_Dependencia = ID_Dependencia AND r.ID_TipoRestriccion = ID_TipoRestriccion) THEN
      SELECT 1 AS Error, 'La restriccion ya estaba agregada.' AS Descripcion;
    ELSE
      INSERT INTO FHL_ProductoDependenciaRestriccion (Pdr_ClaveProducto, ID_Dependencia, ID_TipoRestriccion, FechaAplicaRestriccion)
      VALUES (ClaveProducto, ID_Dependencia, ID_TipoRestriccion, NULLIF(FechaAplicacion, ''));
      SELECT 0 AS Error, 'Restriccion agregada.' AS Descripcion;
    END IF;
  ELSEIF opcion = 2 THEN
    DELETE FROM FHL_ProductoDependenciaRestriccion WHERE Pdr_ClaveProducto = ClaveProducto
      AND FHL_ProductoDependenciaRestriccion.ID_Dependencia = ID_Dependencia AND FHL_ProductoDependenciaRestriccion.ID_TipoRestriccion = ID_TipoRestriccion;
    SELECT IF(ROW_COUNT() > 0, 0, 1) AS Error, IF(ROW_COUNT() > 0, 'Restriccion quitada.', 'El producto no tiene esa restriccion.') AS Descripcion;
  ELSE
    SELECT 1 AS Error, 'Opcion no valida.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- EXEC sp_FHL_GuardaProductoFraccionAplicaRestriccion @ClaveProducto, @ID_Dependencia, @ID_TipoRestriccion, @FehaAplicaRestriccion (sic)
DROP PROCEDURE IF EXISTS sp_FHL_GuardaProductoFraccionAplicaRestriccion;
DELIMITER //
CREATE PROCEDURE sp_FHL_GuardaProductoFraccionAplicaRestriccion(IN ClaveProducto VARCHAR(50), IN ID_Dependencia INT, IN ID_TipoRestriccion INT, IN FehaAplicaRestriccion VARCHAR(50))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_ProductoDependenciaRestriccion r WHERE r.Pdr_ClaveProducto = ClaveProducto AND r.ID_Dependencia = ID_Dependencia AND r.ID_TipoRestriccion = ID_TipoRestriccion) THEN
    SELECT 1 AS Error, 'El producto no tiene esa restriccion.' AS Descripcion;
  ELSE
    UPDATE FHL_ProductoDependenciaRestriccion r SET r.FechaAplicaRestriccion = NULLIF(FehaAplicaRestriccion, '')
    WHERE r.Pdr_ClaveProducto = ClaveProducto AND r.ID_Dependencia = ID_Dependencia AND r.ID_TipoRestriccion = ID_TipoRestriccion;
    SELECT 0 AS Error, 'Aplicacion de restriccion guardada.' AS Descripcion;
  END IF;
END //
DELIMITER ;

-- ---------------------------------------------------------------- country files: an outbound order (Osa_Referencia = sales order)
-- with its products and their classification for the country

-- exec sp_FHL_ComparaProductosPeru @SalesOrder: the order's products with their own and Peru's fraction and description
DROP PROCEDURE IF EXISTS sp_FHL_ComparaProductosPeru;
DELIMITER //
CREATE PROCEDURE sp_FHL_ComparaProductosPeru(IN SalesOrder VARCHAR(100))
BEGIN
  SELECT p.Prd_ClaveProducto AS ClaveProducto, p.Prd_Descripcion AS Descripcion, f.Pfr_Fraccion AS Fraccion, f.Pfr_DescripcionEs AS DescripcionEs,
         f.Pfr_FraccionPeru AS Fraccion_Peru, f.Pfr_DescripcionEsPeru AS Descripcion_es_Peru,
         IF(IFNULL(f.Pfr_Fraccion, '') = IFNULL(f.Pfr_FraccionPeru, ''), 'SI', 'NO') AS Igual
  FROM FHL_OrdenSalida o
  JOIN FHL_OrdenSalidaDetalle d ON d.ID_Incidencia = o.ID_Incidencia
  JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  LEFT JOIN FHL_ProductoFraccion f ON f.Pfr_ClaveProducto = p.Prd_ClaveProducto AND f.Pfr_Pais = 'PER'
  WHERE o.Osa_Referencia = SalesOrder ORDER BY p.Prd_ClaveProducto;
END //
DELIMITER ;

-- exec sp_FHL_GeneraArchivoPeru @SalesOrder: the invoice lines with Peru's classification
DROP PROCEDURE IF EXISTS sp_FHL_GeneraArchivoPeru;
DELIMITER //
CREATE PROCEDURE sp_FHL_GeneraArchivoPeru(IN SalesOrder VARCHAR(100))
BEGIN
  SELECT o.Osa_Referencia AS SalesOrder, p.Prd_ClaveProducto AS ClaveProducto, IFNULL(f.Pfr_DescripcionEsPeru, p.Prd_Descripcion) AS Descripcion,
         IFNULL(f.Pfr_FraccionPeru, f.Pfr_Fraccion) AS Fraccion, d.Osd_Cantidad AS Cantidad, IFNULL(f.Pfr_Peso, p.Prd_PesoNeto) AS Peso
  FROM FHL_OrdenSalida o
  JOIN FHL_OrdenSalidaDetalle d ON d.ID_Incidencia = o.ID_Incidencia
  JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  LEFT JOIN FHL_ProductoFraccion f ON f.Pfr_ClaveProducto = p.Prd_ClaveProducto AND f.Pfr_Pais = 'PER'
  WHERE o.Osa_Referencia = SalesOrder ORDER BY p.Prd_ClaveProducto;
END //
DELIMITER ;

-- exec sp_FHL_GeneraArchivoEcuador @SalesOrder: the invoice lines with Ecuador's classification, or one row Error/Descripcion
-- naming a product that has none
DROP PROCEDURE IF EXISTS sp_FHL_GeneraArchivoEcuador;
DELIMITER //
CREATE PROCEDURE sp_FHL_GeneraArchivoEcuador(IN SalesOrder VARCHAR(100))
BEGIN
  DECLARE falta VARCHAR(50) DEFAULT (SELECT p.Prd_ClaveProducto FROM FHL_OrdenSalida o
    JOIN FHL_OrdenSalidaDetalle d ON d.ID_Incidencia = o.ID_Incidencia JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
    LEFT JOIN FHL_ProductoFraccion f ON f.Pfr_ClaveProducto = p.Prd_ClaveProducto AND f.Pfr_Pais = 'ECU'
    WHERE o.Osa_Referencia = SalesOrder AND f.Pfr_Fraccion IS NULL ORDER BY p.Prd_ClaveProducto LIMIT 1);
  IF falta IS NOT NULL THEN
    SELECT 1 AS Error, CONCAT('El producto ', falta, ' no tiene fraccion de Ecuador.') AS Descripcion;
  ELSE
    SELECT o.Osa_Referencia AS SalesOrder, p.Prd_ClaveProducto AS ClaveProducto, IFNULL(f.Pfr_Descripcion, p.Prd_Descripcion) AS Descripcion,
           f.Pfr_Fraccion AS Fraccion, d.Osd_Cantidad AS Cantidad, f.Pfr_AD_VALOREM AS AD_VALOREM, f.Pfr_Iva AS Iva
    FROM FHL_OrdenSalida o
    JOIN FHL_OrdenSalidaDetalle d ON d.ID_Incidencia = o.ID_Incidencia
    JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
    JOIN FHL_ProductoFraccion f ON f.Pfr_ClaveProducto = p.Prd_ClaveProducto AND f.Pfr_Pais = 'ECU'
    WHERE o.Osa_Referencia = SalesOrder ORDER BY p.Prd_ClaveProducto;
  END IF;
END //
DELIMITER ;

-- exec sp_FHL_GeneraArchivoBolivia 'Orden': b2bCab (the order), b2bDet (its lines with Bolivia's classification), b2bTotal
DROP PROCEDURE IF EXISTS sp_FHL_GeneraArchivoBolivia;
DELIMITER //
CREATE PROCEDURE sp_FHL_GeneraArchivoBolivia(IN Orden VARCHAR(100))
BEGIN
  SELECT o.ID_Incidencia, o.Osa_Referencia AS Orden, e.Ene_RazonSocial AS Cliente, o.Osa_FechaRegistro AS Fecha
  FROM FHL_OrdenSalida o LEFT JOIN MELVIFEN_EntidadNegocio e ON e.ID_EntidadNegocio = o.ID_EntidadNegocioClienteDestino
  WHERE o.Osa_Referencia = Orden;
  SELECT p.Prd_ClaveProducto AS ClaveProducto, IFNULL(f.Pfr_Descripcion, p.Prd_Descripcion) AS Descripcion, f.Pfr_Fraccion AS Fraccion,
         d.Osd_Cantidad AS Cantidad, IFNULL(f.Pfr_Peso, p.Prd_PesoNeto) AS Peso
  FROM FHL_OrdenSalida o
  JOIN FHL_OrdenSalidaDetalle d ON d.ID_Incidencia = o.ID_Incidencia
  JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  LEFT JOIN FHL_ProductoFraccion f ON f.Pfr_ClaveProducto = p.Prd_ClaveProducto AND f.Pfr_Pais = 'BOL'
  WHERE o.Osa_Referencia = Orden ORDER BY p.Prd_ClaveProducto;
  SELECT COUNT(d.ID_Producto) AS Partidas, IFNULL(SUM(d.Osd_Cantidad), 0) AS Cantidad
  FROM FHL_OrdenSalida o JOIN FHL_OrdenSalidaDetalle d ON d.ID_Incidencia = o.ID_Incidencia WHERE o.Osa_Referencia = Orden;
END //
DELIMITER ;

-- ---------------------------------------------------------------- ticket search

-- exec sp_FHL_BuscaIncidencia '<Orden>': the ticket whose number (or order number) that is.
DROP PROCEDURE IF EXISTS sp_FHL_BuscaIncidencia;
DELIMITER //
CREATE PROCEDURE sp_FHL_BuscaIncidencia(IN Orden VARCHAR(100))
BEGIN
  SELECT o.ID_Incidencia, o.Osa_Orden, o.Osa_Referencia, o.ID_Estatus, o.Osa_FechaRegistro
  FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = TRIM(Orden) OR o.Osa_Orden = TRIM(Orden);
END //
DELIMITER ;

-- exec sp_FHL_BuscaIncidencia_PRODUCTO '<producto>','<pais>': the tickets that carry that product (its key), with the
-- product's classification for that country.
DROP PROCEDURE IF EXISTS sp_FHL_BuscaIncidencia_PRODUCTO;
DELIMITER //
CREATE PROCEDURE sp_FHL_BuscaIncidencia_PRODUCTO(IN producto VARCHAR(50), IN pais VARCHAR(10))
BEGIN
  SELECT o.ID_Incidencia, o.Osa_Orden, o.Osa_Referencia, p.Prd_ClaveProducto, p.Prd_Descripcion, d.Osd_Cantidad, f.Pfr_Fraccion
  FROM FHL_OrdenSalida o
  JOIN FHL_OrdenSalidaDetalle d ON d.ID_OrdenSalida = o.ID_OrdenSalida
  JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  LEFT JOIN FHL_ProductoFraccion f ON f.Pfr_ClaveProducto = p.Prd_ClaveProducto AND f.Pfr_Pais = pais
  WHERE p.Prd_ClaveProducto = TRIM(producto) ORDER BY o.ID_Incidencia;
END //
DELIMITER ;
