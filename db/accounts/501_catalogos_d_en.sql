-- Catalogs D to EntidadNegocio: clsMELVIFEN_Cat_Departamento, _Documento,
-- _DocumentoComportamiento, _DocumentoTipo, _DocumentosPersonaFisica, _Empaque, _Empresa,
-- _EntidadNegocio, _EntidadNegocioDireccion, _EntidadNegocioDireccionArea, _EntidadNegocioGrupo,
-- _EntidadNegocioTipo. Conventions as in 500_catalogos_c.sql.

-- clsMELVIFEN_Cat_Departamento.CargaCombo: exec sp_MELVIFEN_DEPARTAMENTO 0 (0 = the active ones).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_DEPARTAMENTO;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_DEPARTAMENTO(IN Tipo INT)
BEGIN
  SELECT d.ID_Departamento, d.Dep_Descripcion FROM MELVIFEN_Departamento d
  WHERE IFNULL(Tipo, 0) <> 0 OR d.ID_Estatus = 1 ORDER BY d.Dep_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Documento: @Tipo 0 combo, 1 documents (with @ID_Incidencia: the ones held for that
-- incident, and for @ID_Persona when > 0; @ID_DocumentoComportamineto [sic] filters by behaviour),
-- 3 the documents offered for upload.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Documento;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Documento(
  IN Tipo INT, IN ID_Documento INT, IN ID_Incidencia VARCHAR(50), IN ID_DocumentoComportamineto INT, IN ID_Persona INT)
BEGIN
  DECLARE vInc VARCHAR(50) DEFAULT NULLIF(TRIM(ID_Incidencia), '');
  IF IFNULL(Tipo, 0) = 1 AND vInc IS NOT NULL THEN
    SELECT d.ID_Documento, d.Doc_Descripcion, d.ID_DocumentoTipo, d.ID_DocumentoComportamiento,
           i.ID_Incidencia, i.ID_Persona, i.Doi_FechaRegistro
    FROM MELVIFEN_DocumentoIncidencia i JOIN MELVIFEN_Documento d ON d.ID_Documento = i.ID_Documento
    WHERE i.ID_Incidencia = vInc
      AND (IFNULL(ID_Persona, 0) <= 0 OR i.ID_Persona = ID_Persona)
      AND (IFNULL(ID_DocumentoComportamineto, 0) <= 0 OR d.ID_DocumentoComportamiento = ID_DocumentoComportamineto)
    ORDER BY d.Doc_Descripcion;
  ELSE
    SELECT d.ID_Documento, d.Doc_Descripcion, d.ID_DocumentoTipo, d.ID_DocumentoComportamiento, d.Doc_ASubir
    FROM MELVIFEN_Documento d
    WHERE d.ID_Estatus = 1
      AND (IFNULL(ID_Documento, 0) <= 0 OR d.ID_Documento = ID_Documento)
      AND (IFNULL(Tipo, 0) <> 3 OR d.Doc_ASubir = 1)
      AND (IFNULL(ID_DocumentoComportamineto, 0) <= 0 OR d.ID_DocumentoComportamiento = ID_DocumentoComportamineto)
    ORDER BY d.Doc_Descripcion;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_DocumentoComportamiento.CargaCombo: Exec ... 0,0 (mode 0 combo; ID 0 = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_DocumentoComportamiento;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_DocumentoComportamiento(IN Tipo INT, IN ID_DocumentoComportamiento INT)
BEGIN
  SELECT d.ID_DocumentoComportamiento, d.DocC_Descripcion FROM MELVIFEN_DocumentoComportamiento d
  WHERE d.ID_Estatus = 1 AND (IFNULL(ID_DocumentoComportamiento, 0) <= 0 OR d.ID_DocumentoComportamiento = ID_DocumentoComportamiento)
  ORDER BY d.DocC_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_DocumentoTipo.CargaCombo: Exec ... 0 (ID 0 = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_DocumentoTipo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_DocumentoTipo(IN ID_DocumentoTipo INT)
BEGIN
  SELECT d.ID_DocumentoTipo, d.DocT_Descripcion FROM MELVIFEN_DocumentoTipo d
  WHERE d.ID_Estatus = 1 AND (IFNULL(ID_DocumentoTipo, 0) <= 0 OR d.ID_DocumentoTipo = ID_DocumentoTipo)
  ORDER BY d.DocT_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_DocumentosPersonaFisica.MuestraCatDocumentosPersonaFisica: @Documento (part, '' = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CatDocumentosPersonaFisicaConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CatDocumentosPersonaFisicaConsulta(IN Documento VARCHAR(150))
BEGIN
  DECLARE vDoc VARCHAR(150) DEFAULT NULLIF(TRIM(Documento), '');
  SELECT d.ID_Documento, d.Documento, d.docPF_Requerido, d.ID_Estatus FROM MELVIFEN_CatDocumentosPersonaFisica d
  WHERE vDoc IS NULL OR d.Documento LIKE CONCAT('%', vDoc, '%') ORDER BY d.Documento;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_DocumentosPersonaFisica.CargaDocumentosporPersonaFisica: the catalog's documents
-- with what the individual has handed in.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaFisicaDocumentosConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaFisicaDocumentosConsulta(IN ID_PersonaFisica INT)
BEGIN
  SELECT p.ID_DocumentoPersonaFisica, d.ID_Documento, d.Documento, d.docPF_Requerido, ID_PersonaFisica AS ID_PersonaFisica,
         IFNULL(p.docPF_Recibido, 0) AS docPF_Recibido, p.docPF_FechaRecepcion, p.docPF_FechaRegistro
  FROM MELVIFEN_CatDocumentosPersonaFisica d
  LEFT JOIN MELVIFEN_PersonaFisicaDocumentos p ON p.ID_Documento = d.ID_Documento AND p.ID_PersonaFisica = ID_PersonaFisica
  WHERE d.ID_Estatus = 1 AND (p.ID_DocumentoPersonaFisica IS NOT NULL OR d.docPF_Requerido = 1)
  ORDER BY d.Documento;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Empaque.CargaCombo: Exec sp_MelviFen_ConsultaEmpaque 1 (1 = the active ones).
DROP PROCEDURE IF EXISTS sp_MelviFen_ConsultaEmpaque;
DELIMITER //
CREATE PROCEDURE sp_MelviFen_ConsultaEmpaque(IN Tipo INT)
BEGIN
  SELECT e.ID_Empaque, e.Emp_Descripcion FROM MELVIFEN_Empaque e
  WHERE IFNULL(Tipo, 0) <> 1 OR e.ID_Estatus = 1 ORDER BY e.Emp_Descripcion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Empresa: @tipo 0 the companies of this database; 1 (in FH_ADS) the AX companies.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Empresa;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Empresa(IN Tipo INT)
BEGIN
  SELECT e.ID_Empresa, e.Emp_Nombre, e.Emp_ClaveAx FROM MELVIFEN_Empresa e
  WHERE e.ID_Estatus = 1 AND (IFNULL(Tipo, 0) <> 1 OR e.Emp_ClaveAx IS NOT NULL)
  ORDER BY e.Emp_Nombre;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocio / clsMELVIFEN_Cat_Cliente: @Tipo 2 = the entities of
-- @Id_EntidadNegocioGrupo (all groups when 0/NULL); other modes: by ID and name. @ID_AxClienteContable
-- given: the entity with that AX key. ID 0/-88888 = all; the name is a part of Ene_RazonSocial.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEntidadNegocio;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEntidadNegocio(
  IN Tipo INT, IN ID_EntidadNegocio INT, IN Ene_RazonSocial VARCHAR(250), IN Id_EntidadNegocioGrupo INT, IN ID_AxClienteContable VARCHAR(50))
BEGIN
  DECLARE vName VARCHAR(250) DEFAULT NULLIF(TRIM(Ene_RazonSocial), '');
  DECLARE vAx VARCHAR(50) DEFAULT NULLIF(TRIM(ID_AxClienteContable), '');
  SELECT e.ID_EntidadNegocio, e.Ene_RazonSocial, e.Ene_Referencia, e.ID_EntidadNegocioGrupo, e.ID_EntidadNegocioTipo,
         e.Ene_Rfc, e.ID_AxClienteContable, e.ID_Estatus, e.Ene_FechaRegistro
  FROM MELVIFEN_EntidadNegocio e
  WHERE e.ID_Estatus = 1
    AND (vAx IS NULL OR e.ID_AxClienteContable = vAx)
    AND (IFNULL(ID_EntidadNegocio, 0) <= 0 OR e.ID_EntidadNegocio = ID_EntidadNegocio)
    AND (vName IS NULL OR e.Ene_RazonSocial LIKE CONCAT('%', vName, '%'))
    AND (IFNULL(Tipo, 0) <> 2 OR IFNULL(Id_EntidadNegocioGrupo, 0) <= 0 OR e.ID_EntidadNegocioGrupo = Id_EntidadNegocioGrupo)
  ORDER BY e.Ene_RazonSocial;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_Cliente.ConsultaEntidadNegocioporGrupo / clsMELVIFEN_Cat_EntidadNegocio.EntidadNegocioxGrupo
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEntidadNegocioxGrupo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEntidadNegocioxGrupo(IN ID_EntidadNegocioGrupo INT)
BEGIN
  SELECT e.ID_EntidadNegocio, e.Ene_RazonSocial, e.Ene_Referencia, e.ID_EntidadNegocioGrupo, g.Eng_Nombre, e.ID_EntidadNegocioTipo
  FROM MELVIFEN_EntidadNegocio e LEFT JOIN MELVIFEN_EntidadNegocioGrupo g ON g.ID_EntidadNegocioGrupo = e.ID_EntidadNegocioGrupo
  WHERE e.ID_Estatus = 1 AND (IFNULL(ID_EntidadNegocioGrupo, 0) <= 0 OR e.ID_EntidadNegocioGrupo = ID_EntidadNegocioGrupo)
  ORDER BY e.Ene_RazonSocial;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocio.Guarda (named, read as Error/ErrorDesc) and .EntidadNegocio (positional;
-- a missing group/type comes as 0, a missing reference/name as '0'). @OptWeb (the class's Tipo) is the
-- caller's mode; ID NULL/0 = new. The name is required; a reference belongs to one entity only.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EntidadNegocio;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EntidadNegocio(
  IN OptWeb INT, IN ID_EntidadNegocio INT, IN ID_EntidadNegocioGrupo INT, IN ID_EntidadNegocioTipo INT,
  IN Ene_Referencia VARCHAR(50), IN Ene_RazonSocial VARCHAR(250), IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_EntidadNegocio, 0) > 0, ID_EntidadNegocio, NULL);
  DECLARE vRef VARCHAR(50) DEFAULT NULLIF(NULLIF(TRIM(Ene_Referencia), ''), '0');
  DECLARE vName VARCHAR(250) DEFAULT NULLIF(NULLIF(TRIM(Ene_RazonSocial), ''), '0');
  IF vName IS NULL THEN
    SELECT 1 AS Error, 'La razón social es obligatoria.' AS ErrorDesc, vId AS ID_EntidadNegocio;
  ELSEIF vRef IS NOT NULL AND EXISTS (SELECT 1 FROM MELVIFEN_EntidadNegocio e WHERE e.Ene_Referencia = vRef AND e.ID_EntidadNegocio <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('La referencia ', vRef, ' ya pertenece a otra entidad.') AS ErrorDesc, vId AS ID_EntidadNegocio;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_EntidadNegocio (ID_EntidadNegocioGrupo, ID_EntidadNegocioTipo, Ene_Referencia, Ene_RazonSocial, ID_PersonaUsuario)
    VALUES (NULLIF(ID_EntidadNegocioGrupo, 0), NULLIF(ID_EntidadNegocioTipo, 0), vRef, vName, ID_PersonaUsuario);
    SELECT 0 AS Error, 'Entidad guardada.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_EntidadNegocio;
  ELSE
    UPDATE MELVIFEN_EntidadNegocio e SET
      e.ID_EntidadNegocioGrupo = IFNULL(NULLIF(ID_EntidadNegocioGrupo, 0), e.ID_EntidadNegocioGrupo),
      e.ID_EntidadNegocioTipo = IFNULL(NULLIF(ID_EntidadNegocioTipo, 0), e.ID_EntidadNegocioTipo),
      e.Ene_Referencia = IFNULL(vRef, e.Ene_Referencia), e.Ene_RazonSocial = vName,
      e.ID_PersonaUsuario = IFNULL(ID_PersonaUsuario, e.ID_PersonaUsuario)
    WHERE e.ID_EntidadNegocio = vId;
    SELECT 0 AS Error, 'Entidad guardada.' AS ErrorDesc, vId AS ID_EntidadNegocio;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocioDireccion.Guarda (named, @OptWeb = 1, NULL for blanks; read as
-- Error/ErrorDesc/ID_EntidadNegocioDireccion) and .EntidadNegocioDireccion (positional, 35 or 36
-- values). ID_EntidadNegocioDireccion NULL/0 = new. The entity must exist and the street is required.
-- @Ene_Referencia (named only): the entity's reference, used when @ID_EntidadNegocio is not given.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EntidadNegocioDireccion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EntidadNegocioDireccion(
  IN OptWeb INT, IN ID_EntidadNegocio INT, IN ID_EntidadNegocioDireccion INT, IN ID_Estatus INT,
  IN ID_Pais VARCHAR(10), IN ID_Estado INT, IN ID_PersonaUsuario INT, IN End_Calle VARCHAR(250),
  IN End_CP VARCHAR(10), IN End_Telefono VARCHAR(50), IN End_Telefono2 VARCHAR(50), IN End_Telefono3 VARCHAR(50),
  IN End_NoCelular VARCHAR(50), IN End_Fax VARCHAR(50), IN End_Contacto VARCHAR(150), IN End_Contacto2 VARCHAR(150),
  IN End_Contacto3 VARCHAR(150), IN End_Email VARCHAR(150), IN End_Referencia VARCHAR(100),
  IN ID_EntidadNegocioPartner INT, IN ID_EntidadNegocioPartnerDireccion INT, IN ID_Zona INT,
  IN ID_DelegacionMunicipio INT, IN ID_Colonia INT, IN End_Confirmado INT, IN End_Pais VARCHAR(100),
  IN End_Estado VARCHAR(100), IN End_Ciudad VARCHAR(100), IN End_Colonia VARCHAR(150), IN End_Numero VARCHAR(50),
  IN End_ContactoTerciado VARCHAR(150), IN End_ForaneoLocal INT, IN End_Area VARCHAR(100),
  IN End_ZonaCliente VARCHAR(100), IN End_InstruccionesEntrega VARCHAR(500), IN End_ClaveAx VARCHAR(50),
  IN Ene_Referencia VARCHAR(50))
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_EntidadNegocioDireccion, 0) > 0, ID_EntidadNegocioDireccion, NULL);
  DECLARE vEnt INT DEFAULT IF(IFNULL(ID_EntidadNegocio, 0) > 0, ID_EntidadNegocio, NULL);
  DECLARE vCalle VARCHAR(250) DEFAULT NULLIF(TRIM(End_Calle), '');
  IF vEnt IS NULL AND NULLIF(TRIM(Ene_Referencia), '') IS NOT NULL THEN
    SELECT MIN(e.ID_EntidadNegocio) INTO vEnt FROM MELVIFEN_EntidadNegocio e WHERE e.Ene_Referencia = TRIM(Ene_Referencia);
  END IF;
  IF vEnt IS NULL OR NOT EXISTS (SELECT 1 FROM MELVIFEN_EntidadNegocio e WHERE e.ID_EntidadNegocio = vEnt) THEN
    SELECT 1 AS Error, 'La entidad de negocio no existe.' AS ErrorDesc, vId AS ID_EntidadNegocioDireccion;
  ELSEIF vCalle IS NULL THEN
    SELECT 1 AS Error, 'La calle es obligatoria.' AS ErrorDesc, vId AS ID_EntidadNegocioDireccion;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO MELVIFEN_EntidadNegocioDireccion (ID_EntidadNegocio, End_Calle) VALUES (vEnt, vCalle);
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE MELVIFEN_EntidadNegocioDireccion d SET
      d.ID_EntidadNegocio = vEnt, d.ID_Estatus = IF(IFNULL(ID_Estatus, 0) > 0, ID_Estatus, d.ID_Estatus),
      d.ID_Pais = ID_Pais, d.ID_Estado = NULLIF(ID_Estado, 0), d.ID_PersonaUsuario = ID_PersonaUsuario,
      d.End_Calle = vCalle, d.End_CP = End_CP, d.End_Telefono = End_Telefono, d.End_Telefono2 = End_Telefono2,
      d.End_Telefono3 = End_Telefono3, d.End_NoCelular = End_NoCelular, d.End_Fax = End_Fax,
      d.End_Contacto = End_Contacto, d.End_Contacto2 = End_Contacto2, d.End_Contacto3 = End_Contacto3,
      d.End_Email = End_Email, d.End_Referencia = End_Referencia,
      d.ID_EntidadNegocioPartner = NULLIF(ID_EntidadNegocioPartner, 0),
      d.ID_EntidadNegocioPartnerDireccion = NULLIF(ID_EntidadNegocioPartnerDireccion, 0),
      d.ID_Zona = NULLIF(ID_Zona, 0), d.ID_DelegacionMunicipio = NULLIF(ID_DelegacionMunicipio, 0),
      d.ID_Colonia = NULLIF(ID_Colonia, 0), d.End_Confirmado = IFNULL(End_Confirmado, 0),
      d.End_Pais = End_Pais, d.End_Estado = End_Estado, d.End_Ciudad = End_Ciudad, d.End_Colonia = End_Colonia,
      d.End_Numero = End_Numero, d.End_ContactoTerciado = End_ContactoTerciado,
      d.End_ForaneoLocal = IFNULL(End_ForaneoLocal, d.End_ForaneoLocal), d.End_Area = End_Area,
      d.End_ZonaCliente = End_ZonaCliente,
      d.End_InstruccionesEntrega = IFNULL(End_InstruccionesEntrega, d.End_InstruccionesEntrega),
      d.End_ClaveAx = IFNULL(NULLIF(TRIM(End_ClaveAx), ''), d.End_ClaveAx)
    WHERE d.ID_EntidadNegocioDireccion = vId;
    SELECT 0 AS Error, 'Dirección guardada.' AS ErrorDesc, vId AS ID_EntidadNegocioDireccion, vEnt AS ID_EntidadNegocio;
  END IF;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocioDireccion.ConsultaEntidadNegocioDireccion (positional: address ID,
-- entity ID, street part, TipoBusqueda taken as sent) and .buscaPorReferencia (named: entity,
-- @End_Referencia exact).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEntidadNegocioDireccion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEntidadNegocioDireccion(
  IN ID_EntidadNegocioDireccion INT, IN ID_EntidadNegocio INT, IN End_Calle VARCHAR(250), IN TipoBusqueda INT, IN End_Referencia VARCHAR(100))
BEGIN
  DECLARE vCalle VARCHAR(250) DEFAULT NULLIF(TRIM(End_Calle), '');
  DECLARE vRef VARCHAR(100) DEFAULT NULLIF(TRIM(End_Referencia), '');
  SELECT d.*, e.Ene_RazonSocial, e.Ene_Referencia
  FROM MELVIFEN_EntidadNegocioDireccion d JOIN MELVIFEN_EntidadNegocio e ON e.ID_EntidadNegocio = d.ID_EntidadNegocio
  WHERE (IFNULL(ID_EntidadNegocioDireccion, 0) <= 0 OR d.ID_EntidadNegocioDireccion = ID_EntidadNegocioDireccion)
    AND (IFNULL(ID_EntidadNegocio, 0) <= 0 OR d.ID_EntidadNegocio = ID_EntidadNegocio)
    AND (vCalle IS NULL OR d.End_Calle LIKE CONCAT('%', vCalle, '%'))
    AND (vRef IS NULL OR d.End_Referencia = vRef)
  ORDER BY d.ID_EntidadNegocioDireccion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocioDireccion.ConsultaEntidadNegocioDireccionClaveAx: entity name (part,
-- '' = any) and the address's AX key (NULL = any).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEntidadNegocioDireccionAx;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEntidadNegocioDireccionAx(IN Ene_RazonSocial VARCHAR(250), IN End_ClaveAx VARCHAR(50))
BEGIN
  DECLARE vName VARCHAR(250) DEFAULT NULLIF(TRIM(Ene_RazonSocial), '');
  DECLARE vAx VARCHAR(50) DEFAULT NULLIF(TRIM(End_ClaveAx), '');
  SELECT d.*, e.Ene_RazonSocial, e.Ene_Referencia
  FROM MELVIFEN_EntidadNegocioDireccion d JOIN MELVIFEN_EntidadNegocio e ON e.ID_EntidadNegocio = d.ID_EntidadNegocio
  WHERE (vName IS NULL OR e.Ene_RazonSocial LIKE CONCAT('%', vName, '%'))
    AND (vAx IS NULL OR d.End_ClaveAx = vAx)
  ORDER BY d.ID_EntidadNegocioDireccion;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocioDireccionArea.Guarda (read as Error/ErrorDesc): NULL ID = new; the
-- address and the area are required, and an area appears once per address.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_EntidadNegocioDireccionArea;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EntidadNegocioDireccionArea(
  IN ID_EntidadNegocioDireccionArea INT, IN ID_Entidadnegocio INT, IN ID_EntidadNegocioDireccion INT,
  IN ID_Area INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_EntidadNegocioDireccionArea, 0) > 0, ID_EntidadNegocioDireccionArea, NULL);
  DECLARE vEnt INT DEFAULT NULL;
  SELECT d.ID_EntidadNegocio INTO vEnt FROM MELVIFEN_EntidadNegocioDireccion d WHERE d.ID_EntidadNegocioDireccion = ID_EntidadNegocioDireccion;
  IF vEnt IS NULL OR IFNULL(ID_Area, 0) <= 0 THEN
    SELECT 1 AS Error, 'La dirección y el área son obligatorias.' AS ErrorDesc, vId AS ID_EntidadNegocioDireccionArea;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_EntidadNegocioDireccionArea a WHERE a.ID_EntidadNegocioDireccion = ID_EntidadNegocioDireccion
                   AND a.ID_Area = ID_Area AND a.ID_EntidadNegocioDireccionArea <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, 'El área ya está asignada a la dirección.' AS ErrorDesc, vId AS ID_EntidadNegocioDireccionArea;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_EntidadNegocioDireccionArea (ID_EntidadNegocio, ID_EntidadNegocioDireccion, ID_Area, ID_Estatus, ID_PersonaUsuario)
    VALUES (vEnt, ID_EntidadNegocioDireccion, ID_Area, IFNULL(ID_Estatus, 1), ID_PersonaUsuario);
    SELECT 0 AS Error, 'Área guardada.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_EntidadNegocioDireccionArea;
  ELSE
    UPDATE MELVIFEN_EntidadNegocioDireccionArea a SET a.ID_EntidadNegocio = vEnt, a.ID_EntidadNegocioDireccion = ID_EntidadNegocioDireccion,
      a.ID_Area = ID_Area, a.ID_Estatus = IFNULL(ID_Estatus, a.ID_Estatus), a.ID_PersonaUsuario = ID_PersonaUsuario
    WHERE a.ID_EntidadNegocioDireccionArea = vId;
    SELECT 0 AS Error, 'Área guardada.' AS ErrorDesc, vId AS ID_EntidadNegocioDireccionArea;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_EntidadNegocioDireccionArea_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EntidadNegocioDireccionArea_Consulta(
  IN ID_EntidadNegocioDireccionArea INT, IN ID_Entidadnegocio INT, IN ID_EntidadNegocioDireccion INT,
  IN ID_Area INT, IN ID_Estatus INT, IN ID_PersonaUsuario INT)
BEGIN
  SELECT a.ID_EntidadNegocioDireccionArea, a.ID_EntidadNegocio, a.ID_EntidadNegocioDireccion, a.ID_Area,
         a.ID_Estatus, a.ID_PersonaUsuario, a.Eda_FechaRegistro, d.End_Calle
  FROM MELVIFEN_EntidadNegocioDireccionArea a
  LEFT JOIN MELVIFEN_EntidadNegocioDireccion d ON d.ID_EntidadNegocioDireccion = a.ID_EntidadNegocioDireccion
  WHERE (IFNULL(ID_EntidadNegocioDireccionArea, 0) <= 0 OR a.ID_EntidadNegocioDireccionArea = ID_EntidadNegocioDireccionArea)
    AND (IFNULL(ID_Entidadnegocio, 0) <= 0 OR a.ID_EntidadNegocio = ID_Entidadnegocio)
    AND (IFNULL(ID_EntidadNegocioDireccion, 0) <= 0 OR a.ID_EntidadNegocioDireccion = ID_EntidadNegocioDireccion)
    AND (IFNULL(ID_Area, 0) <= 0 OR a.ID_Area = ID_Area)
    AND (IFNULL(ID_Estatus, 0) <= 0 OR a.ID_Estatus = ID_Estatus)
  ORDER BY a.ID_EntidadNegocioDireccionArea;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocioGrupo.CargaGrid: the groups whose name holds the text ('' = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CargaGridEntidadNegocioGrupo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CargaGridEntidadNegocioGrupo(IN Busqueda VARCHAR(150))
BEGIN
  DECLARE vText VARCHAR(150) DEFAULT NULLIF(TRIM(Busqueda), '');
  SELECT g.ID_EntidadNegocioGrupo, g.Eng_Nombre, g.ID_Estatus, g.Eng_FechaRegistro FROM MELVIFEN_EntidadNegocioGrupo g
  WHERE vText IS NULL OR g.Eng_Nombre LIKE CONCAT('%', vText, '%') ORDER BY g.Eng_Nombre;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocioGrupo.GuardaMaterialPeligroso (saves a group): ID (0 = new), user, name.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_GuardaEntidadNegocioGrupo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_GuardaEntidadNegocioGrupo(IN ID_EntidadNegocioGrupo INT, IN ID_PersonaUsuario INT, IN Eng_Nombre VARCHAR(150))
BEGIN
  DECLARE vId INT DEFAULT IF(IFNULL(ID_EntidadNegocioGrupo, 0) > 0, ID_EntidadNegocioGrupo, NULL);
  DECLARE vName VARCHAR(150) DEFAULT NULLIF(TRIM(Eng_Nombre), '');
  IF vName IS NULL THEN
    SELECT 1 AS Error, 'El nombre del grupo es obligatorio.' AS ErrorDesc, vId AS ID_EntidadNegocioGrupo;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_EntidadNegocioGrupo g WHERE g.Eng_Nombre = vName AND g.ID_EntidadNegocioGrupo <> IFNULL(vId, 0)) THEN
    SELECT 1 AS Error, CONCAT('El grupo ', vName, ' ya existe.') AS ErrorDesc, vId AS ID_EntidadNegocioGrupo;
  ELSEIF vId IS NULL THEN
    INSERT INTO MELVIFEN_EntidadNegocioGrupo (Eng_Nombre, ID_PersonaUsuario) VALUES (vName, ID_PersonaUsuario);
    SELECT 0 AS Error, 'Grupo guardado.' AS ErrorDesc, CAST(LAST_INSERT_ID() AS INT) AS ID_EntidadNegocioGrupo;
  ELSE
    UPDATE MELVIFEN_EntidadNegocioGrupo g SET g.Eng_Nombre = vName, g.ID_PersonaUsuario = ID_PersonaUsuario WHERE g.ID_EntidadNegocioGrupo = vId;
    SELECT 0 AS Error, 'Grupo guardado.' AS ErrorDesc, vId AS ID_EntidadNegocioGrupo;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_EntidadNegocioGrupoCargaDatos;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_EntidadNegocioGrupoCargaDatos(IN ID_EntidadNegocioGrupo INT)
BEGIN
  SELECT g.ID_EntidadNegocioGrupo, g.Eng_Nombre, g.ID_Estatus, g.ID_PersonaUsuario, g.Eng_FechaRegistro
  FROM MELVIFEN_EntidadNegocioGrupo g WHERE g.ID_EntidadNegocioGrupo = ID_EntidadNegocioGrupo;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocioGrupo.CargaCombo / CargaEntidadNegocioGrupo: group ID, entity ID (the
-- group of that entity), description (part of the name), TipoBusqueda (1 = combo: ID and name), user.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEntidadNegocioGrupo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEntidadNegocioGrupo(
  IN ID_EntidadNegocioGrupo INT, IN ID_EntidadNegocio INT, IN Eng_Descripcion VARCHAR(150), IN TipoBusqueda INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vText VARCHAR(150) DEFAULT NULLIF(TRIM(Eng_Descripcion), '');
  SELECT g.ID_EntidadNegocioGrupo, g.Eng_Nombre, g.Eng_Nombre AS Eng_Descripcion, g.ID_Estatus, g.Eng_FechaRegistro
  FROM MELVIFEN_EntidadNegocioGrupo g
  WHERE (IFNULL(TipoBusqueda, 0) <> 1 OR g.ID_Estatus = 1)
    AND (IFNULL(ID_EntidadNegocioGrupo, 0) <= 0 OR g.ID_EntidadNegocioGrupo = ID_EntidadNegocioGrupo)
    AND (IFNULL(ID_EntidadNegocio, 0) <= 0 OR g.ID_EntidadNegocioGrupo IN
          (SELECT e.ID_EntidadNegocioGrupo FROM MELVIFEN_EntidadNegocio e WHERE e.ID_EntidadNegocio = ID_EntidadNegocio))
    AND (vText IS NULL OR g.Eng_Nombre LIKE CONCAT('%', vText, '%'))
  ORDER BY g.Eng_Nombre;
END //
DELIMITER ;

-- clsMELVIFEN_Cat_EntidadNegocioTipo.CargaEntidadNegocioTipo: ID, name (part), TipoBusqueda, user.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ConsultaCatEntidadNegocioTipo;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ConsultaCatEntidadNegocioTipo(
  IN ID_EntidadNegocioTipo INT, IN Ent_Nombre VARCHAR(150), IN TipoBusqueda INT, IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vText VARCHAR(150) DEFAULT NULLIF(TRIM(Ent_Nombre), '');
  SELECT t.ID_EntidadNegocioTipo, t.Ent_Nombre, t.ID_Estatus, t.Ent_FechaRegistro FROM MELVIFEN_EntidadNegocioTipo t
  WHERE (IFNULL(ID_EntidadNegocioTipo, 0) <= 0 OR t.ID_EntidadNegocioTipo = ID_EntidadNegocioTipo)
    AND (vText IS NULL OR t.Ent_Nombre LIKE CONCAT('%', vText, '%'))
  ORDER BY t.Ent_Nombre;
END //
DELIMITER ;
