-- Delivery zones (clsMELVIFEN_Zona). Zon_Tipo 'L' local, 'F' foreign (foránea).
CREATE TABLE IF NOT EXISTS MELVIFEN_Zona (
  ID_Zona            INT NOT NULL PRIMARY KEY,
  Zon_Descripcion    VARCHAR(100) NOT NULL,
  Zon_Tipo           CHAR(1) NOT NULL DEFAULT 'L',
  ID_Estatus         INT NOT NULL DEFAULT 1
);
INSERT IGNORE INTO MELVIFEN_Zona (ID_Zona, Zon_Descripcion, Zon_Tipo) VALUES (1, 'Local', 'L'), (2, 'Foránea', 'F');
