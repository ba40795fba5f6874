-- Sales-order headers recorded for billing (Wms_Classes.clsMELVIFEN_Prc_Facturacion.GuardaPedidoVenta):
-- the AX sales order (consecutive), its inventory number, department, currency and reference.
CREATE TABLE IF NOT EXISTS MELVIFEN_PedidoVentaCab (
  ID_PedidoVentaCab INT AUTO_INCREMENT PRIMARY KEY,
  Pvc_ConsecutivoPV VARCHAR(50) NOT NULL,
  Pvc_NoInventario VARCHAR(50) NULL,
  ID_Departamento INT NULL,
  ID_Moneda VARCHAR(10) NULL,
  Pvc_Referencia VARCHAR(100) NULL,
  Pvc_RecID INT NULL,
  Pvc_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY uq_Pvc (Pvc_ConsecutivoPV)
);
