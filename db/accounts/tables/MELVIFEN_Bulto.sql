-- Parcel counts by control number, loaded by the parcel import (clsMELVIFEN_Imp_Bulto).
CREATE TABLE IF NOT EXISTS MELVIFEN_Bulto (
  ID_Bulto          INT AUTO_INCREMENT PRIMARY KEY,
  Bul_Control       VARCHAR(100) NOT NULL,
  Bul_Bultos        INT NOT NULL DEFAULT 0,
  ID_PersonaUsuario INT NULL,
  Bul_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Bul_Control)
);
