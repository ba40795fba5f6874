-- Business entity types (clsMELVIFEN_Cat_EntidadNegocioTipo).
CREATE TABLE IF NOT EXISTS MELVIFEN_EntidadNegocioTipo (
  ID_EntidadNegocioTipo INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Ent_Nombre            VARCHAR(150) NOT NULL,
  ID_Estatus            INT NOT NULL DEFAULT 1,
  Ent_FechaRegistro     DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
