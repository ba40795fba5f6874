-- Purchase orders exported from Dynamics AX (clsMELVIFEN_Ax_OrdenCompra.ExportarOrdenCompra_ADS).
CREATE TABLE IF NOT EXISTS MELVIFEN_Ax_OrdenCompra (
  ID_OrdenCompra INT AUTO_INCREMENT PRIMARY KEY,
  Oc_ID_Empresa INT NULL,
  Oc_ID_PersonaUsuario INT NULL,
  Oc_NuOrdenCompra VARCHAR(50) NOT NULL,
  Oc_NuProveedor VARCHAR(50) NULL,
  Oc_NombreProveedor VARCHAR(200) NULL,
  Oc_TipoProveedor INT NULL,
  Oc_Archivos INT NULL,
  Oc_FechaEntrega DATETIME NULL,
  Oc_FechaAlta DATETIME NULL,
  Oc_MontoTotal DECIMAL(18,2) NULL,
  Oc_Cuenta VARCHAR(50) NOT NULL DEFAULT '',
  Oc_deServicio INT NULL,
  Oc_RFC_Proveedor VARCHAR(20) NULL,
  Oc_Importe DECIMAL(18,2) NULL,
  Oc_Solicitante VARCHAR(200) NULL,
  Oc_Concepto VARCHAR(200) NULL,
  Oc_CuentaContable VARCHAR(50) NULL,
  Oc_ID_Estatus INT NULL,
  Oc_FechaRegistro DATETIME NULL,
  UNIQUE KEY uq_Oc (Oc_Cuenta, Oc_NuOrdenCompra)
);
