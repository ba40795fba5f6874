-- Employees (clsMELVIFEN_Cat_PersonaFisica, clsMELVIFEN_Cat_PersonaFisicaParentesco, clsMELVIFEN_Cat_PersonaPermiso).
-- Every account database. Bits arrive as the words True/False. Dates arrive as the user typed them: 'dd/MM/yyyy', 'yyyyMMdd' or 'yyyy-MM-dd' ('' = none).
DROP FUNCTION IF EXISTS fn_MELVIFEN_TextoAFecha;
DELIMITER //
CREATE FUNCTION fn_MELVIFEN_TextoAFecha(t VARCHAR(30)) RETURNS DATE DETERMINISTIC
BEGIN
  SET t = TRIM(IFNULL(t, ''));
  IF t = '' THEN RETURN NULL; END IF;
  RETURN COALESCE(IF(t LIKE '%/%', STR_TO_DATE(t, '%d/%m/%Y'), NULL), IF(t LIKE '%-%', STR_TO_DATE(t, '%Y-%m-%d'), NULL),
                  STR_TO_DATE(LEFT(t, 8), '%Y%m%d'));
END //
DELIMITER ;

-- sp_MELVIFEN_PersonaFisica: positional order @tipo, @ID_PersonaFisica, @PerF_Nombre, @ID_RelacionLaboral, @ID_EstadoCivil,
-- @ID_PersonaUsuario, @ID_Estatus, @PerF_NumeroEmpleado; the save names the rest.
--   tipo 0 (CargaPersonaFisica): search, '0'/'' = any: id, part of the full name, relation, civil status, status, employee no.
--   tipo 2 (CargaCombo): the active employees, by id ('0' = any) and part of the name.
--   tipo 1 (GuardaPersonaFisica): save, id '0' = new; refuses a blank name and an employee number another
--          employee has. Result: Error, ErrorDesc, ID_PersonaFisica.
--   tipo 3 (CargaPersonaFisicaPathImagen): PerF_Imagen of the employee.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaFisica;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaFisica(IN tipo INT, IN ID_PersonaFisica VARCHAR(20), IN PerF_Nombre VARCHAR(100),
  IN ID_RelacionLaboral VARCHAR(20), IN ID_EstadoCivil VARCHAR(20), IN ID_PersonaUsuario VARCHAR(20), IN ID_Estatus VARCHAR(20),
  IN PerF_NumeroEmpleado VARCHAR(30), IN PerF_Paterno VARCHAR(100), IN PerF_Materno VARCHAR(100), IN PerF_Sexo VARCHAR(10),
  IN PerF_Domicilio VARCHAR(300), IN PerF_CP VARCHAR(10), IN PerF_Telefono1 VARCHAR(30), IN PerF_Telefono2 VARCHAR(30),
  IN PerF_RFC VARCHAR(20), IN PerF_CURP VARCHAR(20), IN PerF_NSS VARCHAR(20), IN PerF_FechaIngreso VARCHAR(30),
  IN PerF_FechaNacimiento VARCHAR(30), IN PerF_NombreBeneficiario VARCHAR(200), IN ID_Persona VARCHAR(20),
  IN ID_Departamento VARCHAR(20), IN ID_Puesto VARCHAR(20), IN ID_ParentescoBeneficiario VARCHAR(20), IN ID_Estados VARCHAR(20),
  IN ID_Municipios VARCHAR(20), IN ID_CodigoPostal VARCHAR(20), IN ID_Roll VARCHAR(20), IN PerF_WMS VARCHAR(20),
  IN PerF_FechaBaja VARCHAR(30), IN PerF_Observaciones VARCHAR(500), IN ID_VehiculoFamilia VARCHAR(20),
  IN ID_Estado_LugarTrabajo VARCHAR(20), IN ID_CertificadoTipo VARCHAR(20), IN PerF_FechaNomina VARCHAR(30),
  IN ID_Empresa VARCHAR(20), IN ID_PersonaSupervisor INT, IN PerF_TallaCamisa INT, IN PerF_TallaPantalon INT,
  IN PerF_TallaZapatos INT, IN PerF_Apto VARCHAR(5), IN PerF_AConsideracion VARCHAR(5), IN PerF_NoApto VARCHAR(5),
  IN PerF_PrestacionesAdionales VARCHAR(500), IN PerF_Sustituye VARCHAR(200), IN PerF_Nota VARCHAR(500),
  IN PerF_CorreoElectronico VARCHAR(200), IN PerF_CuentaBancaria INT, IN PerF_MotivoSalida VARCHAR(300),
  IN PerF_CuentaBancaria_Numero VARCHAR(50), IN PerF_CuentaBancaria_Estatus VARCHAR(20), IN PerF_Imagen VARCHAR(300),
  IN ID_AxProveedor VARCHAR(50))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(CAST(NULLIF(TRIM(ID_PersonaFisica), '') AS SIGNED), 0);
  DECLARE vNom VARCHAR(100) DEFAULT TRIM(IFNULL(PerF_Nombre, ''));
  DECLARE vNum VARCHAR(30) DEFAULT NULLIF(NULLIF(TRIM(IFNULL(PerF_NumeroEmpleado, '')), ''), '0');
  IF tipo = 0 THEN
    SELECT pf.*, CONCAT_WS(' ', pf.PerF_Nombre, pf.PerF_Paterno, pf.PerF_Materno) AS NombreCompleto
    FROM MELVIFEN_PersonaFisica pf
    WHERE (vId = 0 OR pf.ID_PersonaFisica = vId)
      AND (vNom = '' OR CONCAT_WS(' ', pf.PerF_Nombre, pf.PerF_Paterno, pf.PerF_Materno) LIKE CONCAT('%', vNom, '%'))
      AND (IFNULL(ID_RelacionLaboral, '') IN ('', '0') OR pf.ID_RelacionLaboral = CAST(ID_RelacionLaboral AS SIGNED))
      AND (IFNULL(ID_EstadoCivil, '') IN ('', '0') OR pf.ID_EstadoCivil = CAST(ID_EstadoCivil AS SIGNED))
      AND (IFNULL(ID_Estatus, '') IN ('', '0') OR pf.ID_Estatus = CAST(ID_Estatus AS SIGNED))
      AND (vNum IS NULL OR pf.PerF_NumeroEmpleado = vNum)
    ORDER BY NombreCompleto;
  ELSEIF tipo = 2 THEN
    SELECT pf.ID_PersonaFisica, CONCAT_WS(' ', pf.PerF_Nombre, pf.PerF_Paterno, pf.PerF_Materno) AS NombreCompleto
    FROM MELVIFEN_PersonaFisica pf
    WHERE pf.ID_Estatus <> 2 AND (vId = 0 OR pf.ID_PersonaFisica = vId)
      AND (vNom = '' OR CONCAT_WS(' ', pf.PerF_Nombre, pf.PerF_Paterno, pf.PerF_Materno) LIKE CONCAT('%', vNom, '%'))
    ORDER BY NombreCompleto;
  ELSEIF tipo = 3 THEN
    SELECT pf.ID_PersonaFisica, pf.PerF_Imagen FROM MELVIFEN_PersonaFisica pf WHERE pf.ID_PersonaFisica = vId;
  ELSE
    IF vNom = '' THEN
      SELECT 1 AS Error, 'El nombre del empleado es obligatorio' AS ErrorDesc, vId AS ID_PersonaFisica; LEAVE proc;
    END IF;
    IF vNum IS NOT NULL AND EXISTS (SELECT 1 FROM MELVIFEN_PersonaFisica pf WHERE pf.PerF_NumeroEmpleado = vNum AND pf.ID_PersonaFisica <> vId) THEN
      SELECT 1 AS Error, CONCAT('Ya existe el numero de empleado ', vNum) AS ErrorDesc, vId AS ID_PersonaFisica; LEAVE proc;
    END IF;
    IF vId = 0 THEN
      INSERT INTO MELVIFEN_PersonaFisica (PerF_Nombre) VALUES (vNom);
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE MELVIFEN_PersonaFisica pf SET pf.PerF_Nombre = vNom, pf.PerF_Paterno = PerF_Paterno, pf.PerF_Materno = PerF_Materno,
      pf.ID_RelacionLaboral = NULLIF(ID_RelacionLaboral, '0'), pf.ID_EstadoCivil = NULLIF(ID_EstadoCivil, '0'),
      pf.ID_Estatus = IF(IFNULL(ID_Estatus, '') IN ('', '0'), 1, CAST(ID_Estatus AS SIGNED)), pf.PerF_NumeroEmpleado = vNum,
      pf.PerF_Sexo = PerF_Sexo, pf.PerF_Domicilio = PerF_Domicilio, pf.PerF_CP = PerF_CP, pf.PerF_Telefono1 = PerF_Telefono1,
      pf.PerF_Telefono2 = PerF_Telefono2, pf.PerF_RFC = PerF_RFC, pf.PerF_CURP = PerF_CURP, pf.PerF_NSS = PerF_NSS,
      pf.PerF_FechaIngreso = fn_MELVIFEN_TextoAFecha(PerF_FechaIngreso), pf.PerF_FechaNacimiento = fn_MELVIFEN_TextoAFecha(PerF_FechaNacimiento),
      pf.PerF_NombreBeneficiario = PerF_NombreBeneficiario, pf.ID_Persona = NULLIF(NULLIF(TRIM(ID_Persona), ''), '0'),
      pf.ID_Departamento = NULLIF(ID_Departamento, '0'), pf.ID_Puesto = NULLIF(ID_Puesto, '0'),
      pf.ID_ParentescoBeneficiario = NULLIF(ID_ParentescoBeneficiario, '0'), pf.ID_Estados = NULLIF(ID_Estados, '0'),
      pf.ID_Municipios = NULLIF(ID_Municipios, '0'), pf.ID_CodigoPostal = NULLIF(ID_CodigoPostal, '0'), pf.ID_Roll = NULLIF(ID_Roll, '0'),
      pf.PerF_WMS = PerF_WMS, pf.PerF_FechaBaja = fn_MELVIFEN_TextoAFecha(PerF_FechaBaja), pf.PerF_Observaciones = PerF_Observaciones,
      pf.ID_VehiculoFamilia = NULLIF(ID_VehiculoFamilia, '0'), pf.ID_Estado_LugarTrabajo = NULLIF(ID_Estado_LugarTrabajo, '0'),
      pf.ID_CertificadoTipo = NULLIF(ID_CertificadoTipo, '0'), pf.PerF_FechaNomina = fn_MELVIFEN_TextoAFecha(PerF_FechaNomina),
      pf.ID_Empresa = NULLIF(ID_Empresa, '0'), pf.ID_PersonaSupervisor = NULLIF(ID_PersonaSupervisor, 0),
      pf.PerF_TallaCamisa = PerF_TallaCamisa, pf.PerF_TallaPantalon = PerF_TallaPantalon, pf.PerF_TallaZapatos = PerF_TallaZapatos,
      pf.PerF_Apto = IFNULL(PerF_Apto IN ('1', 'True'), 0), pf.PerF_AConsideracion = IFNULL(PerF_AConsideracion IN ('1', 'True'), 0),
      pf.PerF_NoApto = IFNULL(PerF_NoApto IN ('1', 'True'), 0),
      pf.PerF_PrestacionesAdionales = PerF_PrestacionesAdionales, pf.PerF_Sustituye = PerF_Sustituye, pf.PerF_Nota = PerF_Nota,
      pf.PerF_CorreoElectronico = PerF_CorreoElectronico, pf.PerF_CuentaBancaria = PerF_CuentaBancaria,
      pf.PerF_MotivoSalida = PerF_MotivoSalida, pf.PerF_CuentaBancaria_Numero = PerF_CuentaBancaria_Numero,
      pf.PerF_CuentaBancaria_Estatus = PerF_CuentaBancaria_Estatus, pf.PerF_Imagen = IFNULL(PerF_Imagen, pf.PerF_Imagen),
      pf.ID_AxProveedor = IFNULL(ID_AxProveedor, pf.ID_AxProveedor), pf.ID_PersonaUsuario = NULLIF(ID_PersonaUsuario, '0')
    WHERE pf.ID_PersonaFisica = vId;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_PersonaFisica;
  END IF;
END //
DELIMITER ;

-- GuardaDocumentoPersonaFisica: sp_MELVIFEN_PersonaFisicaDocumentoCabEdit @ID_DocumentoPersonaFisica=n (0 = new),
--   @id_personafisica=n, @id_Documento=n, @docPF_Recibido=True|False, @docPF_FechaRecepcion='yyyyMMdd'|null
-- Refuses an unknown employee or no document. Result: Error, ErrorDesc, ID_DocumentoPersonaFisica.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaFisicaDocumentoCabEdit;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaFisicaDocumentoCabEdit(IN ID_DocumentoPersonaFisica BIGINT, IN id_personafisica INT,
  IN id_Documento INT, IN docPF_Recibido VARCHAR(5), IN docPF_FechaRecepcion VARCHAR(30))
proc: BEGIN
  DECLARE vId BIGINT DEFAULT IFNULL(ID_DocumentoPersonaFisica, 0);
  IF IFNULL(id_Documento, 0) = 0 OR NOT EXISTS (SELECT 1 FROM MELVIFEN_PersonaFisica pf WHERE pf.ID_PersonaFisica = id_personafisica) THEN
    SELECT 1 AS Error, 'Indique un empleado existente y el documento' AS ErrorDesc, vId AS ID_DocumentoPersonaFisica; LEAVE proc;
  END IF;
  IF vId = 0 THEN
    INSERT INTO MELVIFEN_PersonaFisicaDocumentos (ID_PersonaFisica, ID_Documento) VALUES (id_personafisica, id_Documento);
    SET vId = LAST_INSERT_ID();
  END IF;
  UPDATE MELVIFEN_PersonaFisicaDocumentos d SET d.ID_PersonaFisica = id_personafisica, d.ID_Documento = id_Documento,
    d.docPF_Recibido = IFNULL(docPF_Recibido IN ('1', 'True'), 0), d.docPF_FechaRecepcion = fn_MELVIFEN_TextoAFecha(docPF_FechaRecepcion)
  WHERE d.ID_DocumentoPersonaFisica = vId;
  SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_DocumentoPersonaFisica;
END //
DELIMITER ;

-- MuestraPersonaporRoll: exec sp_MELVIFEN_Cat_PersonaFisicaConsultaxRol @id_roll=n : the active employees of that role.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Cat_PersonaFisicaConsultaxRol;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Cat_PersonaFisicaConsultaxRol(IN id_roll INT)
BEGIN
  SELECT pf.ID_PersonaFisica, CONCAT_WS(' ', pf.PerF_Nombre, pf.PerF_Paterno, pf.PerF_Materno) AS NombreCompleto,
         pf.PerF_NumeroEmpleado, pf.ID_Roll
  FROM MELVIFEN_PersonaFisica pf WHERE pf.ID_Roll = id_roll AND pf.ID_Estatus <> 2 ORDER BY NombreCompleto;
END //
DELIMITER ;

-- MuestraPersonaporPuesto: the active employees with their position, by position.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Cat_PersonaFisicaConsultaxPuesto;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Cat_PersonaFisicaConsultaxPuesto()
BEGIN
  SELECT pf.ID_PersonaFisica, CONCAT_WS(' ', pf.PerF_Nombre, pf.PerF_Paterno, pf.PerF_Materno) AS NombreCompleto,
         pf.ID_Puesto, p.Pue_Descripcion
  FROM MELVIFEN_PersonaFisica pf LEFT JOIN MELVIFEN_Puesto p ON p.ID_Puesto = pf.ID_Puesto
  WHERE pf.ID_Estatus <> 2 ORDER BY p.Pue_Descripcion, NombreCompleto;
END //
DELIMITER ;

-- CargaPersonaFisicaVacaciones / ...Incapacidad: exec sp_MELVIFEN_PersonaEventoCabConsulta @ID_PersonaFisica=n|NULL,
--   @ID_NumeroEmpleado=NULL, @ID_Procedimiento=180|179 : the employees whose event of that kind covers today.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaEventoCabConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaEventoCabConsulta(IN ID_PersonaFisica INT, IN ID_NumeroEmpleado VARCHAR(30), IN ID_Procedimiento INT)
BEGIN
  SELECT e.ID_PersonaEvento, pf.ID_PersonaFisica, pf.PerF_NumeroEmpleado,
         CONCAT_WS(' ', pf.PerF_Nombre, pf.PerF_Paterno, pf.PerF_Materno) AS NombreCompleto,
         e.ID_Procedimiento, e.Pev_FechaInicio, e.Pev_FechaFin, e.Pev_Observaciones
  FROM MELVIFEN_PersonaEvento e JOIN MELVIFEN_PersonaFisica pf ON pf.ID_PersonaFisica = e.ID_PersonaFisica
  WHERE e.ID_Procedimiento = ID_Procedimiento AND CURDATE() BETWEEN e.Pev_FechaInicio AND e.Pev_FechaFin
    AND (ID_PersonaFisica IS NULL OR e.ID_PersonaFisica = ID_PersonaFisica)
    AND (ID_NumeroEmpleado IS NULL OR pf.PerF_NumeroEmpleado = ID_NumeroEmpleado)
  ORDER BY NombreCompleto;
END //
DELIMITER ;

-- Envia_Correo_PersonalNuevoIngreso: exec sp_MELVIFEN_EnviaCorreo_Personal_NuevoIngreso [@NOMBRE] [,@PUESTO] [,@AREA]
-- Writes the notice to MELVIFEN_CorreoSaliente for the active users of the roles named 'Recursos Humanos...'.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EnviaCorreo_Personal_NuevoIngreso;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EnviaCorreo_Personal_NuevoIngreso(IN NOMBRE VARCHAR(200), IN PUESTO VARCHAR(200), IN AREA VARCHAR(200))
BEGIN
  INSERT INTO MELVIFEN_CorreoSaliente (Cor_Para, Cor_Asunto, Cor_Cuerpo)
  SELECT GROUP_CONCAT(p.Per_Correo SEPARATOR ';'), 'Personal de nuevo ingreso',
         CONCAT('Nombre: ', IFNULL(NOMBRE, ''), '\nPuesto: ', IFNULL(PUESTO, ''), '\nArea: ', IFNULL(AREA, ''))
  FROM MELVIFEN_Persona p JOIN MELVIFEN_Roll r ON r.ID_Roll = p.ID_Roll
  WHERE r.Rol_Nombre LIKE 'Recursos Humanos%' AND p.ID_Estatus <> 2 AND IFNULL(p.Per_Correo, '') <> '';
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- Proveedor_Consulta: EXEC sp_MELVIFEN_PersonaFisicaProveedor_Consulta @ID_PersonaFisica=n|NULL
-- The employee and its vendor data for Dynamics AX, in the field names the AX vendor takes.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaFisicaProveedor_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaFisicaProveedor_Consulta(IN ID_PersonaFisica INT)
BEGIN
  SELECT pf.ID_PersonaFisica, pf.ID_Persona, pf.ID_AxProveedor, pf.ID_Roll, pf.ID_Estatus,
         CONCAT_WS(' ', pf.PerF_Nombre, pf.PerF_Paterno, pf.PerF_Materno) AS Name, IFNULL(pf.PerF_Domicilio, '') AS Address,
         IFNULL(pf.PerF_Telefono1, '') AS Phone, '' AS TeleFax, 'OPER' AS VendGroup, 'MXN' AS Currency,
         IFNULL(pf.PerF_RFC, '') AS VATNum, 'MEX' AS Country, '' AS PaymMode, IFNULL(pf.PerF_CP, '') AS ZipCode,
         IFNULL(pf.ID_Estados, '') AS State, IFNULL(pf.ID_Municipios, '') AS County, '' AS URL,
         IFNULL(pf.PerF_CorreoElectronico, '') AS Email, IFNULL(pf.PerF_Telefono2, '') AS CellularPhone,
         IFNULL(pf.PerF_Telefono1, '') AS PhoneLocal, '' AS TaxGroup, pf.PerF_Nombre AS NameAlias, 'es-mx' AS LanguageId,
         '' AS City, IFNULL(pf.PerF_Domicilio, '') AS Street
  FROM MELVIFEN_PersonaFisica pf WHERE pf.ID_PersonaFisica = ID_PersonaFisica;
END //
DELIMITER ;

-- relacionaPersonaFisicaProveedor: EXEC sp_MELVIFEN_PersonaFisica_Proveedor @ID_PersonaFisica=n|NULL,@ID_AxProveedor='s'|NULL
-- Links the employee to the AX vendor; refuses an unknown employee or no vendor.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaFisica_Proveedor;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaFisica_Proveedor(IN ID_PersonaFisica INT, IN ID_AxProveedor VARCHAR(50))
proc: BEGIN
  IF ID_AxProveedor IS NULL OR NOT EXISTS (SELECT 1 FROM MELVIFEN_PersonaFisica pf WHERE pf.ID_PersonaFisica = ID_PersonaFisica) THEN
    SELECT 1 AS Error, 'Indique un empleado existente y el proveedor' AS ErrorDesc; LEAVE proc;
  END IF;
  UPDATE MELVIFEN_PersonaFisica pf SET pf.ID_AxProveedor = ID_AxProveedor WHERE pf.ID_PersonaFisica = ID_PersonaFisica;
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;

-- PersonaFisicaParentesco: exec sp_MELVIFEN_PersonaFisicaParentesco <0 load|1 save|2 delete>,'<user>','<id>','<ID_PersonaFisica>',
--   '<ID_Parentesco>','<date>','<name>'. Load: the employee's relatives (id '0' = all of them). Save: id '0' = new;
-- refuses a blank name or an unknown employee. Save/delete result: Error, ErrorDesc, ID_PersonaFisicaParentesco.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaFisicaParentesco;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaFisicaParentesco(IN tipo INT, IN ID_PersonaUsuario VARCHAR(20), IN ID_PersonaFisicaParentesco VARCHAR(20),
  IN ID_PersonaFisica VARCHAR(20), IN ID_Parentesco VARCHAR(20), IN Pfp_FechaNacimientoParentesco VARCHAR(30), IN Pfp_NombrePariente VARCHAR(200))
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(CAST(NULLIF(TRIM(ID_PersonaFisicaParentesco), '') AS SIGNED), 0);
  DECLARE vPf INT DEFAULT IFNULL(CAST(NULLIF(TRIM(ID_PersonaFisica), '') AS SIGNED), 0);
  DECLARE vNom VARCHAR(200) DEFAULT TRIM(IFNULL(Pfp_NombrePariente, ''));
  IF tipo = 0 THEN
    SELECT x.ID_PersonaFisicaParentesco, x.ID_PersonaFisica, x.ID_Parentesco, p.Par_Descripcion, x.Pfp_FechaNacimientoParentesco,
           x.Pfp_NombrePariente
    FROM MELVIFEN_PersonaFisicaParentesco x LEFT JOIN MELVIFEN_Parentesco p ON p.ID_Parentesco = x.ID_Parentesco
    WHERE (vPf = 0 OR x.ID_PersonaFisica = vPf) AND (vId = 0 OR x.ID_PersonaFisicaParentesco = vId)
    ORDER BY x.Pfp_NombrePariente;
  ELSEIF tipo = 2 THEN
    DELETE FROM MELVIFEN_PersonaFisicaParentesco WHERE MELVIFEN_PersonaFisicaParentesco.ID_PersonaFisicaParentesco = vId;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_PersonaFisicaParentesco;
  ELSE
    IF vNom = '' OR NOT EXISTS (SELECT 1 FROM MELVIFEN_PersonaFisica pf WHERE pf.ID_PersonaFisica = vPf) THEN
      SELECT 1 AS Error, 'Indique el empleado y el nombre del pariente' AS ErrorDesc, vId AS ID_PersonaFisicaParentesco; LEAVE proc;
    END IF;
    IF vId = 0 THEN
      INSERT INTO MELVIFEN_PersonaFisicaParentesco (ID_PersonaFisica, Pfp_NombrePariente) VALUES (vPf, vNom);
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE MELVIFEN_PersonaFisicaParentesco x SET x.ID_PersonaFisica = vPf, x.ID_Parentesco = NULLIF(ID_Parentesco, '0'),
      x.Pfp_FechaNacimientoParentesco = fn_MELVIFEN_TextoAFecha(Pfp_FechaNacimientoParentesco), x.Pfp_NombrePariente = vNom,
      x.ID_PersonaUsuario = NULLIF(ID_PersonaUsuario, '0')
    WHERE x.ID_PersonaFisicaParentesco = vId;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_PersonaFisicaParentesco;
  END IF;
END //
DELIMITER ;

-- PersonaPermiso: EXEC sp_MELVIFEN_PersonaPermisoGlobal <ID_PersonaEntidad>, <ID_Persona>, <ID_Roll>[, <ID_Menu>, <Permitido>, <ID_PersonaUsuario>]
-- With a menu: saves whether the person (or, with ID_Persona 0, the role) may use it (Error, ErrorDesc; refuses an unknown menu).
-- Without: the menu entries with Permitido for that person or role in the organisation.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaPermisoGlobal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaPermisoGlobal(IN ID_PersonaEntidad INT, IN ID_Persona INT, IN ID_Roll INT, IN ID_Menu INT,
  IN Permitido INT, IN ID_PersonaUsuario INT)
proc: BEGIN
  DECLARE vPer INT DEFAULT IFNULL(ID_Persona, 0);
  DECLARE vRol INT DEFAULT IF(IFNULL(ID_Persona, 0) = 0, IFNULL(ID_Roll, 0), 0);
  IF ID_Menu IS NULL THEN
    SELECT m.ID_Menu, m.Men_Descripcion, m.Men_URL, IFNULL(pp.Permitido, 0) AS Permitido
    FROM MELVIFEN_Menu m LEFT JOIN MELVIFEN_PersonaPermiso pp ON pp.ID_Menu = m.ID_Menu
         AND pp.ID_PersonaEntidad = ID_PersonaEntidad AND pp.ID_Persona = vPer AND pp.ID_Roll = vRol
    ORDER BY m.Men_Descripcion;
    LEAVE proc;
  END IF;
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Menu m WHERE m.ID_Menu = ID_Menu) THEN
    SELECT 1 AS Error, CONCAT('No existe la opcion de menu ', ID_Menu) AS ErrorDesc; LEAVE proc;
  END IF;
  INSERT INTO MELVIFEN_PersonaPermiso (ID_PersonaEntidad, ID_Persona, ID_Roll, ID_Menu, Permitido, ID_PersonaUsuario)
  VALUES (ID_PersonaEntidad, vPer, vRol, ID_Menu, IFNULL(Permitido, 0), ID_PersonaUsuario)
  ON DUPLICATE KEY UPDATE Permitido = VALUES(Permitido), ID_PersonaUsuario = VALUES(ID_PersonaUsuario);
  SELECT 0 AS Error, '' AS ErrorDesc;
END //
DELIMITER ;
