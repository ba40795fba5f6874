-- Lines (product, nonconformity, quantity) of an in-line nonconformity return.
CREATE TABLE IF NOT EXISTS MELVIFEN_Calidad_DevolucionInconformidadEnLineaDet (
  ID_Calidad_DevolucionInconformidadEnLineaDet INT AUTO_INCREMENT PRIMARY KEY,
  ID_Calidad_DevolucionInconformidadEnLinea INT NOT NULL,
  ID_Producto             INT NULL,
  ID_Inconformidad        INT NULL,
  Cdd_Cantidad            INT NOT NULL DEFAULT 0,
  ID_PersonaUsuario       INT NULL,
  KEY (ID_Calidad_DevolucionInconformidadEnLinea)
);
