-- Product lines of business. sp_MELVIFEN_ProductoNegocio_Consulta (Wms_Classes.clsMELVIFEN_Cat_ProductoNegocio).
CREATE TABLE IF NOT EXISTS MELVIFEN_ProductoNegocio (
  ID_ProductoNegocio INT AUTO_INCREMENT PRIMARY KEY,
  Prn_Descripcion    VARCHAR(150) NOT NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1
);
