-- Business entities (customers, suppliers...): clsMELVIFEN_Cat_EntidadNegocio, clsMELVIFEN_Cat_Cliente.
CREATE TABLE IF NOT EXISTS MELVIFEN_EntidadNegocio (
  ID_EntidadNegocio      INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_EntidadNegocioGrupo INT NULL,
  ID_EntidadNegocioTipo  INT NULL,
  Ene_Referencia         VARCHAR(50)  NULL,
  Ene_RazonSocial        VARCHAR(250) NOT NULL,
  Ene_Rfc                VARCHAR(20)  NULL,
  ID_AxClienteContable   VARCHAR(50)  NULL,
  ID_Estatus             INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario      INT NULL,
  Ene_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY IX_Ene_Grupo (ID_EntidadNegocioGrupo),
  KEY IX_Ene_Referencia (Ene_Referencia)
);
