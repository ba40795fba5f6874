-- Staged rows of the business-entity import (clsFHL_Imp_EntidadNegocio), one per sheet line: entity and one address.
CREATE TABLE IF NOT EXISTS FHL_Imp_EntidadNegocio (
  ID_Imp_EntidadNegocioFila INT AUTO_INCREMENT PRIMARY KEY,
  ID_Imp_EntidadNegocio INT NULL, ID_Imp_EntidadNegocioTipo INT NULL, ID_PersonaUsuario INT NULL,
  Imp_Ene_Referencia VARCHAR(50) NULL, Imp_Ene_RazonSocial VARCHAR(250) NULL, Imp_Ene_RFC VARCHAR(20) NULL,
  Imp_Ene_Archivo VARCHAR(255) NOT NULL, ImpP_LineaExcel INT NULL,
  Imp_ID_EntidadNegocioDireccion INT NULL, Imp_ID_EntidadNegocioPartner INT NULL, Imp_ID_EntidadNegocioPartnerDireccion INT NULL,
  Imp_ID_Estatus INT NULL, Imp_ID_Zona INT NULL, Imp_ID_Pais VARCHAR(10) NULL, Imp_ID_Estado INT NULL,
  Imp_ID_DelegacionMunicipio INT NULL, Imp_ID_Colonia INT NULL, Imp_End_Confirmado INT NULL,
  Imp_End_Pais VARCHAR(100) NULL, Imp_End_Estado VARCHAR(100) NULL, Imp_End_Ciudad VARCHAR(100) NULL, Imp_End_Colonia VARCHAR(150) NULL,
  Imp_End_Calle VARCHAR(250) NULL, Imp_End_Numero VARCHAR(50) NULL, Imp_End_CP VARCHAR(10) NULL, Imp_End_Telefono VARCHAR(50) NULL,
  Imp_End_Telefono2 VARCHAR(50) NULL, Imp_End_Telefono3 VARCHAR(50) NULL, Imp_End_NoCelular VARCHAR(50) NULL, Imp_End_Fax VARCHAR(50) NULL,
  Imp_End_Contacto VARCHAR(150) NULL, Imp_End_Contacto2 VARCHAR(150) NULL, Imp_End_Contacto3 VARCHAR(150) NULL,
  Imp_End_ContactoTerciado VARCHAR(150) NULL, Imp_End_Email VARCHAR(150) NULL, Imp_End_ForaneoLocal INT NULL,
  Imp_End_Referencia VARCHAR(100) NULL, Imp_End_Area VARCHAR(100) NULL, Imp_End_ZonaCliente VARCHAR(100) NULL,
  Imp_End_InstruccionesEntrega VARCHAR(500) NULL,
  Imp_ID_EntidadNegocioGenerada INT NULL,
  Imp_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Imp_Ene_Archivo)
);
