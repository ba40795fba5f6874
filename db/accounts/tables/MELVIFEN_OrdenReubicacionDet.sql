-- Lines of a relocation order: move Ord_CantidadDestino of a posted receipt line (FHL_OrdenEntradaDetalle) to another location.
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenReubicacionDet (
  ID_OrdenReubicacionDet INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenReubicacion INT NOT NULL,
  ID_OrdenEntradaDetalleOrigen INT NOT NULL,
  ID_Almacen         INT NULL,
  ID_Producto        INT NULL,
  ID_LocalizacionDestino VARCHAR(50) NOT NULL,
  Ord_CantidadDestino DECIMAL(18,4) NOT NULL,
  ID_PersonaUsuario  INT NULL,
  Ord_FechaRegistro  DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_OrdenReubicacion)
);
