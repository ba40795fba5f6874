-- Business-entity import (clsFHL_Imp_EntidadNegocio.ImportarEntidadNegocioExcel): @Tipo 1 refuses a file name already
-- imported; @Tipo 2 stages one line (refused: an ID_EntidadNegocio that does not exist); @Tipo 4 applies the file's
-- lines: a line with an ID updates that entity, one without adds an entity (MELVIFEN_EntidadNegocio); a line with a
-- street adds that address to the entity (MELVIFEN_EntidadNegocioDireccion).

DROP PROCEDURE IF EXISTS sp_FHL_Imp_EntidadNegocio;
DELIMITER //
CREATE PROCEDURE sp_FHL_Imp_EntidadNegocio(
  IN Tipo VARCHAR(500),
  IN ID_Imp_EntidadNegocio VARCHAR(500),
  IN ID_Imp_EntidadNegocioTipo VARCHAR(500),
  IN ID_PersonaUsuario VARCHAR(500),
  IN Imp_Ene_Referencia VARCHAR(500),
  IN Imp_Ene_RazonSocial VARCHAR(500),
  IN Imp_Ene_RFC VARCHAR(500),
  IN Imp_Ene_Archivo VARCHAR(500),
  IN ImpP_LineaExcel VARCHAR(500),
  IN Imp_ID_EntidadNegocioDireccion VARCHAR(500),
  IN Imp_ID_EntidadNegocioPartner VARCHAR(500),
  IN Imp_ID_EntidadNegocioPartnerDireccion VARCHAR(500),
  IN Imp_ID_Estatus VARCHAR(500),
  IN Imp_ID_Zona VARCHAR(500),
  IN Imp_ID_Pais VARCHAR(500),
  IN Imp_ID_Estado VARCHAR(500),
  IN Imp_ID_DelegacionMunicipio VARCHAR(500),
  IN Imp_ID_Colonia VARCHAR(500),
  IN Imp_ID_PersonaUsuario VARCHAR(500),
  IN Imp_End_Confirmado VARCHAR(500),
  IN Imp_End_Pais VARCHAR(500),
  IN Imp_End_Estado VARCHAR(500),
  IN Imp_End_Ciudad VARCHAR(500),
  IN Imp_End_Colonia VARCHAR(500),
  IN Imp_End_Calle VARCHAR(500),
  IN Imp_End_Numero VARCHAR(500),
  IN Imp_End_CP VARCHAR(500),
  IN Imp_End_Telefono VARCHAR(500),
  IN Imp_End_Telefono2 VARCHAR(500),
  IN Imp_End_Telefono3 VARCHAR(500),
  IN Imp_End_NoCelular VARCHAR(500),
  IN Imp_End_Fax VARCHAR(500),
  IN Imp_End_Contacto VARCHAR(500),
  IN Imp_End_Contacto2 VARCHAR(500),
  IN Imp_End_Contacto3 VARCHAR(500),
  IN Imp_End_ContactoTerciado VARCHAR(500),
  IN Imp_End_Email VARCHAR(500),
  IN Imp_End_ForaneoLocal VARCHAR(500),
  IN Imp_End_Referencia VARCHAR(500),
  IN Imp_End_Area VARCHAR(500),
  IN Imp_End_ZonaCliente VARCHAR(500),
  IN Imp_End_InstruccionesEntrega VARCHAR(500))
BEGIN
  IF Tipo = '1' THEN
    IF EXISTS (SELECT 1 FROM FHL_Imp_EntidadNegocio i WHERE i.Imp_Ene_Archivo = Imp_Ene_Archivo) THEN
      SELECT 1 AS Error, CONCAT('El archivo ', Imp_Ene_Archivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
    ELSE
      SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
    END IF;
  ELSEIF Tipo = '2' THEN
    IF ID_Imp_EntidadNegocio IS NOT NULL AND NOT EXISTS (SELECT 1 FROM MELVIFEN_EntidadNegocio e WHERE e.ID_EntidadNegocio = ID_Imp_EntidadNegocio + 0) THEN
      SELECT 1 AS Error, CONCAT('No existe la entidad de negocio ', ID_Imp_EntidadNegocio) AS ErrorDesc;
    ELSE
      INSERT INTO FHL_Imp_EntidadNegocio (ID_Imp_EntidadNegocio, ID_Imp_EntidadNegocioTipo, ID_PersonaUsuario, Imp_Ene_Referencia, Imp_Ene_RazonSocial, Imp_Ene_RFC, Imp_Ene_Archivo, ImpP_LineaExcel, Imp_ID_EntidadNegocioDireccion, Imp_ID_EntidadNegocioPartner, Imp_ID_EntidadNegocioPartnerDireccion, Imp_ID_Estatus, Imp_ID_Zona, Imp_ID_Pais, Imp_ID_Estado, Imp_ID_DelegacionMunicipio, Imp_ID_Colonia, Imp_End_Confirmado, Imp_End_Pais, Imp_End_Estado, Imp_End_Ciudad, Imp_End_Colonia, Imp_End_Calle, Imp_End_Numero, Imp_End_CP, Imp_End_Telefono, Imp_End_Telefono2, Imp_End_Telefono3, Imp_End_NoCelular, Imp_End_Fax, Imp_End_Contacto, Imp_End_Contacto2, Imp_End_Contacto3, Imp_End_ContactoTerciado, Imp_End_Email, Imp_End_ForaneoLocal, Imp_End_Referencia, Imp_End_Area, Imp_End_ZonaCliente, Imp_End_InstruccionesEntrega)
      VALUES (ID_Imp_EntidadNegocio + 0, ID_Imp_EntidadNegocioTipo + 0, ID_PersonaUsuario + 0, Imp_Ene_Referencia, Imp_Ene_RazonSocial, Imp_Ene_RFC, Imp_Ene_Archivo, ImpP_LineaExcel + 0, Imp_ID_EntidadNegocioDireccion + 0, Imp_ID_EntidadNegocioPartner + 0, Imp_ID_EntidadNegocioPartnerDireccion + 0, Imp_ID_Estatus + 0, Imp_ID_Zona + 0, Imp_ID_Pais, Imp_ID_Estado + 0, Imp_ID_DelegacionMunicipio + 0, Imp_ID_Colonia + 0, Imp_End_Confirmado + 0, Imp_End_Pais, Imp_End_Estado, Imp_End_Ciudad, Imp_End_Colonia, Imp_End_Calle, Imp_End_Numero, Imp_End_CP, Imp_End_Telefono, Imp_End_Telefono2, Imp_End_Telefono3, Imp_End_NoCelular, Imp_End_Fax, Imp_End_Contacto, Imp_End_Contacto2, Imp_End_Contacto3, Imp_End_ContactoTerciado, Imp_End_Email, Imp_End_ForaneoLocal + 0, Imp_End_Referencia, Imp_End_Area, Imp_End_ZonaCliente, Imp_End_InstruccionesEntrega);
      SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
    END IF;
  ELSEIF Tipo = '4' THEN
    UPDATE MELVIFEN_EntidadNegocio e JOIN FHL_Imp_EntidadNegocio i ON i.ID_Imp_EntidadNegocio = e.ID_EntidadNegocio
       SET e.ID_EntidadNegocioTipo = IFNULL(i.ID_Imp_EntidadNegocioTipo, e.ID_EntidadNegocioTipo), e.Ene_Referencia = i.Imp_Ene_Referencia,
           e.Ene_RazonSocial = i.Imp_Ene_RazonSocial, e.Ene_Rfc = IFNULL(i.Imp_Ene_RFC, e.Ene_Rfc)
     WHERE i.Imp_Ene_Archivo = Imp_Ene_Archivo;
    UPDATE FHL_Imp_EntidadNegocio i SET i.Imp_ID_EntidadNegocioGenerada = i.ID_Imp_EntidadNegocio
     WHERE i.Imp_Ene_Archivo = Imp_Ene_Archivo AND i.ID_Imp_EntidadNegocio IS NOT NULL;
    INSERT INTO MELVIFEN_EntidadNegocio (ID_EntidadNegocioTipo, Ene_Referencia, Ene_RazonSocial, Ene_Rfc, ID_PersonaUsuario)
    SELECT i.ID_Imp_EntidadNegocioTipo, i.Imp_Ene_Referencia, i.Imp_Ene_RazonSocial, i.Imp_Ene_RFC, i.ID_PersonaUsuario
      FROM FHL_Imp_EntidadNegocio i WHERE i.Imp_Ene_Archivo = Imp_Ene_Archivo AND i.ID_Imp_EntidadNegocio IS NULL
     ORDER BY i.ID_Imp_EntidadNegocioFila;
    -- the entities just added take their ids in line order
    UPDATE FHL_Imp_EntidadNegocio i
      JOIN (SELECT x.ID_Imp_EntidadNegocioFila AS f, ROW_NUMBER() OVER (ORDER BY x.ID_Imp_EntidadNegocioFila) AS n
              FROM FHL_Imp_EntidadNegocio x WHERE x.Imp_Ene_Archivo = Imp_Ene_Archivo AND x.ID_Imp_EntidadNegocio IS NULL) o ON o.f = i.ID_Imp_EntidadNegocioFila
       SET i.Imp_ID_EntidadNegocioGenerada = LAST_INSERT_ID() + o.n - 1;
    INSERT INTO MELVIFEN_EntidadNegocioDireccion (ID_EntidadNegocio, ID_Estatus, ID_PersonaUsuario, End_Confirmado, End_ForaneoLocal, ID_EntidadNegocioPartner, ID_EntidadNegocioPartnerDireccion, ID_Zona, ID_Pais, ID_Estado, ID_DelegacionMunicipio, ID_Colonia, End_Pais, End_Estado, End_Ciudad, End_Colonia, End_Calle, End_Numero, End_CP, End_Telefono, End_Telefono2, End_Telefono3, End_NoCelular, End_Fax, End_Contacto, End_Contacto2, End_Contacto3, End_ContactoTerciado, End_Email, End_Referencia, End_Area, End_ZonaCliente, End_InstruccionesEntrega)
    SELECT i.Imp_ID_EntidadNegocioGenerada, IFNULL(i.Imp_ID_Estatus, 1), i.ID_PersonaUsuario, IFNULL(i.Imp_End_Confirmado, 0),
           IFNULL(i.Imp_End_ForaneoLocal, 0), i.Imp_ID_EntidadNegocioPartner, i.Imp_ID_EntidadNegocioPartnerDireccion, i.Imp_ID_Zona, i.Imp_ID_Pais, i.Imp_ID_Estado, i.Imp_ID_DelegacionMunicipio, i.Imp_ID_Colonia, i.Imp_End_Pais, i.Imp_End_Estado, i.Imp_End_Ciudad, i.Imp_End_Colonia, i.Imp_End_Calle, i.Imp_End_Numero, i.Imp_End_CP, i.Imp_End_Telefono, i.Imp_End_Telefono2, i.Imp_End_Telefono3, i.Imp_End_NoCelular, i.Imp_End_Fax, i.Imp_End_Contacto, i.Imp_End_Contacto2, i.Imp_End_Contacto3, i.Imp_End_ContactoTerciado, i.Imp_End_Email, i.Imp_End_Referencia, i.Imp_End_Area, i.Imp_End_ZonaCliente, i.Imp_End_InstruccionesEntrega
      FROM FHL_Imp_EntidadNegocio i WHERE i.Imp_Ene_Archivo = Imp_Ene_Archivo AND i.Imp_End_Calle IS NOT NULL;
    SELECT 0 AS Error, 'Se generaron las entidades.' AS ErrorDesc;
  ELSE
    SELECT 1 AS Error, 'Tipo de operacion no valido.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;
