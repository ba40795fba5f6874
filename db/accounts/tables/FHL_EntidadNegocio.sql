-- Business entities as the receipt queries name them (clsFHL_prc_OrdenEntrada.ConsultaOrdenesEntradaxIncidencia joins
-- FHL_EntidadNegocio.ID_EntidadNegocio = FHL_OrdenEntrada.ID_EntidadNegocioCliente and reads Ene_RazonSocial).
CREATE TABLE IF NOT EXISTS FHL_EntidadNegocio (
  ID_EntidadNegocio INT AUTO_INCREMENT PRIMARY KEY,
  ID_Estatus        INT NOT NULL DEFAULT 1,
  Ene_RazonSocial   VARCHAR(250) NOT NULL,
  Ene_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
