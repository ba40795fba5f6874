-- Tickets (incidencias) — links, processes, detail, documents, customs data.

-- sp_MELVIFEN_IncidenciaRelacion 0,'padre' (children) | 1,'padre','hijo','persona' (link) | 2,... (cancel the link)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IncidenciaRelacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IncidenciaRelacion(IN Opcion INT, IN ID_Incidencia VARCHAR(30), IN ID_IncidenciaHijo VARCHAR(30), IN ID_Persona INT)
proc: BEGIN
  DECLARE vPadre VARCHAR(30) DEFAULT TRIM(ID_Incidencia);
  DECLARE vHijo VARCHAR(30) DEFAULT NULLIF(TRIM(ID_IncidenciaHijo), '');
  IF IFNULL(Opcion, 0) = 0 THEN
    SELECT r.ID_IncidenciaRelacion, r.ID_Incidencia, r.ID_IncidenciaHijo, r.ID_Estatus, r.ID_PersonaUsuario, r.Ire_FechaRegistro
    FROM MELVIFEN_IncidenciaRelacion r WHERE r.ID_Incidencia = vPadre AND r.ID_Estatus = 1 ORDER BY r.ID_IncidenciaRelacion;
    LEAVE proc;
  END IF;
  IF Opcion = 1 THEN
    IF vHijo IS NULL OR vHijo = vPadre THEN SELECT 1 AS Error, 'El ticket hijo no es válido.' AS ErrorDesc; LEAVE proc; END IF;
    IF EXISTS (SELECT 1 FROM MELVIFEN_IncidenciaRelacion r WHERE r.ID_Incidencia = vPadre AND r.ID_IncidenciaHijo = vHijo AND r.ID_Estatus = 1) THEN
      SELECT 1 AS Error, 'Los tickets ya están relacionados.' AS ErrorDesc; LEAVE proc;
    END IF;
    INSERT INTO MELVIFEN_IncidenciaRelacion (ID_Incidencia, ID_IncidenciaHijo, ID_PersonaUsuario) VALUES (vPadre, vHijo, NULLIF(ID_Persona, 0));
  ELSE
    UPDATE MELVIFEN_IncidenciaRelacion r SET r.ID_Estatus = 2, r.ID_PersonaUsuario = NULLIF(ID_Persona, 0)
    WHERE r.ID_Incidencia = vPadre AND r.ID_IncidenciaHijo = vHijo AND r.ID_Estatus = 1;
    IF ROW_COUNT() = 0 THEN SELECT 1 AS Error, 'Los tickets no están relacionados.' AS ErrorDesc; LEAVE proc; END IF;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_IncidenciaRelacionConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_IncidenciaRelacionConsulta(IN ID_Incidencia VARCHAR(30))
BEGIN
  CALL sp_MELVIFEN_IncidenciaRelacion(0, ID_Incidencia, NULL, NULL);
END //
DELIMITER ;

-- EXEC sp_FHL_IncidenciaRelacion opcion (1 link / 2 unlink), 'padre', 'hijo', usuario
DROP PROCEDURE IF EXISTS sp_FHL_IncidenciaRelacion;
DELIMITER //
CREATE PROCEDURE sp_FHL_IncidenciaRelacion(IN Opcion INT, IN ID_Incidencia VARCHAR(30), IN ID_IncidenciaHijo VARCHAR(30), IN ID_PersonaUsuario INT)
BEGIN
  CALL sp_MELVIFEN_IncidenciaRelacion(IF(Opcion = 1, 1, 2), ID_Incidencia, ID_IncidenciaHijo, ID_PersonaUsuario);
END //
DELIMITER ;

-- Exec sp_MELVIFEN_AgregaProcesos 'ticket','proceso','usuario': the ticket enters that process.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_AgregaProcesos;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_AgregaProcesos(IN ID_Incidencia VARCHAR(30), IN ID_Proceso INT, IN ID_PersonaUsuario INT)
proc: BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Incidencia i WHERE i.ID_Incidencia = TRIM(ID_Incidencia)) THEN
    SELECT 1 AS Error, 'El ticket no existe.' AS ErrorDesc; LEAVE proc;
  END IF;
  IF IFNULL(ID_Proceso, 0) <= 0 THEN SELECT 1 AS Error, 'Falta el proceso.' AS ErrorDesc; LEAVE proc; END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_IncidenciaDetalle d WHERE d.ID_Incidencia = TRIM(ID_Incidencia) AND d.ID_Proceso = ID_Proceso AND d.ID_Estatus = 1) THEN
    SELECT 1 AS Error, 'El ticket ya tiene ese proceso.' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_IncidenciaDetalle (ID_Incidencia, ID_Proceso, ID_PersonaUsuario) VALUES (TRIM(ID_Incidencia), ID_Proceso, NULLIF(ID_PersonaUsuario, 0));
  UPDATE MELVIFEN_Incidencia i SET i.ID_Proceso = ID_Proceso WHERE i.ID_Incidencia = TRIM(ID_Incidencia);
  SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_IncidenciaDetalle;
END //
DELIMITER ;

-- EXEC Sp_MELVIFEN_ADS_ActualizaEstatusA @ID_Incidencia, @ID_Proceso (NULL = all), @Id_IncidenciaDetalle (NULL = all),
--   @Id_Persona, @Fecha (NULL = now), @Condicion = 'T' (terminate)
DROP PROCEDURE IF EXISTS Sp_MELVIFEN_ADS_ActualizaEstatusA;
DELIMITER //
CREATE PROCEDURE Sp_MELVIFEN_ADS_ActualizaEstatusA(IN ID_Incidencia VARCHAR(30), IN ID_Proceso INT, IN Id_IncidenciaDetalle INT,
  IN Id_Persona INT, IN Fecha VARCHAR(30), IN Condicion VARCHAR(5))
BEGIN
  UPDATE MELVIFEN_IncidenciaDetalle d SET d.ID_Estatus = IF(Condicion = 'T', 2, d.ID_Estatus),
    d.Ide_FechaTermino = IFNULL(fn_MELVIFEN_PrcTextoAFecha(IF(Fecha = '-1', NULL, Fecha)), NOW())
  WHERE d.ID_Incidencia = TRIM(ID_Incidencia) AND d.ID_Estatus = 1
    AND (IFNULL(ID_Proceso, 0) <= 0 OR d.ID_Proceso = ID_Proceso)
    AND (IFNULL(Id_IncidenciaDetalle, 0) <= 0 OR d.ID_IncidenciaDetalle = Id_IncidenciaDetalle);
  IF ROW_COUNT() = 0 THEN
    SELECT 1 AS Error, 'El ticket no tiene procesos abiertos.' AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_IncidenciaDetalle @tipo = 0, @ID_Incidencia, @ID_PersonaUsuario: the ticket's processes.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IncidenciaDetalle;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IncidenciaDetalle(IN Tipo INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT)
BEGIN
  SELECT d.ID_IncidenciaDetalle, d.ID_Incidencia, d.ID_Proceso, d.ID_Estatus, d.ID_PersonaUsuario, d.Ide_FechaRegistro, d.Ide_FechaTermino
  FROM MELVIFEN_IncidenciaDetalle d WHERE d.ID_Incidencia = TRIM(ID_Incidencia) ORDER BY d.ID_IncidenciaDetalle;
END //
DELIMITER ;

-- EXEC sp_MELVIFEN_IncidenciaDocumento @Tipo = 1 load | 2 save (id 0 = new) | 3 delete | 4 digitized | 5 delivered, ...
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IncidenciaDocumento;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IncidenciaDocumento(IN Tipo INT, IN ID_IncidenciaDocumento INT, IN ID_Incidencia VARCHAR(30), IN ID_Documento INT,
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN Idoc_Observaciones VARCHAR(500), IN Idoc_Referencia VARCHAR(100),
  IN ID_DocumentoComportamiento INT, IN ID_IncidenciaManifiesto VARCHAR(30), IN ID_PersonaEntidad INT, IN ID_IncidenciaDocumentoAsociado INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_IncidenciaDocumento, 0);
  IF Tipo = 1 THEN
    SELECT d.* FROM MELVIFEN_IncidenciaDocumento d
    WHERE (vId <= 0 OR d.ID_IncidenciaDocumento = vId) AND (ID_Incidencia IS NULL OR d.ID_Incidencia = ID_Incidencia)
      AND (IFNULL(ID_Documento, 0) <= 0 OR d.ID_Documento = ID_Documento)
      AND (ID_IncidenciaManifiesto IS NULL OR d.ID_IncidenciaManifiesto = ID_IncidenciaManifiesto)
    ORDER BY d.ID_IncidenciaDocumento;
    LEAVE proc;
  END IF;
  IF Tipo = 2 AND vId = 0 THEN
    IF ID_Incidencia IS NULL OR IFNULL(ID_Documento, 0) <= 0 THEN
      SELECT 1 AS Error, 'Faltan el ticket o el documento.' AS ErrorDesc, 0 AS ID_IncidenciaDocumento; LEAVE proc;
    END IF;
    INSERT INTO MELVIFEN_IncidenciaDocumento (ID_Incidencia, ID_Documento, ID_Estatus, ID_PersonaUsuario, Idoc_Observaciones, Idoc_Referencia,
      ID_DocumentoComportamiento, ID_IncidenciaManifiesto, ID_IncidenciaDocumentoAsociado)
    VALUES (ID_Incidencia, ID_Documento, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), NULLIF(ID_PersonaUsuario, 0), Idoc_Observaciones,
      Idoc_Referencia, NULLIF(ID_DocumentoComportamiento, 0), ID_IncidenciaManifiesto, NULLIF(ID_IncidenciaDocumentoAsociado, 0));
    SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_IncidenciaDocumento; LEAVE proc;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_IncidenciaDocumento d WHERE d.ID_IncidenciaDocumento = vId) THEN
    SELECT 1 AS Error, 'El documento del ticket no existe.' AS ErrorDesc, vId AS ID_IncidenciaDocumento; LEAVE proc;
  END IF;
  CASE Tipo
    WHEN 2 THEN UPDATE MELVIFEN_IncidenciaDocumento d SET d.ID_Documento = IFNULL(NULLIF(ID_Documento, 0), d.ID_Documento),
        d.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, d.ID_Estatus), d.Idoc_Observaciones = IFNULL(Idoc_Observaciones, d.Idoc_Observaciones),
        d.Idoc_Referencia = IFNULL(Idoc_Referencia, d.Idoc_Referencia), d.ID_PersonaUsuario = IFNULL(NULLIF(ID_PersonaUsuario, 0), d.ID_PersonaUsuario)
      WHERE d.ID_IncidenciaDocumento = vId;
    WHEN 3 THEN DELETE FROM MELVIFEN_IncidenciaDocumento WHERE MELVIFEN_IncidenciaDocumento.ID_IncidenciaDocumento = vId;
    WHEN 4 THEN UPDATE MELVIFEN_IncidenciaDocumento d SET d.Idoc_FechaDigitalizacion = NOW() WHERE d.ID_IncidenciaDocumento = vId;
    WHEN 5 THEN UPDATE MELVIFEN_IncidenciaDocumento d SET d.Idoc_FechaEntrega = NOW() WHERE d.ID_IncidenciaDocumento = vId;
    ELSE BEGIN END;
  END CASE;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_IncidenciaDocumento;
END //
DELIMITER ;

-- EXECute sp_MELVIFEN_IncidenciaDocumentoDocufy @Tipo = 0, @ID_Incidencia, @ID_IncidenciaDocumento, @ID_DocufyDocuments,
--   @IdocD_FechaDigitalizacion (required), @IdocD_Numpage, @ID_Documento: records the scan and marks the document digitized.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IncidenciaDocumentoDocufy;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IncidenciaDocumentoDocufy(IN Tipo INT, IN ID_Incidencia VARCHAR(30), IN ID_IncidenciaDocumento INT,
  IN ID_DocufyDocuments INT, IN IdocD_FechaDigitalizacion VARCHAR(30), IN IdocD_Numpage VARCHAR(20), IN ID_Documento INT)
proc: BEGIN
  DECLARE vFecha DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(IdocD_FechaDigitalizacion);
  IF ID_Incidencia IS NULL OR vFecha IS NULL THEN
    SELECT 1 AS Error, 'Faltan el ticket o la fecha de digitalización.' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_IncidenciaDocumentoDocufy (ID_Incidencia, ID_IncidenciaDocumento, ID_DocufyDocuments, ID_Documento, IdocD_FechaDigitalizacion, IdocD_Numpage)
  VALUES (ID_Incidencia, ID_IncidenciaDocumento, ID_DocufyDocuments, ID_Documento, vFecha, IdocD_Numpage);
  UPDATE MELVIFEN_IncidenciaDocumento d SET d.Idoc_FechaDigitalizacion = vFecha
  WHERE d.ID_Incidencia = ID_Incidencia AND (d.ID_IncidenciaDocumento = ID_IncidenciaDocumento OR (ID_IncidenciaDocumento IS NULL AND d.ID_Documento = ID_Documento));
  SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_IncidenciaDocumentoDocufy;
END //
DELIMITER ;

-- Customs data: @ID_AduanaIncidencia 0 = new (ticket required); on an update only the values sent change. Std result + the id.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_AduanaIncidencia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_AduanaIncidencia(IN ID_AduanaIncidencia INT, IN ID_Incidencia VARCHAR(30), IN ID_IncidenciaOrdenEntrada VARCHAR(30),
  IN ID_IncidenciaOrdenSalida VARCHAR(30), IN ID_Aduana INT, IN ID_Unidad INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT,
  IN ID_EntidadNegocioImportador INT, IN ID_MaterialPeligroso INT, IN Ain_GUIAMaster VARCHAR(50), IN Ain_GUIAHouse VARCHAR(50),
  IN Ain_Pedimento VARCHAR(50), IN Ain_Control VARCHAR(50), IN Ain_Peso DECIMAL(18,4), IN Ain_Bultos DECIMAL(18,4), IN Ain_Volumen DECIMAL(18,4),
  IN Ain_Alto DECIMAL(18,4), IN Ain_Largo DECIMAL(18,4), IN Ain_Ancho DECIMAL(18,4), IN Ain_FechaRegistro VARCHAR(30), IN DevuelveSet INT,
  IN ID_IncidenciaOrdenPrevio VARCHAR(30), IN ID_UnidadMedidaPeso INT, IN ID_UnidadMedidaDimension INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_AduanaIncidencia, 0);
  IF vId = 0 THEN
    IF ID_Incidencia IS NULL THEN SELECT 1 AS Error, 'Falta el ticket.' AS ErrorDesc, 0 AS ID_AduanaIncidencia; LEAVE proc; END IF;
    INSERT INTO MELVIFEN_AduanaIncidencia (ID_Incidencia, ID_IncidenciaOrdenEntrada, ID_IncidenciaOrdenSalida, ID_IncidenciaOrdenPrevio, ID_Aduana,
      ID_Unidad, ID_UnidadMedidaPeso, ID_UnidadMedidaDimension, ID_Estatus, ID_PersonaUsuario, ID_EntidadNegocioImportador, ID_MaterialPeligroso,
      Ain_GUIAMaster, Ain_GUIAHouse, Ain_Pedimento, Ain_Control, Ain_Peso, Ain_Bultos, Ain_Volumen, Ain_Alto, Ain_Largo, Ain_Ancho, Ain_FechaRegistro)
    VALUES (ID_Incidencia, ID_IncidenciaOrdenEntrada, ID_IncidenciaOrdenSalida, ID_IncidenciaOrdenPrevio, ID_Aduana, ID_Unidad, ID_UnidadMedidaPeso,
      ID_UnidadMedidaDimension, IFNULL(ID_Estatus, 1), ID_PersonaUsuario, ID_EntidadNegocioImportador, ID_MaterialPeligroso, Ain_GUIAMaster,
      Ain_GUIAHouse, Ain_Pedimento, Ain_Control, Ain_Peso, Ain_Bultos, Ain_Volumen, Ain_Alto, Ain_Largo, Ain_Ancho,
      IFNULL(fn_MELVIFEN_PrcTextoAFecha(Ain_FechaRegistro), NOW()));
    SET vId = LAST_INSERT_ID();
  ELSE
    IF NOT EXISTS (SELECT 1 FROM MELVIFEN_AduanaIncidencia a WHERE a.ID_AduanaIncidencia = vId) THEN
      SELECT 1 AS Error, 'Los datos de aduana no existen.' AS ErrorDesc, vId AS ID_AduanaIncidencia; LEAVE proc;
    END IF;
    UPDATE MELVIFEN_AduanaIncidencia a SET a.ID_Incidencia = IFNULL(ID_Incidencia, a.ID_Incidencia),
      a.ID_IncidenciaOrdenEntrada = IFNULL(ID_IncidenciaOrdenEntrada, a.ID_IncidenciaOrdenEntrada),
      a.ID_IncidenciaOrdenSalida = IFNULL(ID_IncidenciaOrdenSalida, a.ID_IncidenciaOrdenSalida),
      a.ID_IncidenciaOrdenPrevio = IFNULL(ID_IncidenciaOrdenPrevio, a.ID_IncidenciaOrdenPrevio), a.ID_Aduana = IFNULL(ID_Aduana, a.ID_Aduana),
      a.ID_Unidad = IFNULL(ID_Unidad, a.ID_Unidad), a.ID_UnidadMedidaPeso = IFNULL(ID_UnidadMedidaPeso, a.ID_UnidadMedidaPeso),
      a.ID_UnidadMedidaDimension = IFNULL(ID_UnidadMedidaDimension, a.ID_UnidadMedidaDimension), a.ID_Estatus = IFNULL(ID_Estatus, a.ID_Estatus),
      a.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, a.ID_PersonaUsuario),
      a.ID_EntidadNegocioImportador = IFNULL(ID_EntidadNegocioImportador, a.ID_EntidadNegocioImportador),
      a.ID_MaterialPeligroso = IFNULL(ID_MaterialPeligroso, a.ID_MaterialPeligroso), a.Ain_GUIAMaster = IFNULL(Ain_GUIAMaster, a.Ain_GUIAMaster),
      a.Ain_GUIAHouse = IFNULL(Ain_GUIAHouse, a.Ain_GUIAHouse), a.Ain_Pedimento = IFNULL(Ain_Pedimento, a.Ain_Pedimento),
      a.Ain_Control = IFNULL(Ain_Control, a.Ain_Control), a.Ain_Peso = IFNULL(Ain_Peso, a.Ain_Peso), a.Ain_Bultos = IFNULL(Ain_Bultos, a.Ain_Bultos),
      a.Ain_Volumen = IFNULL(Ain_Volumen, a.Ain_Volumen), a.Ain_Alto = IFNULL(Ain_Alto, a.Ain_Alto), a.Ain_Largo = IFNULL(Ain_Largo, a.Ain_Largo),
      a.Ain_Ancho = IFNULL(Ain_Ancho, a.Ain_Ancho)
    WHERE a.ID_AduanaIncidencia = vId;
  END IF;
  SELECT 0 AS Error, 'Datos de aduana guardados.' AS ErrorDesc, vId AS ID_AduanaIncidencia;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_AduanaIncidenciaConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_AduanaIncidenciaConsulta(IN ID_AduanaIncidencia INT, IN ID_Incidencia VARCHAR(30), IN Referencia VARCHAR(50))
BEGIN
  SELECT a.* FROM MELVIFEN_AduanaIncidencia a
  WHERE (ID_AduanaIncidencia IS NULL OR a.ID_AduanaIncidencia = ID_AduanaIncidencia)
    AND (ID_Incidencia IS NULL OR a.ID_Incidencia = ID_Incidencia) AND (Referencia IS NULL OR a.Ain_Control = Referencia)
  ORDER BY a.ID_AduanaIncidencia;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenSalida_Consulta_AduanIncidencia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenSalida_Consulta_AduanIncidencia(IN ID_IncidenciaOrdenSalida VARCHAR(30))
BEGIN
  SELECT a.* FROM MELVIFEN_AduanaIncidencia a WHERE a.ID_IncidenciaOrdenSalida = ID_IncidenciaOrdenSalida ORDER BY a.ID_AduanaIncidencia;
END //
DELIMITER ;
