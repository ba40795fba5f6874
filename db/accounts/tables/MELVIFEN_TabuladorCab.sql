-- Freight rate tables, header (sp_MELVIFEN_TabuladorCab*, clsMELVIFEN_Cat_Tarifa).
CREATE TABLE IF NOT EXISTS MELVIFEN_TabuladorCab (
  ID_Tabulador                INT AUTO_INCREMENT PRIMARY KEY,
  ID_EstadoOrigen             INT NULL,
  ID_EstadoDestino            INT NULL,
  ID_EntidadNegocio           INT NULL,
  ID_VehiculoFamilia          INT NULL,
  ID_TipoServicioDistribucion INT NULL,
  ID_Procedimiento            INT NULL,
  ID_Zona                     INT NULL,
  ID_Cedis                    INT NULL,
  Tab_KmTotales               DOUBLE NULL,
  Tab_HotelesxViaje           DOUBLE NULL,
  Tab_DiasTrasladoOperador    DOUBLE NULL,
  ID_PersonaUsuario           INT NULL,
  Tab_FechaRegistro           DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
