-- System parameters of an account, read by name (clsFHL_Cat_GestionParametro, FH_Library.cs, clsUtilities, ...).
CREATE TABLE IF NOT EXISTS FHL_GestionParametro (
  ID_GestionParametro INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaEntidad   INT NULL,
  ID_Estatus          INT NOT NULL DEFAULT 1,
  Pag_Parametro       VARCHAR(100) NOT NULL UNIQUE,
  Pag_Valor           VARCHAR(500) NULL,
  Pag_Descripcion     VARCHAR(250) NULL,
  Pag_Fecha           DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
