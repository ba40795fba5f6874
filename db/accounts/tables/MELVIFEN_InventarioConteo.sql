-- Inventory counts by scanning (clsMELVIFEN_Prc_Inventario). ID_Estatus 1 = open, 2 = closed.
CREATE TABLE IF NOT EXISTS MELVIFEN_InventarioConteo (
  ID_InventarioConteo INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia      VARCHAR(30) NOT NULL,
  Inv_Referencia     VARCHAR(100) NOT NULL,
  TipoInventario     INT NOT NULL DEFAULT 0,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_Almacen         INT NULL,
  ID_PersonaUsuario  INT NULL,
  Inv_FechaInicio    DATETIME NULL,
  Inv_FechaTermino   DATETIME NULL,
  Inv_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_Incidencia), KEY (Inv_Referencia)
);
