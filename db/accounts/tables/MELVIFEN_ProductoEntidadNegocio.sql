-- Packing data of a product for a business entity. sp_MELVIFEN_ProductoEntidadNegocio (clsMELVIFEN_Cat_ProductoEntidadNegocio).
CREATE TABLE IF NOT EXISTS MELVIFEN_ProductoEntidadNegocio (
  ID_ProductoEntidadNegocio     INT AUTO_INCREMENT PRIMARY KEY,
  ID_Producto                   INT NOT NULL,
  ID_EntidadNegocio             INT NOT NULL,
  ID_UnidadMedida               INT NULL,
  ID_Estatus                    INT NOT NULL DEFAULT 1,
  ID_ProductoPresentacion       INT NULL,
  PrEnt_CantidadPorPresentacion INT NULL,
  PrEnt_CantidadPorCaja         DOUBLE NULL,
  PrEnt_CantidadPorPallet       DOUBLE NULL,
  PrEnt_CantidadCajaPorPallet   INT NULL,
  PrEnt_CantidadFacturacion     INT NULL,
  PrEnt_PalletID                INT NULL,
  PrEnt_CARTONID                INT NULL,
  ID_PersonaUsuario             INT NULL,
  PrEnt_FechaRegistro           DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY UX_PrEnt (ID_Producto, ID_EntidadNegocio)
);
