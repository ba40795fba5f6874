-- Production stations (clsMELVIFEN_Cat_EstacionProduccion).
CREATE TABLE IF NOT EXISTS MELVIFEN_EstacionProduccion (
  ID_EstacionProduccion INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_LineaProduccion    INT NULL,
  Esp_Clave             VARCHAR(50)  NOT NULL,
  Esp_Descripcion       VARCHAR(150) NULL,
  ID_Estatus            INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario     INT NULL,
  Esp_FechaRegistro     DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_Esp_Clave (Esp_Clave)
);
