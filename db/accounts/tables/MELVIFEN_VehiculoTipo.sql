-- Vehicle types (sp_MELVIFEN_CargaGridVehiculoTipo, sp_MELVIFEN_GuardaVehiculoTipo; clsMELVIFEN_Cat_VehiculoTipo).
CREATE TABLE IF NOT EXISTS MELVIFEN_VehiculoTipo (
  ID_VehiculoTipo             INT AUTO_INCREMENT PRIMARY KEY,
  ID_VehiculoFamilia          INT NULL,
  Vit_Descripcion             VARCHAR(150) NOT NULL,
  Vit_RendimientoLocal        DOUBLE NULL,
  Vit_RendimientoForaneo      DOUBLE NULL,
  Vit_RendimientoTotalForaneo DOUBLE NULL,
  ID_Combustible              INT NULL,
  ID_PersonaUsuario           INT NULL
);
