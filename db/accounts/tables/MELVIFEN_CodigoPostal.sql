-- Postal codes (clsMELVIFEN_Cat_CodigoPostal, sp_MELVIFEN_CodigoPostalCab / sp_MELVIFEN_CodigoPostalCabEdit).
-- ID_Estados / ID_Municipio: the state and municipality IDs the neighbourhood combo (mode 6) filters by.
CREATE TABLE IF NOT EXISTS MELVIFEN_CodigoPostal (
  ID_CodigoPostal                  INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Zona                          INT NULL,
  ID_Estados                       INT NULL,
  ID_Municipio                     INT NULL,
  Cod_CodigoPostal                 VARCHAR(10)  NOT NULL,
  Cod_Estado                       VARCHAR(100) NULL,
  Cod_Delegacion_Municipio         VARCHAR(150) NULL,
  Cod_Ciudad                       VARCHAR(150) NULL,
  Cod_Colonia                      VARCHAR(150) NOT NULL,
  Cod_TipoAsentamiento             VARCHAR(100) NULL,
  Cod_TipoZonaAsentamiento         VARCHAR(100) NULL,
  Cod_Latitud                      DOUBLE NULL,
  Cod_Longitud                     DOUBLE NULL,
  Cod_Distancia                    DECIMAL(12,2) NULL,
  Cod_VariacionPorcentajeDistancia INT NULL,
  Cod_TiempoEstimado               INT NULL,
  Cod_TarifaNeta                   DECIMAL(12,4) NULL,
  Cod_CostoMinimo                  DECIMAL(12,4) NULL,
  Cod_CostoOperacion               DECIMAL(12,4) NULL,
  ID_PersonaUsuario                INT NULL,
  Cod_FechaRegistro                DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY IX_Cod_CodigoPostal (Cod_CodigoPostal),
  UNIQUE KEY UX_Cod_CP_Colonia (Cod_CodigoPostal, Cod_Colonia)
);
