-- Products packed in each package of an outbound order (Wms_Classes.clsMELVIFEN_Prc_Empaque).
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenSalidaDetalleEmpaqueDetalle (
  ID_OrdenSalidaDetalleEmpaqueDetalle INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenSalidaDetalleEmpaque INT NOT NULL,
  ID_Producto INT NOT NULL,
  Emd_Cantidad DECIMAL(18,4) NOT NULL,
  ID_Procesado INT NOT NULL DEFAULT 0,
  ID_Estatus INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario INT NULL,
  Emd_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
