-- Units of measure (sp_MELVIFEN_ConsultaCatUnidadMedida*, sp_MELVIFEN_UnidadMedida; clsMELVIFEN_Cat_UnidadMedida).
CREATE TABLE IF NOT EXISTS MELVIFEN_UnidadMedida (
  ID_UnidadMedida                INT AUTO_INCREMENT PRIMARY KEY,
  Unm_Unidad                     VARCHAR(20) NOT NULL,
  Unm_Descripcion                VARCHAR(100) NOT NULL,
  Unm_DescripcionPlural          VARCHAR(100) NULL,
  Unm_CantidadReal               DOUBLE NULL,
  Unm_Redondea                   VARCHAR(10) NULL,
  Unm_ClaveUnidadMedidaDeCliente INT NULL,
  Unm_EsPeso                     TINYINT NOT NULL DEFAULT 0,  -- 1 = a weight unit (combo @SoloPeso=1)
  Unm_EsTiempo                   TINYINT NOT NULL DEFAULT 0,  -- 1 = a time unit (sp_MELVIFEN_ConsultaCatUnidadMedidaTiempo)
  ID_PersonaUsuario              INT NULL,
  Unm_FAlta                      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  Unm_FechaRegistro              DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
