-- Configurable business-entity imports (Wms_Classes.clsFHL_Imp_Entidad_Negocio: importacionEntidad_Negocio,
-- importacionEntidad_NegocioTELNOVIK, importacionEntidad_NegocioPRIRORIX). Only PRIRORIX runs _Procesa, so each line
-- becomes its entity as it is staged: sp_FHL_ImportacionEN adds the entity (MELVIFEN_EntidadNegocio; an
-- ImpEN_ID_EntidadNegocio names an existing one, which is updated) and, with a street, its address
-- (MELVIFEN_EntidadNegocioDireccion). A line without reference or business name, or naming an entity that does not
-- exist, is refused. _Procesa answers one table: Error/ErrorDesc with each line's ImpEN_LineaExcel and ImpEN_Consumo.
-- sp_MELVIFEN_ImportacionConfiguracion_Consulta gives an import's columns (text, parameter, type) and its first line.

DROP PROCEDURE IF EXISTS sp_FHL_ImportacionEN_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_FHL_ImportacionEN_ArchivoProcesado(IN ImpEN_Archivo VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM FHL_ImportacionEN i WHERE i.ImpEN_Archivo = ImpEN_Archivo) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', ImpEN_Archivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ImportacionEN;
DELIMITER //
CREATE PROCEDURE sp_FHL_ImportacionEN(
  IN ImpEN_ID_EntidadNegocioGrupo VARCHAR(250),
  IN ImpEN_ID_EntidadNegocioTipo VARCHAR(250),
  IN ImpEN_Ene_Referencia VARCHAR(250),
  IN ImpEN_Ene_RazonSocial VARCHAR(250),
  IN ImpEN_ID_EntidadNegocio VARCHAR(250),
  IN ImpEN_ID_EntidadNegocioPartner VARCHAR(250),
  IN ImpEN_ID_EntidadNegocioPartnerDireccion VARCHAR(250),
  IN ImpEN_ID_Estatus VARCHAR(250),
  IN ImpEN_ID_Zona VARCHAR(250),
  IN ImpEN_ID_Estado VARCHAR(250),
  IN ImpEN_ID_DelegacionMunicipio VARCHAR(250),
  IN ImpEN_ID_Colonia VARCHAR(250),
  IN ImpEN_End_Confirmado VARCHAR(250),
  IN ImpEN_End_ForaneoLocal VARCHAR(250),
  IN ImpEN_ID_Pais VARCHAR(250),
  IN ImpEN_End_Pais VARCHAR(250),
  IN ImpEN_End_Estado VARCHAR(250),
  IN ImpEN_End_Ciudad VARCHAR(250),
  IN ImpEN_End_Colonia VARCHAR(250),
  IN ImpEN_End_Calle VARCHAR(250),
  IN ImpEN_End_Numero VARCHAR(250),
  IN ImpEN_End_CP VARCHAR(250),
  IN ImpEN_End_Telefono VARCHAR(250),
  IN ImpEN_End_Telefono2 VARCHAR(250),
  IN ImpEN_End_Telefono3 VARCHAR(250),
  IN ImpEN_End_NoCelular VARCHAR(250),
  IN ImpEN_End_Fax VARCHAR(250),
  IN ImpEN_End_Contacto VARCHAR(250),
  IN ImpEN_End_Contacto2 VARCHAR(250),
  IN ImpEN_End_Contacto3 VARCHAR(250),
  IN ImpEN_End_ContactoTerciado VARCHAR(250),
  IN ImpEN_End_Email VARCHAR(250),
  IN ImpEN_End_Referencia VARCHAR(250),
  IN ImpEN_End_Area VARCHAR(250),
  IN ImpEN_End_ZonaCliente VARCHAR(250),
  IN ImpEN_End_InstruccionesEntrega VARCHAR(250),
  IN ID_PersonaUsuario VARCHAR(250),
  IN ImpEN_Archivo VARCHAR(250),
  IN ImpEN_LineaExcel VARCHAR(250))
BEGIN
  DECLARE vId INT;
  IF IFNULL(ImpEN_Ene_Referencia, '') = '' OR IFNULL(ImpEN_Ene_RazonSocial, '') = '' THEN
    SELECT 1 AS Error, 'Son necesarias la referencia y la razon social.' AS ErrorDesc;
  ELSEIF IFNULL(ImpEN_ID_EntidadNegocio, '') <> '' AND NOT EXISTS (SELECT 1 FROM MELVIFEN_EntidadNegocio e WHERE e.ID_EntidadNegocio = ImpEN_ID_EntidadNegocio + 0) THEN
    SELECT 1 AS Error, CONCAT('No existe la entidad de negocio ', ImpEN_ID_EntidadNegocio, '.') AS ErrorDesc;
  ELSE
    IF IFNULL(ImpEN_ID_EntidadNegocio, '') <> '' THEN
      SET vId = ImpEN_ID_EntidadNegocio + 0;
      UPDATE MELVIFEN_EntidadNegocio e SET e.Ene_Referencia = ImpEN_Ene_Referencia, e.Ene_RazonSocial = ImpEN_Ene_RazonSocial,
        e.ID_EntidadNegocioGrupo = IFNULL(NULLIF(ImpEN_ID_EntidadNegocioGrupo, '') + 0, e.ID_EntidadNegocioGrupo),
        e.ID_EntidadNegocioTipo = IFNULL(NULLIF(ImpEN_ID_EntidadNegocioTipo, '') + 0, e.ID_EntidadNegocioTipo)
       WHERE e.ID_EntidadNegocio = vId;
    ELSE
      INSERT INTO MELVIFEN_EntidadNegocio (ID_EntidadNegocioGrupo, ID_EntidadNegocioTipo, Ene_Referencia, Ene_RazonSocial, ID_PersonaUsuario)
      VALUES (NULLIF(ImpEN_ID_EntidadNegocioGrupo, '') + 0, NULLIF(ImpEN_ID_EntidadNegocioTipo, '') + 0, ImpEN_Ene_Referencia,
        ImpEN_Ene_RazonSocial, ID_PersonaUsuario + 0);
      SET vId = LAST_INSERT_ID();
    END IF;
    IF IFNULL(ImpEN_End_Calle, '') <> '' THEN
      INSERT INTO MELVIFEN_EntidadNegocioDireccion (ID_EntidadNegocio, ID_Estatus, ID_PersonaUsuario, ID_Pais, End_Confirmado, End_ForaneoLocal,
        End_Pais, End_Estado, End_Ciudad, End_Colonia, End_Calle, End_Numero, End_CP, End_Telefono, End_Telefono2, End_Telefono3, End_NoCelular, End_Fax, End_Contacto, End_Contacto2, End_Contacto3, End_ContactoTerciado, End_Email, End_Referencia, End_Area, End_ZonaCliente, End_InstruccionesEntrega, ID_EntidadNegocioPartner, ID_EntidadNegocioPartnerDireccion, ID_Zona, ID_Estado, ID_DelegacionMunicipio, ID_Colonia)
      VALUES (vId, IFNULL(NULLIF(ImpEN_ID_Estatus, '') + 0, 1), ID_PersonaUsuario + 0, NULLIF(ImpEN_ID_Pais, ''),
        IFNULL(NULLIF(ImpEN_End_Confirmado, '') + 0, 0), IFNULL(NULLIF(ImpEN_End_ForaneoLocal, '') + 0, 0),
        ImpEN_End_Pais, ImpEN_End_Estado, ImpEN_End_Ciudad, ImpEN_End_Colonia, ImpEN_End_Calle, ImpEN_End_Numero, ImpEN_End_CP, ImpEN_End_Telefono, ImpEN_End_Telefono2, ImpEN_End_Telefono3, ImpEN_End_NoCelular, ImpEN_End_Fax, ImpEN_End_Contacto, ImpEN_End_Contacto2, ImpEN_End_Contacto3, ImpEN_End_ContactoTerciado, ImpEN_End_Email, ImpEN_End_Referencia, ImpEN_End_Area, ImpEN_End_ZonaCliente, ImpEN_End_InstruccionesEntrega, NULLIF(ImpEN_ID_EntidadNegocioPartner, '') + 0, NULLIF(ImpEN_ID_EntidadNegocioPartnerDireccion, '') + 0, NULLIF(ImpEN_ID_Zona, '') + 0, NULLIF(ImpEN_ID_Estado, '') + 0, NULLIF(ImpEN_ID_DelegacionMunicipio, '') + 0, NULLIF(ImpEN_ID_Colonia, '') + 0);
    END IF;
    INSERT INTO FHL_ImportacionEN (ImpEN_ID_EntidadNegocioGrupo, ImpEN_ID_EntidadNegocioTipo, ImpEN_Ene_Referencia, ImpEN_Ene_RazonSocial, ImpEN_ID_EntidadNegocio, ImpEN_ID_EntidadNegocioPartner, ImpEN_ID_EntidadNegocioPartnerDireccion, ImpEN_ID_Estatus, ImpEN_ID_Zona, ImpEN_ID_Estado, ImpEN_ID_DelegacionMunicipio, ImpEN_ID_Colonia, ImpEN_End_Confirmado, ImpEN_End_ForaneoLocal, ImpEN_ID_Pais, ImpEN_End_Pais, ImpEN_End_Estado, ImpEN_End_Ciudad, ImpEN_End_Colonia, ImpEN_End_Calle, ImpEN_End_Numero, ImpEN_End_CP, ImpEN_End_Telefono, ImpEN_End_Telefono2, ImpEN_End_Telefono3, ImpEN_End_NoCelular, ImpEN_End_Fax, ImpEN_End_Contacto, ImpEN_End_Contacto2, ImpEN_End_Contacto3, ImpEN_End_ContactoTerciado, ImpEN_End_Email, ImpEN_End_Referencia, ImpEN_End_Area, ImpEN_End_ZonaCliente, ImpEN_End_InstruccionesEntrega, ID_PersonaUsuario, ImpEN_Archivo, ImpEN_LineaExcel, ImpEN_ID_EntidadNegocioGenerada, ImpEN_Consumo)
    VALUES (NULLIF(ImpEN_ID_EntidadNegocioGrupo, '') + 0, NULLIF(ImpEN_ID_EntidadNegocioTipo, '') + 0, ImpEN_Ene_Referencia, ImpEN_Ene_RazonSocial, NULLIF(ImpEN_ID_EntidadNegocio, '') + 0, NULLIF(ImpEN_ID_EntidadNegocioPartner, '') + 0, NULLIF(ImpEN_ID_EntidadNegocioPartnerDireccion, '') + 0, NULLIF(ImpEN_ID_Estatus, '') + 0, NULLIF(ImpEN_ID_Zona, '') + 0, NULLIF(ImpEN_ID_Estado, '') + 0, NULLIF(ImpEN_ID_DelegacionMunicipio, '') + 0, NULLIF(ImpEN_ID_Colonia, '') + 0, NULLIF(ImpEN_End_Confirmado, '') + 0, NULLIF(ImpEN_End_ForaneoLocal, '') + 0, ImpEN_ID_Pais, ImpEN_End_Pais, ImpEN_End_Estado, ImpEN_End_Ciudad, ImpEN_End_Colonia, ImpEN_End_Calle, ImpEN_End_Numero, ImpEN_End_CP, ImpEN_End_Telefono, ImpEN_End_Telefono2, ImpEN_End_Telefono3, ImpEN_End_NoCelular, ImpEN_End_Fax, ImpEN_End_Contacto, ImpEN_End_Contacto2, ImpEN_End_Contacto3, ImpEN_End_ContactoTerciado, ImpEN_End_Email, ImpEN_End_Referencia, ImpEN_End_Area, ImpEN_End_ZonaCliente, ImpEN_End_InstruccionesEntrega, ID_PersonaUsuario + 0, ImpEN_Archivo, ImpEN_LineaExcel + 0, vId, CONCAT('Entidad ', vId));
    SELECT 0 AS Error, CONCAT('Entidad ', vId) AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_ImportacionEN_Procesa;
DELIMITER //
CREATE PROCEDURE sp_FHL_ImportacionEN_Procesa(IN ImpEN_Archivo VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  SELECT 0 AS Error, 'Se generaron las entidades.' AS ErrorDesc, i.ImpEN_LineaExcel, i.ImpEN_Consumo
    FROM FHL_ImportacionEN i WHERE i.ImpEN_Archivo = ImpEN_Archivo ORDER BY i.ImpEN_LineaExcel;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionConfiguracion_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionConfiguracion_Consulta(IN Ico_Nombre VARCHAR(100))
BEGIN
  SELECT d.Icd_TextoColumnaExcel, d.Icd_NombreParametroInsercion, d.Icd_TipoDeDato, c.Ico_LineaInicial AS lineaInicial
    FROM MELVIFEN_ImportacionConfiguracion c JOIN MELVIFEN_ImportacionConfiguracionDetalle d ON d.ID_ImportacionConfiguracion = c.ID_ImportacionConfiguracion
   WHERE c.Ico_Nombre = Ico_Nombre
   ORDER BY d.Icd_Columna;
END //
DELIMITER ;

-- The PRIRORIX entity layout: columns 1-8 from line 2 (column 3, the reference, ends the data).
INSERT IGNORE INTO MELVIFEN_ImportacionConfiguracion (ID_ImportacionConfiguracion, Ico_Nombre, Ico_LineaInicial)
VALUES (1, 'EntidadNegocioConDireccionImportacion', 2);
INSERT IGNORE INTO MELVIFEN_ImportacionConfiguracionDetalle (ID_ImportacionConfiguracion, Icd_Columna, Icd_TextoColumnaExcel, Icd_NombreParametroInsercion, Icd_TipoDeDato)
VALUES (1, 1, 'Grupo', '@ImpEN_ID_EntidadNegocioGrupo', 'tInt'),
       (1, 2, 'Tipo', '@ImpEN_ID_EntidadNegocioTipo', 'tInt'),
       (1, 3, 'Referencia', '@ImpEN_Ene_Referencia', 'tString'),
       (1, 4, 'Razon Social', '@ImpEN_Ene_RazonSocial', 'tString'),
       (1, 5, 'Calle', '@ImpEN_End_Calle', 'tString'),
       (1, 6, 'Numero', '@ImpEN_End_Numero', 'tString'),
       (1, 7, 'Codigo Postal', '@ImpEN_End_CP', 'tString'),
       (1, 8, 'Ciudad', '@ImpEN_End_Ciudad', 'tString');
