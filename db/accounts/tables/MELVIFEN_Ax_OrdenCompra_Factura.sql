-- Supplier invoice documents registered for an AX purchase order (clsMELVIFEN_Ax_Factura).
CREATE TABLE IF NOT EXISTS MELVIFEN_Ax_OrdenCompra_Factura (
  ID_OrdenCompra_Factura INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia VARCHAR(50) NULL,
  ID_OrdenCompra INT NULL,
  ID_PersonaUsuario INT NULL,
  ID_Estatus INT NULL,
  Fac_NoFactura VARCHAR(50) NOT NULL,
  Fac_MontoFactura DECIMAL(18,2) NULL,
  Fac_RutaPDF VARCHAR(500) NULL,
  Fac_RutaXML VARCHAR(500) NULL,
  Fac_FechaFactura DATETIME NULL,
  Fac_NuOrdenCompra VARCHAR(50) NOT NULL,
  Fac_NombreProveedor VARCHAR(200) NULL,
  Fac_FechaRegistroOrdenCompra DATETIME NULL,
  Fac_FechaEntregaOrdenCompra DATETIME NULL,
  Fac_Folio VARCHAR(50) NULL,
  Fac_FechaRegistro DATETIME NULL,
  UNIQUE KEY uq_Fac (Fac_NuOrdenCompra, Fac_NoFactura)
);
