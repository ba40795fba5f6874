-- Vehicle families (sp_MELVIFEN_CargaGridVehiculoFamilia, sp_MELVIFEN_GuardaVehiculoFamilia; clsMELVIFEN_Cat_VehiculoFamilia).
CREATE TABLE IF NOT EXISTS MELVIFEN_VehiculoFamilia (
  ID_VehiculoFamilia INT AUTO_INCREMENT PRIMARY KEY,
  Vif_Descripcion    VARCHAR(150) NOT NULL,
  ID_PersonaUsuario  INT NULL
);
