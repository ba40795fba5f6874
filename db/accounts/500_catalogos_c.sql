-- Catalogs C: clsMELVIFEN_Cat_CapacitacionLicencia, _CategoriaInconformidad, _Cedis,
-- _CertificadoTipo, _Cliente, _CodigoPostal, _Combustible, _ConceptosContables, _CuentaContable.
-- Conventions: an ID of NULL, 0 or less, or -88888 means "all"; a NULL or '' text means "any", otherwise
-- a part of the column (LIKE). Saves answer one row Error (0 = ok) / ErrorDesc (+ the record's ID).
-- Columns are qualified with their table's alias: inside a procedure a parameter of the same name wins.

-- The account's copy of the organisations, read by the "other company's database" lookups
-- (ConceptosContables, Cedis, EntidadNegocio, Estado) in the session's database.
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaEntidad LIKE FH_ADS.MELVIFEN_PersonaEntidad;

-- clsMELVIFEN_Cat_CapacitacionLicencia: @tipo 0 search, 1 save, 2 combo.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CapacitacionLicencia;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CapacitacionLicencia(
  IN tipo INT, IN ID_CapacitacionLicencia INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN CapL_Clave VARCHAR(50), IN CapL_Descripcion VARCHAR(250))
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_CapacitacionLicencia, 0) > 0, ID_CapacitacionLicencia, NULL);
  DECLARE vClave VARCHAR(50) DEFAULT NULLIF(TRIM(CapL_Clave), '');
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(CapL_Descripcion), '');
  IF IFNULL(tipo, 0) = 0 THEN
    SELECT c.ID_CapacitacionLicencia, c.CapL_Clave, c.CapL_Descripcion, c.ID_Estatus, c.ID_PersonaUsuario, c.CapL_FechaRegistro
    FROM MELVIFEN_CapacitacionLicencia c
    WHERE (vId IS NULL OR c.ID_CapacitacionLicencia = vId)
      AND (IFNULL(ID_Estatus, 0) <= 0 OR c.ID_Estatus = ID_Estatus)
      AND (vClave IS NULL OR c.CapL_Clave LIKE CONCAT('%', vClave, '%'))
      AND (vDesc IS NULL OR c.CapL_Descripcion LIKE CONCAT('%', vDesc, '%'))
    ORDER BY c.CapL_Clave;
  ELSEIF tipo = 2 THEN
    SELECT c.ID_CapacitacionLicencia, c.CapL_Clave, c.CapL_Descripcion
    FROM MELVIFEN_CapacitacionLicencia c WHERE c.ID_Estatus = 1 ORDER BY c.CapL_Descripcion;
  ELSEIF vClave IS NULL OR vDesc IS NULL THEN
    SELECT 1 AS Error, 'La clave y la descripción son obligatorias.' AS ErrorDesc, vId AS ID_CapacitacionLicencia;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_CapacitacionLicencia c WHERE c.CapL_Clave = vClave AND c.ID_CapacitacionLicencia <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('La clave ', vClave, ' ya existe.') AS ErrorDesc, vId AS ID_CapacitacionLicencia;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_CapacitacionLicencia (CapL_Clave, CapL_Descripcion, ID_Estatus, ID_PersonaUsuario)
    VALUES (vClave, vDesc, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Capacitación guardada.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_CapacitacionLicencia;
  ELSE
    UPDATE MELVIFEN_CapacitacionLicencia c
    SET c.CapL_Clave = vClave, c.CapL_Descripcion = vDesc,
        c.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, c.ID_Estatus), c.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE c.ID_CapacitacionLicencia = vId;
    SELECT IF(ROW_COUNT() < 0, 1, 0) AS Error, 'Capacitación guardada.' AS ErrorDesc, vId AS ID_CapacitacionLicencia;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_CategoriaInconformidad.MuestaCatCategoriaInconformidad: description, status
-- (-1 = any), query type (0 = everything, 1 = combo: ID and description of the active ones).
DROP PROCEDURE IF EXISTS sp_melvifen_categoriainconformidadConsulta;
DELIMITER //
CREATE PROCEDURE sp_melvifen_categoriainconformidadConsulta(
  IN caIn_Descripcion VARCHAR(250), IN ID_Estatus INT, IN TipoConsulta INT)
BEGIN
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(caIn_Descripcion), '');
  IF IFNULL(TipoConsulta, 0) = 1 THEN
    SELECT c.ID_CategoriaInconformidad, c.caIn_Descripcion FROM MELVIFEN_CategoriaInconformidad c
    WHERE c.ID_Estatus = 1 AND (vDesc IS NULL OR c.caIn_Descripcion LIKE CONCAT('%', vDesc, '%'))
    ORDER BY c.caIn_Descripcion;
  ELSE
    SELECT c.ID_CategoriaInconformidad, c.caIn_Descripcion, c.ID_Estatus, c.ID_PersonaUsuario, c.caIn_FechaRegistro
    FROM MELVIFEN_CategoriaInconformidad c
    WHERE (IFNULL(ID_Estatus, 0) <= 0 OR c.ID_Estatus = ID_Estatus)
      AND (vDesc IS NULL OR c.caIn_Descripcion LIKE CONCAT('%', vDesc, '%'))
    ORDER BY c.caIn_Descripcion;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_CategoriaInconformidad.Guardar: ID (0 or less = new), user, description, status.
-- The caller reads the first table: Error, ID_CategoriaInconformidad and, on error, Descripcion.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CategoriaInconformidad;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CategoriaInconformidad(
  IN ID_CategoriaInconformidad INT, IN ID_PersonaUsuario INT, IN caIn_Descripcion VARCHAR(250), IN ID_Estatus INT)
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_CategoriaInconformidad, 0) > 0, ID_CategoriaInconformidad, NULL);
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(caIn_Descripcion), '');
  DECLARE vEst INT DEFAULT IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1);
  IF vDesc IS NULL THEN
    SELECT 1 AS Error, 'La descripción es obligatoria.' AS Descripcion, vId AS ID_CategoriaInconformidad;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_CategoriaInconformidad c WHERE c.caIn_Descripcion = vDesc AND c.ID_CategoriaInconformidad <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('La categoría ', vDesc, ' ya existe.') AS Descripcion, vId AS ID_CategoriaInconformidad;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_CategoriaInconformidad (caIn_Descripcion, ID_Estatus, ID_PersonaUsuario) VALUES (vDesc, vEst, ID_PersonaUsuario);
    SELECT 0 AS Error, '' AS Descripcion, CAST(LAST_INSERT_ID() AS INT) AS ID_CategoriaInconformidad;
  ELSE
    UPDATE MELVIFEN_CategoriaInconformidad c SET c.caIn_Descripcion = vDesc, c.ID_Estatus = vEst, c.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE c.ID_CategoriaInconformidad = vId;
    SELECT 0 AS Error, '' AS Descripcion, vId AS ID_CategoriaInconformidad;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Cedis.ConsultaCatCedis: description (part), EnlazarCombo (1 = for the combo: active ones).
-- The order page reads ID_Cedis, Cedis_Descripcion, Cedis_Default.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCedis;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCedis(IN Cedis_Descripcion VARCHAR(150), IN EnlazarCombo INT)
BEGIN
  DECLARE vDesc VARCHAR(150) DEFAULT NULLIF(TRIM(Cedis_Descripcion), '');
  SELECT c.ID_Cedis, c.Cedis_Descripcion, c.Cedis_Default, c.ID_Estatus
  FROM MELVIFEN_Cedis c
  WHERE (vDesc IS NULL OR c.Cedis_Descripcion LIKE CONCAT('%', vDesc, '%'))
    AND (IFNULL(EnlazarCombo, 0) <> 1 OR c.ID_Estatus = 1)
  ORDER BY c.Cedis_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_CertificadoTipo.CargaCertificado: @ID_CertificadoTipo, @Crt_Descripcion, both optional.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCertificadosTipo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCertificadosTipo(IN ID_CertificadoTipo INT, IN Crt_Descripcion VARCHAR(150))
BEGIN
  DECLARE vDesc VARCHAR(150) DEFAULT NULLIF(TRIM(Crt_Descripcion), '');
  SELECT c.ID_CertificadoTipo, c.Crt_Descripcion, c.ID_Estatus
  FROM MELVIFEN_CertificadoTipo c
  WHERE (IFNULL(ID_CertificadoTipo, 0) <= 0 OR c.ID_CertificadoTipo = ID_CertificadoTipo)
    AND (vDesc IS NULL OR c.Crt_Descripcion LIKE CONCAT('%', vDesc, '%'))
  ORDER BY c.Crt_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Cliente.CargaCombo: exec ... 1,-88888,'text'. Mode 1 = combo of the active
-- entities; ID -88888 = all; the text is a part of Ene_RazonSocial or an entity's id (the order editor
-- reloads a saved order's clients by their id). Read: ID_EntidadNegocio, Ene_RazonSocial.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatCliente;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatCliente(IN Tipo INT, IN ID_EntidadNegocio INT, IN Ene_RazonSocial VARCHAR(250))
BEGIN
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(Ene_RazonSocial), '');
  SELECT e.ID_EntidadNegocio, e.Ene_RazonSocial, e.Ene_Referencia, e.ID_EntidadNegocioGrupo, e.ID_EntidadNegocioTipo
  FROM MELVIFEN_EntidadNegocio e
  WHERE e.ID_Estatus = 1
    AND (IFNULL(ID_EntidadNegocio, 0) <= 0 OR e.ID_EntidadNegocio = ID_EntidadNegocio)
    AND (vDesc IS NULL OR e.Ene_RazonSocial LIKE CONCAT('%', vDesc, '%') OR CAST(e.ID_EntidadNegocio AS CHAR) = vDesc)
  ORDER BY e.Ene_RazonSocial;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_CodigoPostal: mode 0 search by postal code (part), 1 one postal code (exact),
-- 2 state combo, 3 municipalities of the state named in Cod_Estado, 4 settlement combo,
-- 5 settlement-type combo, 6 neighbourhoods of ID_Estados + ID_Municipio, 7 the row ID_CodigoPostal.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CodigoPostalCab;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CodigoPostalCab(
  IN Tipo INT, IN Cod_CodigoPostal VARCHAR(10), IN Cod_Estado VARCHAR(100),
  IN ID_Estados VARCHAR(20), IN ID_Municipio VARCHAR(20), IN ID_CodigoPostal VARCHAR(20))
BEGIN
  DECLARE vCP VARCHAR(10) DEFAULT NULLIF(TRIM(Cod_CodigoPostal), '');
  DECLARE vEdo VARCHAR(100) DEFAULT NULLIF(TRIM(Cod_Estado), '');
  CASE IFNULL(Tipo, 0)
    WHEN 2 THEN SELECT DISTINCT c.Cod_Estado FROM MELVIFEN_CodigoPostal c WHERE c.Cod_Estado IS NOT NULL ORDER BY c.Cod_Estado;
    WHEN 3 THEN SELECT DISTINCT c.Cod_Delegacion_Municipio FROM MELVIFEN_CodigoPostal c
                WHERE (vEdo IS NULL OR c.Cod_Estado = vEdo) AND c.Cod_Delegacion_Municipio IS NOT NULL ORDER BY c.Cod_Delegacion_Municipio;
    WHEN 4 THEN SELECT DISTINCT c.Cod_TipoZonaAsentamiento FROM MELVIFEN_CodigoPostal c WHERE c.Cod_TipoZonaAsentamiento IS NOT NULL ORDER BY 1;
    WHEN 5 THEN SELECT DISTINCT c.Cod_TipoAsentamiento FROM MELVIFEN_CodigoPostal c WHERE c.Cod_TipoAsentamiento IS NOT NULL ORDER BY 1;
    WHEN 6 THEN SELECT c.ID_CodigoPostal, c.Cod_CodigoPostal, c.Cod_Colonia FROM MELVIFEN_CodigoPostal c
                WHERE (CAST(IFNULL(ID_Estados, '0') AS INT) <= 0 OR c.ID_Estados = CAST(ID_Estados AS INT))
                  AND (CAST(IFNULL(ID_Municipio, '0') AS INT) <= 0 OR c.ID_Municipio = CAST(ID_Municipio AS INT))
                ORDER BY c.Cod_Colonia;
    ELSE
      SELECT c.* FROM MELVIFEN_CodigoPostal c
      WHERE CASE IFNULL(Tipo, 0)
              WHEN 1 THEN c.Cod_CodigoPostal = vCP
              WHEN 7 THEN c.ID_CodigoPostal = CAST(IFNULL(ID_CodigoPostal, '0') AS INT)
              ELSE vCP IS NULL OR c.Cod_CodigoPostal LIKE CONCAT('%', vCP, '%') END
      ORDER BY c.Cod_CodigoPostal, c.Cod_Colonia;
  END CASE;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_CodigoPostal.GuardaCodigoPostal: 19 quoted values. ID_CodigoPostal 0 = new.
-- A postal code and neighbourhood pair is unique.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CodigoPostalCabEdit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CodigoPostalCabEdit(
  IN tipo VARCHAR(10), IN ID_CodigoPostal VARCHAR(20), IN ID_PersonaUsuario VARCHAR(20), IN ID_Zona VARCHAR(20),
  IN Cod_CodigoPostal VARCHAR(10), IN Cod_Estado VARCHAR(100), IN Cod_Delegacion_Municipio VARCHAR(150),
  IN Cod_Ciudad VARCHAR(150), IN Cod_Colonia VARCHAR(150), IN Cod_TipoAsentamiento VARCHAR(100),
  IN Cod_TipoZonaAsentamiento VARCHAR(100), IN Cod_Latitud VARCHAR(30), IN Cod_Longitud VARCHAR(30),
  IN Cod_Distancia VARCHAR(30), IN Cod_VariacionPorcentajeDistancia VARCHAR(30), IN Cod_TiempoEstimado VARCHAR(30),
  IN Cod_TarifaNeta VARCHAR(30), IN Cod_CostoMinimo VARCHAR(30), IN Cod_CostoOperacion VARCHAR(30))
BEGIN
  DECLARE vId INT DEFAULT CAST(IFNULL(NULLIF(TRIM(ID_CodigoPostal), ''), '0') AS INT);
  DECLARE vCP VARCHAR(10) DEFAULT NULLIF(TRIM(Cod_CodigoPostal), '');
  DECLARE vCol VARCHAR(150) DEFAULT NULLIF(TRIM(Cod_Colonia), '');
  IF vCP IS NULL OR vCol IS NULL THEN
    SELECT 1 AS Error, 'El código postal y la colonia son obligatorios.' AS ErrorDesc, vId AS ID_CodigoPostal;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_CodigoPostal c WHERE c.Cod_CodigoPostal = vCP AND c.Cod_Colonia = vCol AND c.ID_CodigoPostal <> vId) THEN
    SELECT 1 AS Error, CONCAT('La colonia ', vCol, ' del código postal ', vCP, ' ya existe.') AS ErrorDesc, vId AS ID_CodigoPostal;
  ELSE
    IF vId <= 0 THEN
      INSERT INTO MELVIFEN_CodigoPostal (Cod_CodigoPostal, Cod_Colonia) VALUES (vCP, vCol);
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE MELVIFEN_CodigoPostal c SET
      c.ID_Zona = NULLIF(CAST(ID_Zona AS INT), 0), c.ID_PersonaUsuario = CAST(ID_PersonaUsuario AS INT),
      c.Cod_CodigoPostal = vCP, c.Cod_Estado = Cod_Estado, c.Cod_Delegacion_Municipio = Cod_Delegacion_Municipio,
      c.Cod_Ciudad = Cod_Ciudad, c.Cod_Colonia = vCol, c.Cod_TipoAsentamiento = Cod_TipoAsentamiento,
      c.Cod_TipoZonaAsentamiento = Cod_TipoZonaAsentamiento,
      c.Cod_Latitud = CAST(REPLACE(Cod_Latitud, ',', '.') AS DOUBLE), c.Cod_Longitud = CAST(REPLACE(Cod_Longitud, ',', '.') AS DOUBLE),
      c.Cod_Distancia = CAST(REPLACE(Cod_Distancia, ',', '.') AS DECIMAL(12,2)),
      c.Cod_VariacionPorcentajeDistancia = CAST(Cod_VariacionPorcentajeDistancia AS INT),
      c.Cod_TiempoEstimado = CAST(Cod_TiempoEstimado AS INT),
      c.Cod_TarifaNeta = CAST(REPLACE(Cod_TarifaNeta, ',', '.') AS DECIMAL(12,4)),
      c.Cod_CostoMinimo = CAST(REPLACE(Cod_CostoMinimo, ',', '.') AS DECIMAL(12,4)),
      c.Cod_CostoOperacion = CAST(REPLACE(Cod_CostoOperacion, ',', '.') AS DECIMAL(12,4))
    WHERE c.ID_CodigoPostal = vId;
    SELECT 0 AS Error, 'Código postal guardado.' AS ErrorDesc, vId AS ID_CodigoPostal;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Combustible.CombustibleConsulta
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CombustibleConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CombustibleConsulta(IN ID_Combustible INT, IN Com_Descripcion VARCHAR(100))
BEGIN
  DECLARE vDesc VARCHAR(100) DEFAULT NULLIF(TRIM(Com_Descripcion), '');
  SELECT c.ID_Combustible, c.Com_Descripcion, c.ID_Estatus FROM MELVIFEN_Combustible c
  WHERE (IFNULL(ID_Combustible, 0) <= 0 OR c.ID_Combustible = ID_Combustible)
    AND (vDesc IS NULL OR c.Com_Descripcion LIKE CONCAT('%', vDesc, '%'))
  ORDER BY c.Com_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_ConceptosContables.Guarda: @ID_Concepto NULL = new. Read as Error/ErrorDesc (last table).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConceptoContable;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConceptoContable(
  IN ID_Concepto INT, IN ID_CuentaContable INT, IN ID_Usuario INT, IN Con_Descripcion VARCHAR(250), IN ID_Estatus INT)
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_Concepto, 0) > 0, ID_Concepto, NULL);
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(Con_Descripcion), '');
  IF vDesc IS NULL THEN
    SELECT 1 AS Error, 'La descripción del concepto es obligatoria.' AS ErrorDesc, vId AS ID_Concepto;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_ConceptoContable c WHERE c.Con_Descripcion = vDesc AND c.ID_Concepto <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('El concepto ', vDesc, ' ya existe.') AS ErrorDesc, vId AS ID_Concepto;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_ConceptoContable (ID_CuentaContable, Con_Descripcion, ID_Estatus, ID_Usuario)
    VALUES (ID_CuentaContable, vDesc, IFNULL(ID_Estatus, 1), ID_Usuario);
    SELECT 0 AS Error, 'Concepto guardado.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_Concepto;
  ELSE
    UPDATE MELVIFEN_ConceptoContable c SET c.Con_Descripcion = vDesc,
      c.ID_CuentaContable = IFNULL(ID_CuentaContable, c.ID_CuentaContable), c.ID_Estatus = IFNULL(ID_Estatus, c.ID_Estatus),
      c.ID_Usuario = IFNULL(ID_Usuario, c.ID_Usuario)
    WHERE c.ID_Concepto = vId;
    SELECT 0 AS Error, 'Concepto guardado.' AS ErrorDesc, vId AS ID_Concepto;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_ConceptosContables.Consulta / CargaCombo (no arguments: every concept).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConceptosContablesConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConceptosContablesConsulta(
  IN ID_Concepto INT, IN Con_Descripcion VARCHAR(250), IN ID_Estatus INT, IN ID_CuentaContable INT)
BEGIN
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(Con_Descripcion), '');
  SELECT c.ID_Concepto, c.Con_Descripcion, c.ID_CuentaContable, cc.Ctc_NumeroCuenta, cc.Ctc_Descripcion,
         c.ID_Estatus, c.ID_Usuario, c.Con_FechaRegistro
  FROM MELVIFEN_ConceptoContable c
  LEFT JOIN MELVIFEN_CuentaContable cc ON cc.ID_CuentaContable = c.ID_CuentaContable
  WHERE (IFNULL(ID_Concepto, 0) <= 0 OR c.ID_Concepto = ID_Concepto)
    AND (vDesc IS NULL OR c.Con_Descripcion LIKE CONCAT('%', vDesc, '%'))
    AND (IFNULL(ID_Estatus, 0) <= 0 OR c.ID_Estatus = ID_Estatus)
    AND (IFNULL(ID_CuentaContable, 0) <= 0 OR c.ID_CuentaContable = ID_CuentaContable)
  ORDER BY c.Con_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_CuentaContable.ConsultaCuentaContable: ID, user, account number (part), description
-- (part), OptWeb (taken as sent).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatCuentaContable;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatCuentaContable(
  IN ID_CuentaContable INT, IN ID_PersonaUsuario INT, IN Ctc_NumeroCuenta VARCHAR(50), IN Ctc_Descripcion VARCHAR(250), IN OptWeb INT)
BEGIN
  DECLARE vNum VARCHAR(50) DEFAULT NULLIF(TRIM(Ctc_NumeroCuenta), '');
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(Ctc_Descripcion), '');
  SELECT c.ID_CuentaContable, c.Ctc_NumeroCuenta, c.Ctc_Descripcion, c.ID_Estatus, c.ID_PersonaUsuario, c.Ctc_FechaRegistro
  FROM MELVIFEN_CuentaContable c
  WHERE (IFNULL(ID_CuentaContable, 0) <= 0 OR c.ID_CuentaContable = ID_CuentaContable)
    AND (vNum IS NULL OR c.Ctc_NumeroCuenta LIKE CONCAT('%', vNum, '%'))
    AND (vDesc IS NULL OR c.Ctc_Descripcion LIKE CONCAT('%', vDesc, '%'))
  ORDER BY c.Ctc_NumeroCuenta;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_CuentaContable.GuardaCuentaContable: ID (0 = new), user, status, number, description.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CuentaContable;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CuentaContable(
  IN ID_CuentaContable INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT, IN Ctc_NumeroCuenta VARCHAR(50), IN Ctc_Descripcion VARCHAR(250))
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_CuentaContable, 0) > 0, ID_CuentaContable, NULL);
  DECLARE vNum VARCHAR(50) DEFAULT NULLIF(TRIM(Ctc_NumeroCuenta), '');
  DECLARE vDesc VARCHAR(250) DEFAULT NULLIF(TRIM(Ctc_Descripcion), '');
  IF vNum IS NULL OR vDesc IS NULL THEN
    SELECT 1 AS Error, 'El número de cuenta y la descripción son obligatorios.' AS ErrorDesc, vId AS ID_CuentaContable;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_CuentaContable c WHERE c.Ctc_NumeroCuenta = vNum AND c.ID_CuentaContable <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('La cuenta ', vNum, ' ya existe.') AS ErrorDesc, vId AS ID_CuentaContable;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_CuentaContable (Ctc_NumeroCuenta, Ctc_Descripcion, ID_Estatus, ID_PersonaUsuario)
    VALUES (vNum, vDesc, IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, 1), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Cuenta guardada.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_CuentaContable;
  ELSE
    UPDATE MELVIFEN_CuentaContable c SET c.Ctc_NumeroCuenta = vNum, c.Ctc_Descripcion = vDesc,
      c.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, c.ID_Estatus), c.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE c.ID_CuentaContable = vId;
    SELECT 0 AS Error, 'Cuenta guardada.' AS ErrorDesc, vId AS ID_CuentaContable;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_CuentaContable.CargaCombo: the active accounts.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaComboCuentaContable;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaComboCuentaContable()
BEGIN
  SELECT c.ID_CuentaContable, CONCAT(c.Ctc_NumeroCuenta, ' - ', c.Ctc_Descripcion) AS Ctc_Descripcion, c.Ctc_NumeroCuenta
  FROM MELVIFEN_CuentaContable c WHERE c.ID_Estatus = 1 ORDER BY c.Ctc_NumeroCuenta;
END //
DELIMITER ;
