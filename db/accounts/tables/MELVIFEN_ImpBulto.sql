-- Staged rows of the parcel import (clsMELVIFEN_Imp_Bulto), one per sheet line.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImpBulto (
  ID_ImpBulto       INT AUTO_INCREMENT PRIMARY KEY,
  ID_Bulto          INT NULL,
  Bul_Control       VARCHAR(100) NULL,
  Bul_Bultos        INT NULL,
  ID_PersonaUsuario INT NULL,
  NombreArchivo     VARCHAR(255) NOT NULL,
  ImpB_Consumo      VARCHAR(500) NULL,
  ImpB_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (NombreArchivo)
);
