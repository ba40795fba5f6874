-- Accounting, screen objects, manifest crew, work orders, periods, permissions, persons,
-- favourite products, product valuation, transaction monitor, fuel vouchers, zones.

-- sp_MELVIFEN_Contabilidad_Movimiento op,'ini','fin',concepto,cuenta,estatus,usuario,cantidad,total,'fechaAplica',tipoRegistro
-- op 1 movements of a concept (in the range when given), 2 accounts, 3 statuses, 4 movement types, 5 save a movement,
-- 6 one account, 7 natures.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Contabilidad_Movimiento;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Contabilidad_Movimiento(IN Opcion INT, IN FechaIni VARCHAR(30), IN FechaFin VARCHAR(30),
  IN ID_ConceptosCuentas INT, IN ID_CuentaContable INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN ccc_Cantidad DECIMAL(18,4),
  IN ccc_Total DECIMAL(18,4), IN ccc_FechaAplicacion VARCHAR(30), IN ID_TipoRegistroConcepto INT)
proc: BEGIN
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaIni);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(FechaFin);
  CASE Opcion
    WHEN 1 THEN
      SELECT m.*, c.NumeroCuenta, c.DescripcionCuenta FROM MELVIFEN_ContabilidadMovimiento m
        LEFT JOIN MELVIFEN_ContabilidadCuenta c ON c.ID_CuentaContable = m.ID_CuentaContable
      WHERE m.ID_ConceptosCuentas = ID_ConceptosCuentas
        AND (vIni IS NULL OR m.ccc_FechaAplicacion >= DATE(vIni)) AND (vFin IS NULL OR m.ccc_FechaAplicacion <= DATE(vFin))
      ORDER BY m.ID_ContabilidadMovimiento;
    WHEN 2 THEN SELECT c.* FROM MELVIFEN_ContabilidadCuenta c WHERE c.ID_Estatus = 1 ORDER BY c.NumeroCuenta;
    WHEN 3 THEN SELECT 1 AS ID_Estatus, 'Activo' AS Est_Descripcion UNION ALL SELECT 2, 'Inactivo';
    WHEN 4 THEN SELECT 1 AS ID_TipoRegistroConcepto, 'Cargo' AS Trc_Descripcion UNION ALL SELECT 2, 'Abono';
    WHEN 6 THEN SELECT c.* FROM MELVIFEN_ContabilidadCuenta c WHERE c.ID_CuentaContable = ID_CuentaContable;
    WHEN 7 THEN SELECT 1 AS ID_Naturaleza, 'Deudora' AS Nat_Descripcion UNION ALL SELECT 2, 'Acreedora';
    WHEN 5 THEN
      IF IFNULL(ID_ConceptosCuentas, 0) <= 0 OR NOT EXISTS (SELECT 1 FROM MELVIFEN_ContabilidadCuenta c WHERE c.ID_CuentaContable = ID_CuentaContable) THEN
        SELECT 1 AS Error, 'Faltan el concepto o una cuenta contable válida.' AS ErrorDesc; LEAVE proc;
      END IF;
      INSERT INTO MELVIFEN_ContabilidadMovimiento (ID_ConceptosCuentas, ID_CuentaContable, ID_Estatus, ID_PersonaUsuario, ccc_Cantidad, ccc_Total,
        ccc_FechaAplicacion, ID_TipoRegistroConcepto)
      VALUES (ID_ConceptosCuentas, ID_CuentaContable, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario, IFNULL(ccc_Cantidad, 0),
        IFNULL(ccc_Total, 0), IFNULL(DATE(fn_MELVIFEN_PrcTextoAFecha(ccc_FechaAplicacion)), CURDATE()), ID_TipoRegistroConcepto);
      SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_ContabilidadMovimiento;
    ELSE SELECT 1 AS Error, 'Opción no válida.' AS ErrorDesc;
  END CASE;
END //
DELIMITER ;

-- sp_MELVIFEN_Contabilidad_CargaCuentaContable 0, id (0 = new), usuario, 'numero', 'descripcion', estatus, naturaleza
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Contabilidad_CargaCuentaContable;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Contabilidad_CargaCuentaContable(IN Opcion INT, IN ID_CuentaContable INT, IN ID_PersonaUsuario INT,
  IN NumeroCuenta VARCHAR(50), IN DescripcionCuenta VARCHAR(200), IN ID_Estatus INT, IN ID_Naturaleza INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_CuentaContable, 0);
  IF NULLIF(TRIM(NumeroCuenta), '') IS NULL OR NULLIF(TRIM(DescripcionCuenta), '') IS NULL THEN
    SELECT 1 AS Error, 'Faltan el número o la descripción de la cuenta.' AS ErrorDesc, vId AS ID_CuentaContable; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_ContabilidadCuenta c WHERE c.NumeroCuenta = TRIM(NumeroCuenta) AND c.ID_CuentaContable <> vId) THEN
    SELECT 1 AS Error, CONCAT('La cuenta ', TRIM(NumeroCuenta), ' ya existe.') AS ErrorDesc, vId AS ID_CuentaContable; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_ContabilidadCuenta (NumeroCuenta, DescripcionCuenta, ID_Estatus, ID_Naturaleza, ID_PersonaUsuario)
    VALUES (TRIM(NumeroCuenta), TRIM(DescripcionCuenta), IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), NULLIF(ID_Naturaleza, 0), ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_ContabilidadCuenta c SET c.NumeroCuenta = TRIM(NumeroCuenta), c.DescripcionCuenta = TRIM(DescripcionCuenta),
      c.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, c.ID_Estatus), c.ID_Naturaleza = NULLIF(ID_Naturaleza, 0), c.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE c.ID_CuentaContable = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_CuentaContable;
END //
DELIMITER ;

-- sp_MELVIFEN_HabilitaObjetos 0,'objeto',persona,entidad: the objects (a name prefix) the person may enable for the entity;
-- 1,'MELVIFEN240',persona,entidad: Habilita 1/0 for the ticket calculation.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_HabilitaObjetos;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_HabilitaObjetos(IN Opcion INT, IN Objeto VARCHAR(100), IN ID_Persona INT, IN ID_EntidadNegocio INT)
BEGIN
  IF Opcion = 1 THEN
    SELECT IF(EXISTS (SELECT 1 FROM MELVIFEN_HabilitaObjeto h WHERE h.Objeto = Objeto AND h.ID_Persona = ID_Persona
              AND h.ID_EntidadNegocio IN (0, IFNULL(ID_EntidadNegocio, 0)) AND h.Hob_Habilitado = 1), 1, 0) AS Habilita;
  ELSE
    SELECT h.Objeto, h.ID_Persona, h.ID_EntidadNegocio, h.Hob_Habilitado FROM MELVIFEN_HabilitaObjeto h
    WHERE h.Objeto LIKE CONCAT(IFNULL(Objeto, ''), '%') AND h.ID_Persona = ID_Persona AND h.ID_EntidadNegocio IN (0, IFNULL(ID_EntidadNegocio, 0))
    ORDER BY h.Objeto;
  END IF;
END //
DELIMITER ;

-- Helpers on a manifest: add (@ID_Incidencia given) or disable (@ID_Estatus = 2, by manifest/ticket and helper). Std result.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ManifiestoAxuliares;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ManifiestoAxuliares(IN ID_Manifiesto INT, IN ID_Auxiliar INT, IN ID_Usuario INT, IN ID_Transportista INT,
  IN ID_Estatus INT, IN ID_Incidencia VARCHAR(30))
proc: BEGIN
  IF ID_Auxiliar IS NULL THEN SELECT 1 AS Error, 'Falta el auxiliar.' AS ErrorDesc; LEAVE proc; END IF;
  IF ID_Estatus = 2 THEN
    UPDATE MELVIFEN_ManifiestoAuxiliar a SET a.ID_Estatus = 2, a.ID_PersonaUsuario = ID_Usuario
    WHERE a.ID_PersonaAuxiliar = ID_Auxiliar AND a.ID_Estatus = 1
      AND (a.ID_Manifiesto = ID_Manifiesto OR a.ID_Incidencia = ID_Incidencia);
    IF ROW_COUNT() = 0 THEN SELECT 1 AS Error, 'El auxiliar no está activo en el manifiesto.' AS ErrorDesc; LEAVE proc; END IF;
    SELECT 0 AS Error, 'Auxiliar inhabilitado.' AS ErrorDesc; LEAVE proc;
  END IF;
  IF ID_Incidencia IS NULL AND ID_Manifiesto IS NULL THEN SELECT 1 AS Error, 'Falta el manifiesto.' AS ErrorDesc; LEAVE proc; END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_ManifiestoAuxiliar a WHERE a.ID_PersonaAuxiliar = ID_Auxiliar AND a.ID_Estatus = 1
             AND (a.ID_Incidencia = ID_Incidencia OR a.ID_Manifiesto = ID_Manifiesto)) THEN
    SELECT 1 AS Error, 'El auxiliar ya está en el manifiesto.' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_ManifiestoAuxiliar (ID_Manifiesto, ID_Incidencia, ID_PersonaAuxiliar, ID_Transportista, ID_Estatus, ID_PersonaUsuario)
  VALUES (ID_Manifiesto, ID_Incidencia, ID_Auxiliar, ID_Transportista, IFNULL(ID_Estatus, 1), ID_Usuario);
  SELECT 0 AS Error, 'Auxiliar agregado.' AS ErrorDesc, LAST_INSERT_ID() AS ID_ManifiestoAuxiliar;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ManifiestoAuxiliar_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ManifiestoAuxiliar_Consulta(IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT)
BEGIN
  SELECT a.* FROM MELVIFEN_ManifiestoAuxiliar a
  WHERE a.ID_Incidencia = ID_Incidencia AND (ID_Estatus IS NULL OR a.ID_Estatus = ID_Estatus) ORDER BY a.ID_ManifiestoAuxiliar;
END //
DELIMITER ;

-- Drivers: @ID_ManifiestoOperador NULL = add; @ID_Estatus = 2 disables (by id, or by ticket and driver). Std result.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ManifiestoOperador;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ManifiestoOperador(IN ID_ManifiestoOperador INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaOperador INT,
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN ID_Vehiculo INT)
proc: BEGIN
  IF ID_Estatus = 2 THEN
    UPDATE MELVIFEN_ManifiestoOperador o SET o.ID_Estatus = 2, o.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE o.ID_Estatus = 1 AND (o.ID_ManifiestoOperador = ID_ManifiestoOperador
      OR (ID_ManifiestoOperador IS NULL AND o.ID_Incidencia = ID_Incidencia AND o.ID_PersonaOperador = ID_PersonaOperador));
    IF ROW_COUNT() = 0 THEN SELECT 1 AS Error, 'El operador no está activo en el manifiesto.' AS ErrorDesc; LEAVE proc; END IF;
    SELECT 0 AS Error, 'Operador inhabilitado.' AS ErrorDesc; LEAVE proc;
  END IF;
  IF ID_Incidencia IS NULL OR ID_PersonaOperador IS NULL THEN SELECT 1 AS Error, 'Faltan el manifiesto o el operador.' AS ErrorDesc; LEAVE proc; END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_ManifiestoOperador o WHERE o.ID_Incidencia = ID_Incidencia AND o.ID_PersonaOperador = ID_PersonaOperador AND o.ID_Estatus = 1) THEN
    SELECT 1 AS Error, 'El operador ya está en el manifiesto.' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_ManifiestoOperador (ID_Incidencia, ID_PersonaOperador, ID_Vehiculo, ID_Estatus, ID_PersonaUsuario)
  VALUES (ID_Incidencia, ID_PersonaOperador, ID_Vehiculo, IFNULL(ID_Estatus, 1), ID_PersonaUsuario);
  SELECT 0 AS Error, 'Operador agregado.' AS ErrorDesc, LAST_INSERT_ID() AS ID_ManifiestoOperador;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ManifiestoOperador_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ManifiestoOperador_Consulta(IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT)
BEGIN
  SELECT o.* FROM MELVIFEN_ManifiestoOperador o
  WHERE o.ID_Incidencia = ID_Incidencia AND (ID_Estatus IS NULL OR o.ID_Estatus = ID_Estatus) ORDER BY o.ID_ManifiestoOperador;
END //
DELIMITER ;

-- Work orders (NULL = no filter).
DROP PROCEDURE IF EXISTS Sp_MELVIFEN_OrdenTrabajoConsulta;
DELIMITER //
CREATE PROCEDURE Sp_MELVIFEN_OrdenTrabajoConsulta(IN ID_OrdenTrabajo INT, IN ID_Incidencia VARCHAR(30), IN ID_Procedimiento INT, IN ID_Estatus INT,
  IN ID_PersonaSolicitaServicio INT, IN ID_PersonaAsigna INT, IN ID_PersonaResponsable INT, IN ID_PrioridadUsuario INT,
  IN ID_PrioridadDepartamento INT, IN ID_PersonaEntidad INT, IN Otr_Referencia VARCHAR(100))
BEGIN
  SELECT o.* FROM MELVIFEN_OrdenTrabajo o
  WHERE (ID_OrdenTrabajo IS NULL OR o.ID_OrdenTrabajo = ID_OrdenTrabajo) AND (ID_Incidencia IS NULL OR o.ID_Incidencia = ID_Incidencia)
    AND (ID_Procedimiento IS NULL OR o.ID_Procedimiento = ID_Procedimiento) AND (ID_Estatus IS NULL OR o.ID_Estatus = ID_Estatus)
    AND (ID_PersonaSolicitaServicio IS NULL OR o.ID_PersonaSolicitaServicio = ID_PersonaSolicitaServicio)
    AND (ID_PersonaAsigna IS NULL OR o.ID_PersonaAsigna = ID_PersonaAsigna) AND (ID_PersonaResponsable IS NULL OR o.ID_PersonaResponsable = ID_PersonaResponsable)
    AND (ID_PrioridadUsuario IS NULL OR o.ID_PrioridadUsuario = ID_PrioridadUsuario)
    AND (ID_PrioridadDepartamento IS NULL OR o.ID_PrioridadDepartamento = ID_PrioridadDepartamento)
    AND (ID_PersonaEntidad IS NULL OR o.ID_PersonaEntidad = ID_PersonaEntidad) AND (Otr_Referencia IS NULL OR o.Otr_Referencia = Otr_Referencia)
  ORDER BY o.ID_OrdenTrabajo;
END //
DELIMITER ;

-- Sp_MELVIFEN_OrdenTrabajo: named call (no @Opcion) saves an order (@ID_OrdenTrabajo NULL = new; Std result + id);
-- positional 3 = the procedures in use; positional 7,'ticket',0,0,0,asigna,responsable,0,prioridadDepto,'','','yyyyMMdd' = assign the ticket's orders.
DROP PROCEDURE IF EXISTS Sp_MELVIFEN_OrdenTrabajo;
DELIMITER //
CREATE PROCEDURE Sp_MELVIFEN_OrdenTrabajo(IN Opcion INT, IN ID_Incidencia VARCHAR(30), IN ID_OrdenTrabajo INT, IN ID_Procedimiento INT,
  IN ID_Estatus INT, IN ID_PersonaAsigna INT, IN ID_PersonaResponsable INT, IN ID_PrioridadUsuario INT, IN ID_PrioridadDepartamento INT,
  IN Otr_Referencia VARCHAR(100), IN Otr_MotivoSolicitud VARCHAR(500), IN Otr_FechaCompromisoEntrega VARCHAR(30),
  IN ID_PersonaSolicitaServicio INT, IN ID_PersonaEntidad INT, IN Otr_FechaSolicitaEntrega VARCHAR(30), IN Otr_Notas VARCHAR(1000))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_OrdenTrabajo, 0);
  IF Opcion = 3 THEN
    SELECT DISTINCT o.ID_Procedimiento FROM MELVIFEN_OrdenTrabajo o WHERE o.ID_Procedimiento IS NOT NULL ORDER BY o.ID_Procedimiento; LEAVE proc;
  END IF;
  IF Opcion = 7 THEN
    UPDATE MELVIFEN_OrdenTrabajo o SET o.ID_PersonaAsigna = NULLIF(ID_PersonaAsigna, 0), o.ID_PersonaResponsable = NULLIF(ID_PersonaResponsable, 0),
      o.ID_PrioridadDepartamento = NULLIF(ID_PrioridadDepartamento, 0),
      o.Otr_FechaCompromisoEntrega = IFNULL(fn_MELVIFEN_PrcTextoAFecha(Otr_FechaCompromisoEntrega), o.Otr_FechaCompromisoEntrega)
    WHERE o.ID_Incidencia = TRIM(ID_Incidencia);
    IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM MELVIFEN_OrdenTrabajo o WHERE o.ID_Incidencia = TRIM(ID_Incidencia)) THEN
      SELECT 1 AS Error, 'El ticket no tiene órdenes de trabajo.' AS ErrorDesc; LEAVE proc;
    END IF;
    SELECT 0 AS Error, 'Orden de trabajo asignada.' AS ErrorDesc; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    IF ID_Incidencia IS NULL OR ID_Procedimiento IS NULL THEN SELECT 1 AS Error, 'Faltan el ticket o el procedimiento.' AS ErrorDesc, 0 AS ID_OrdenTrabajo; LEAVE proc; END IF;
    INSERT INTO MELVIFEN_OrdenTrabajo (ID_Incidencia, ID_Procedimiento, ID_Estatus, ID_PersonaSolicitaServicio, ID_PersonaAsigna, ID_PersonaResponsable,
      ID_PrioridadUsuario, ID_PrioridadDepartamento, ID_PersonaEntidad, Otr_Referencia, Otr_FechaSolicitaEntrega, Otr_FechaCompromisoEntrega,
      Otr_MotivoSolicitud, Otr_Notas)
    VALUES (ID_Incidencia, ID_Procedimiento, IFNULL(ID_Estatus, 1), ID_PersonaSolicitaServicio, ID_PersonaAsigna, ID_PersonaResponsable,
      ID_PrioridadUsuario, ID_PrioridadDepartamento, ID_PersonaEntidad, Otr_Referencia, fn_MELVIFEN_PrcTextoAFecha(Otr_FechaSolicitaEntrega),
      fn_MELVIFEN_PrcTextoAFecha(Otr_FechaCompromisoEntrega), Otr_MotivoSolicitud, Otr_Notas);
    SET vId = LAST_INSERT_ID();
  ELSE
    IF NOT EXISTS (SELECT 1 FROM MELVIFEN_OrdenTrabajo o WHERE o.ID_OrdenTrabajo = vId) THEN
      SELECT 1 AS Error, 'La orden de trabajo no existe.' AS ErrorDesc, vId AS ID_OrdenTrabajo; LEAVE proc;
    END IF;
    UPDATE MELVIFEN_OrdenTrabajo o SET o.ID_Incidencia = IFNULL(ID_Incidencia, o.ID_Incidencia), o.ID_Procedimiento = IFNULL(ID_Procedimiento, o.ID_Procedimiento),
      o.ID_Estatus = IFNULL(ID_Estatus, o.ID_Estatus), o.ID_PersonaSolicitaServicio = IFNULL(ID_PersonaSolicitaServicio, o.ID_PersonaSolicitaServicio),
      o.ID_PersonaAsigna = IFNULL(ID_PersonaAsigna, o.ID_PersonaAsigna), o.ID_PersonaResponsable = IFNULL(ID_PersonaResponsable, o.ID_PersonaResponsable),
      o.ID_PrioridadUsuario = IFNULL(ID_PrioridadUsuario, o.ID_PrioridadUsuario),
      o.ID_PrioridadDepartamento = IFNULL(ID_PrioridadDepartamento, o.ID_PrioridadDepartamento), o.ID_PersonaEntidad = IFNULL(ID_PersonaEntidad, o.ID_PersonaEntidad),
      o.Otr_Referencia = IFNULL(Otr_Referencia, o.Otr_Referencia),
      o.Otr_FechaSolicitaEntrega = IFNULL(fn_MELVIFEN_PrcTextoAFecha(Otr_FechaSolicitaEntrega), o.Otr_FechaSolicitaEntrega),
      o.Otr_FechaCompromisoEntrega = IFNULL(fn_MELVIFEN_PrcTextoAFecha(Otr_FechaCompromisoEntrega), o.Otr_FechaCompromisoEntrega),
      o.Otr_MotivoSolicitud = IFNULL(Otr_MotivoSolicitud, o.Otr_MotivoSolicitud), o.Otr_Notas = IFNULL(Otr_Notas, o.Otr_Notas)
    WHERE o.ID_OrdenTrabajo = vId;
  END IF;
  SELECT 0 AS Error, 'Orden de trabajo guardada.' AS ErrorDesc, vId AS ID_OrdenTrabajo;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_PrioridadConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PrioridadConsulta()
BEGIN
  SELECT 1 AS ID_Prioridad, 'Alta' AS Pri_Descripcion UNION ALL SELECT 2, 'Media' UNION ALL SELECT 3, 'Baja';
END //
DELIMITER ;

-- The people responsible for work orders so far.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaResponsable;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaResponsable()
BEGIN
  SELECT DISTINCT o.ID_PersonaResponsable FROM MELVIFEN_OrdenTrabajo o WHERE o.ID_PersonaResponsable IS NOT NULL ORDER BY o.ID_PersonaResponsable;
END //
DELIMITER ;

-- Period combo: the months of the current year, newest first (ID_Periodo yyyyMM).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Periodo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Periodo()
BEGIN
  WITH RECURSIVE m(n) AS (SELECT 1 UNION ALL SELECT n + 1 FROM m WHERE n < 12)
  SELECT YEAR(CURDATE()) * 100 + n AS ID_Periodo, DATE_FORMAT(MAKEDATE(YEAR(CURDATE()), 1) + INTERVAL (n - 1) MONTH, '%m/%Y') AS Per_Descripcion
  FROM m ORDER BY n DESC;
END //
DELIMITER ;

-- Permission checks: @RETURN_VALUE (the T-SQL RETURN value the class reads) 1 = allowed, 0 = not.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PermisoFuncion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PermisoFuncion(IN Opcion INT, IN ID_Funcion INT, IN ID_Persona INT, IN ID_Roll INT)
BEGIN
  SET @RETURN_VALUE = IF(EXISTS (SELECT 1 FROM MELVIFEN_PermisoFuncion p WHERE p.ID_Funcion = ID_Funcion
    AND ((p.ID_Persona = ID_Persona AND ID_Persona > 0) OR (p.ID_Roll = ID_Roll AND ID_Roll > 0))), 1, 0);
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_PermisoFuncionXNombre;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PermisoFuncionXNombre(IN Opcion INT, IN Fun_Nombre VARCHAR(100), IN ID_Persona INT, IN ID_Roll INT)
BEGIN
  SET @RETURN_VALUE = IF(EXISTS (SELECT 1 FROM MELVIFEN_PermisoFuncion p WHERE p.Fun_Nombre = TRIM(Fun_Nombre)
    AND ((p.ID_Persona = ID_Persona AND ID_Persona > 0) OR (p.ID_Roll = ID_Roll AND ID_Roll > 0))), 1, 0);
END //
DELIMITER ;

-- exec sp_MELVIFEN_PersonaFisicaEntidad op (0 load, 1 save, 2 delete),'usuario','id','personaFisica','entidad','estatus' ('0' = any / new)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaFisicaEntidad;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaFisicaEntidad(IN Opcion INT, IN ID_PersonaUsuario INT, IN ID_PersonaFisicaEntidad INT, IN ID_PersonaFisica INT,
  IN ID_PersonaEntidad INT, IN ID_Estatus INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_PersonaFisicaEntidad, 0);
  IF Opcion = 0 THEN
    SELECT p.* FROM MELVIFEN_PersonaFisicaEntidad p
    WHERE (vId = 0 OR p.ID_PersonaFisicaEntidad = vId) AND (IFNULL(ID_PersonaFisica, 0) = 0 OR p.ID_PersonaFisica = ID_PersonaFisica)
      AND (IFNULL(ID_PersonaEntidad, 0) = 0 OR p.ID_PersonaEntidad = ID_PersonaEntidad) AND (IFNULL(ID_Estatus, 0) = 0 OR p.ID_Estatus = ID_Estatus)
    ORDER BY p.ID_PersonaFisicaEntidad;
    LEAVE proc;
  END IF;
  IF Opcion = 2 THEN
    DELETE FROM MELVIFEN_PersonaFisicaEntidad WHERE MELVIFEN_PersonaFisicaEntidad.ID_PersonaFisicaEntidad = vId
      OR (vId = 0 AND MELVIFEN_PersonaFisicaEntidad.ID_PersonaFisica = ID_PersonaFisica AND MELVIFEN_PersonaFisicaEntidad.ID_PersonaEntidad = ID_PersonaEntidad);
    IF ROW_COUNT() = 0 THEN SELECT 1 AS Error, 'La relación no existe.' AS ErrorDesc; ELSE SELECT 0 AS Error, '' AS ErrorDesc; END IF;
    LEAVE proc;
  END IF;
  IF IFNULL(ID_PersonaFisica, 0) <= 0 OR IFNULL(ID_PersonaEntidad, 0) <= 0 THEN
    SELECT 1 AS Error, 'Faltan la persona o la organización.' AS ErrorDesc, vId AS ID_PersonaFisicaEntidad; LEAVE proc;
  END IF;
  IF EXISTS (SELECT 1 FROM MELVIFEN_PersonaFisicaEntidad p WHERE p.ID_PersonaFisica = ID_PersonaFisica AND p.ID_PersonaEntidad = ID_PersonaEntidad
             AND p.ID_PersonaFisicaEntidad <> vId) THEN
    SELECT 1 AS Error, 'La persona ya está en la organización.' AS ErrorDesc, vId AS ID_PersonaFisicaEntidad; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_PersonaFisicaEntidad (ID_PersonaFisica, ID_PersonaEntidad, ID_Estatus, ID_PersonaUsuario)
    VALUES (ID_PersonaFisica, ID_PersonaEntidad, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario);
    SET vId = LAST_INSERT_ID();
  ELSE
    UPDATE MELVIFEN_PersonaFisicaEntidad p SET p.ID_PersonaFisica = ID_PersonaFisica, p.ID_PersonaEntidad = ID_PersonaEntidad,
      p.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, p.ID_Estatus), p.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE p.ID_PersonaFisicaEntidad = vId;
  END IF;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_PersonaFisicaEntidad;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_UniformesConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_UniformesConsulta(IN Id_persona INT)
BEGIN
  SELECT u.* FROM MELVIFEN_PersonaUniforme u WHERE u.ID_Persona = Id_persona ORDER BY u.ID_PersonaUniforme;
END //
DELIMITER ;

-- Favourite products: @ID_Estatus 1 marks, 2 unmarks. Std result.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaProductoFavorito;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaProductoFavorito(IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN ID_Persona INT, IN ID_Producto INT)
proc: BEGIN
  IF ID_Persona IS NULL OR ID_Producto IS NULL OR ID_Estatus NOT IN (1, 2) OR ID_Estatus IS NULL THEN
    SELECT 1 AS Error, 'Faltan la persona, el producto o el estatus.' AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_PersonaProductoFavorito (ID_Persona, ID_Producto, ID_Estatus, ID_PersonaUsuario) VALUES (ID_Persona, ID_Producto, ID_Estatus, ID_PersonaUsuario)
  ON DUPLICATE KEY UPDATE ID_Estatus = VALUES(ID_Estatus), ID_PersonaUsuario = VALUES(ID_PersonaUsuario);
  SELECT 0 AS Error, 'Favoritos guardados.' AS ErrorDesc;
END //
DELIMITER ;

-- sp_MELVIFEN_PersonaProductoFavorito_Consulta is in 320_ordensalida_edit.sql (the order editor's favourites list).

-- Execute sp_MELVIFEN_ProductoValuado op, usuario, id, producto, tipoValor, valorGrupo, entidad, moneda, valor
-- op 0 query (0/'' = any), 1 save (id 0 = new), 2 value groups, 3 value types, 4 group types, 5 currencies.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ProductoValuado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ProductoValuado(IN Opcion INT, IN ID_PersonaUsuario INT, IN ID_ProductoValuado INT, IN ID_Producto INT,
  IN ID_TipoValor INT, IN ID_ValorGrupo INT, IN ID_Entidad INT, IN ID_Moneda INT, IN Pval_Valor DECIMAL(18,4))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_ProductoValuado, 0);
  CASE Opcion
    WHEN 0 THEN
      SELECT v.* FROM MELVIFEN_ProductoValuado v
      WHERE (vId = 0 OR v.ID_ProductoValuado = vId) AND (IFNULL(ID_Producto, 0) = 0 OR v.ID_Producto = ID_Producto)
        AND (IFNULL(ID_TipoValor, 0) = 0 OR v.ID_TipoValor = ID_TipoValor)
      ORDER BY v.ID_ProductoValuado;
    WHEN 2 THEN SELECT 1 AS ID_ValorGrupo, 'Compra' AS Vgr_Descripcion UNION ALL SELECT 2, 'Venta';
    WHEN 3 THEN SELECT 1 AS ID_TipoValor, 'Costo' AS Tva_Descripcion UNION ALL SELECT 2, 'Precio' UNION ALL SELECT 3, 'Seguro';
    WHEN 4 THEN SELECT 1 AS ID_GrupoTipo, 'Unitario' AS Gti_Descripcion UNION ALL SELECT 2, 'Lote';
    WHEN 5 THEN SELECT 1 AS ID_Moneda, 'MXN' AS Mon_Descripcion UNION ALL SELECT 2, 'USD';
    WHEN 1 THEN
      IF IFNULL(ID_Producto, 0) <= 0 OR IFNULL(ID_TipoValor, 0) <= 0 THEN
        SELECT 1 AS Error, 'Faltan el producto o el tipo de valor.' AS ErrorDesc, vId AS ID_ProductoValuado; LEAVE proc;
      END IF;
      IF vId = 0 THEN
        INSERT INTO MELVIFEN_ProductoValuado (ID_Producto, ID_TipoValor, ID_ValorGrupo, ID_Entidad, ID_Moneda, Pval_Valor, ID_PersonaUsuario)
        VALUES (ID_Producto, ID_TipoValor, NULLIF(ID_ValorGrupo, 0), NULLIF(ID_Entidad, 0), NULLIF(ID_Moneda, 0), IFNULL(Pval_Valor, 0), ID_PersonaUsuario);
        SET vId = LAST_INSERT_ID();
      ELSE
        UPDATE MELVIFEN_ProductoValuado v SET v.ID_Producto = ID_Producto, v.ID_TipoValor = ID_TipoValor, v.ID_ValorGrupo = NULLIF(ID_ValorGrupo, 0),
          v.ID_Entidad = NULLIF(ID_Entidad, 0), v.ID_Moneda = NULLIF(ID_Moneda, 0), v.Pval_Valor = IFNULL(Pval_Valor, 0), v.ID_PersonaUsuario = ID_PersonaUsuario
        WHERE v.ID_ProductoValuado = vId;
      END IF;
      SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_ProductoValuado;
    ELSE SELECT 1 AS Error, 'Opción no válida.' AS ErrorDesc;
  END CASE;
END //
DELIMITER ;

-- Interface transactions registered in the range (NULL = open end) whose interface, reference, status or message contain @Busqueda.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_TransaccionMonitoreo_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_TransaccionMonitoreo_Consulta(IN Xen_FechaRegistro_Inicio VARCHAR(30), IN Xen_FechaRegistro_Termino VARCHAR(30), IN Busqueda VARCHAR(200))
BEGIN
  DECLARE vIni DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(Xen_FechaRegistro_Inicio);
  DECLARE vFin DATETIME DEFAULT fn_MELVIFEN_PrcTextoAFecha(Xen_FechaRegistro_Termino);
  SELECT t.* FROM MELVIFEN_TransaccionMonitoreo t
  WHERE (vIni IS NULL OR t.Xen_FechaRegistro >= vIni) AND (vFin IS NULL OR t.Xen_FechaRegistro <= vFin)
    AND (Busqueda IS NULL OR CONCAT_WS(' ', t.Xen_Interfaz, t.Xen_Referencia, t.Xen_Estatus, t.Xen_Mensaje) LIKE CONCAT('%', Busqueda, '%'))
  ORDER BY t.Xen_FechaRegistro DESC;
END //
DELIMITER ;

-- Fuel vouchers: @Tipo 0 list/load (NULL = no filter), 1 the transport (driver, vehicle) of a trip ticket, 3 create @Numero_Tickets
-- vouchers, 4 check a range of voucher tickets (all must exist and be unused: Error 1 otherwise).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaValesCombustible;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaValesCombustible(IN Tipo INT, IN ID_ValesComb INT, IN ID_Incidencia VARCHAR(30), IN Numero_Tickets INT,
  IN ID_PersonaUsuario INT, IN ID_Vehiculo INT, IN FechaInicio VARCHAR(30), IN FechaTermino VARCHAR(30),
  IN ID_IncidenciaInicial VARCHAR(30), IN ID_IncidenciaFinal VARCHAR(30))
proc: BEGIN
  DECLARE n INT DEFAULT 0;
  DECLARE vTotal INT;
  DECLARE vUsados INT;
  IF Tipo = 0 THEN
    SELECT v.* FROM MELVIFEN_ValesCombustible v
    WHERE (IFNULL(ID_ValesComb, 0) <= 0 OR v.ID_ValesComb = ID_ValesComb) AND (NULLIF(ID_Incidencia, '') IS NULL OR v.ID_IncidenciaAsociado = ID_Incidencia)
      AND (ID_Vehiculo IS NULL OR v.ID_Vehiculo = ID_Vehiculo)
      AND (fn_MELVIFEN_PrcTextoAFecha(FechaInicio) IS NULL OR v.ValCom_Fecha >= fn_MELVIFEN_PrcTextoAFecha(FechaInicio))
      AND (fn_MELVIFEN_PrcTextoAFecha(FechaTermino) IS NULL OR v.ValCom_Fecha <= fn_MELVIFEN_PrcTextoAFecha(FechaTermino))
    ORDER BY v.ID_ValesComb;
  ELSEIF Tipo = 1 THEN
    SELECT o.ID_Incidencia, o.ID_PersonaOperador, o.ID_Vehiculo FROM MELVIFEN_ManifiestoOperador o
    WHERE o.ID_Incidencia = ID_Incidencia AND o.ID_Estatus = 1 ORDER BY o.ID_ManifiestoOperador;
  ELSEIF Tipo = 3 THEN
    IF IFNULL(Numero_Tickets, 0) <= 0 THEN SELECT 1 AS Error, 'Falta la cantidad de vales.' AS ErrorDesc; LEAVE proc; END IF;
    WHILE n < Numero_Tickets DO
      INSERT INTO MELVIFEN_ValesCombustible (ID_PersonaUsuario) VALUES (ID_PersonaUsuario);
      UPDATE MELVIFEN_ValesCombustible v SET v.ID_Incidencia = CONCAT('VAL', LPAD(LAST_INSERT_ID(), 7, '0')) WHERE v.ID_ValesComb = LAST_INSERT_ID();
      SET n = n + 1;
    END WHILE;
    SELECT v.ID_ValesComb, v.ID_Incidencia FROM MELVIFEN_ValesCombustible v WHERE v.ID_ValesComb > LAST_INSERT_ID() - Numero_Tickets ORDER BY v.ID_ValesComb LIMIT 1000;
  ELSEIF Tipo = 4 THEN
    SELECT COUNT(*), IFNULL(SUM(v.ID_Estatus <> 1), 0) INTO vTotal, vUsados FROM MELVIFEN_ValesCombustible v
    WHERE v.ID_Incidencia BETWEEN ID_IncidenciaInicial AND ID_IncidenciaFinal;
    IF vTotal = 0 OR vUsados > 0 THEN
      SELECT 1 AS Error, CONCAT('El rango tiene ', vTotal, ' vales, ', vUsados, ' ya usados.') AS ErrorDesc, vTotal AS Vales;
    ELSE
      SELECT 0 AS Error, '' AS ErrorDesc, vTotal AS Vales;
    END IF;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_CombustibleConsultaPrecioMasReciente;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CombustibleConsultaPrecioMasReciente(IN ID_Combustible INT)
BEGIN
  SELECT p.ID_Combustible, p.PrecioPorLitro, p.Cpr_Fecha FROM MELVIFEN_CombustiblePrecio p
  WHERE p.ID_Combustible = ID_Combustible ORDER BY p.Cpr_Fecha DESC, p.ID_CombustiblePrecio DESC LIMIT 1;
END //
DELIMITER ;

-- Records the use of a voucher (known by its ticket @ID_Incidencia) on a trip ticket: status 2 (used).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GuardaValesGasolina;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GuardaValesGasolina(IN ID_Incidencia VARCHAR(30), IN ID_IncidenciaAsociado VARCHAR(30), IN ID_PersonaUsuario INT,
  IN ID_Estatus INT, IN ID_Vehiculo INT, IN ID_PersonaOperador INT, IN NoVale VARCHAR(50), IN Precio DECIMAL(18,4), IN Litros DECIMAL(18,4),
  IN Kilometraje DECIMAL(18,2), IN PrecioGas DECIMAL(18,4), IN Fecha VARCHAR(30), IN ID_Zona INT, IN Observacion VARCHAR(500), IN ValCom_FechaUso VARCHAR(30))
BEGIN
  UPDATE MELVIFEN_ValesCombustible v SET v.ID_IncidenciaAsociado = ID_IncidenciaAsociado, v.ID_PersonaUsuario = ID_PersonaUsuario,
    v.ID_Estatus = IFNULL(ID_Estatus, 2), v.ID_Vehiculo = ID_Vehiculo, v.ID_PersonaOperador = ID_PersonaOperador, v.ValCom_NoVale = NoVale,
    v.ValCom_Precio = IFNULL(Precio, 0), v.ValCom_Litros = IFNULL(Litros, 0), v.ValCom_KilometrajeFinal = IFNULL(Kilometraje, 0),
    v.ValCom_PrecioGasolina = IFNULL(PrecioGas, 0), v.ValCom_Fecha = IFNULL(fn_MELVIFEN_PrcTextoAFecha(Fecha), NOW()), v.ID_Zona = ID_Zona,
    v.ValCom_Observacion = Observacion, v.ValCom_FechaUso = fn_MELVIFEN_PrcTextoAFecha(ValCom_FechaUso)
  WHERE v.ID_Incidencia = ID_Incidencia;
  IF ROW_COUNT() = 0 AND NOT EXISTS (SELECT 1 FROM MELVIFEN_ValesCombustible v WHERE v.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error, 'El vale no existe.' AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- execute sp_MELVIFEN_Zona 0 (all), 1 [, @id_PersonaUsuario] (local and foreign zones), 2 (both kinds, with their kind)
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Zona;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Zona(IN Opcion INT, IN id_PersonaUsuario INT)
BEGIN
  IF Opcion = 0 THEN
    SELECT z.ID_Zona, z.Zon_Descripcion FROM MELVIFEN_Zona z WHERE z.ID_Estatus = 1 ORDER BY z.Zon_Descripcion;
  ELSEIF Opcion = 1 THEN
    SELECT z.ID_Zona, z.Zon_Descripcion, z.Zon_Tipo FROM MELVIFEN_Zona z WHERE z.ID_Estatus = 1 AND z.Zon_Tipo IN ('L', 'F') ORDER BY z.Zon_Tipo DESC, z.Zon_Descripcion;
  ELSE
    SELECT z.ID_Zona, z.Zon_Descripcion, z.Zon_Tipo, IF(z.Zon_Tipo = 'L', 'Local', 'Foránea') AS Zon_TipoDescripcion
    FROM MELVIFEN_Zona z WHERE z.ID_Estatus = 1 ORDER BY z.Zon_Descripcion;
  END IF;
END //
DELIMITER ;
