-- Vendors of a company kept in WMS ("Expediente"), as AX lists them (clsMELVIFEN_Ax_Proveedor.ConsultaProveedoresWMS).
CREATE TABLE IF NOT EXISTS Ax_Proveedores (
  ID_Proveedor INT AUTO_INCREMENT PRIMARY KEY,
  Prov_ID_Empresa INT NOT NULL,
  Prov_Numero VARCHAR(50) NOT NULL,
  Prov_Nombre VARCHAR(200) NULL,
  Prov_RFC VARCHAR(20) NULL,
  Prov_Tipo INT NULL,
  Prov_TipoArchivos INT NULL,
  Prov_ID_Estatus INT NOT NULL DEFAULT 1,
  UNIQUE KEY uq_Prov (Prov_ID_Empresa, Prov_Numero)
);
