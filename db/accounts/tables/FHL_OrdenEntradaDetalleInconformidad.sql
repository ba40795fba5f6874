-- Nonconformities found on a receipt line (sp_FHL_OrdenEntradaDetalleInconformidad).
CREATE TABLE IF NOT EXISTS FHL_OrdenEntradaDetalleInconformidad (
  Id_OrdenEntradaDetalleInconformidad INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenEntradaDetalle INT NOT NULL,
  ID_Incidencia          VARCHAR(30) NOT NULL,
  ID_Producto            INT NULL,
  ID_Inconformidad       INT NOT NULL,
  ID_PersonaUsuario      INT NULL,
  Oei_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ID_OrdenEntradaDetalle)
);
