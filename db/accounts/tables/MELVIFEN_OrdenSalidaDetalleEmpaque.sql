-- Packages (empaques) of an outbound order (Wms_Classes.clsMELVIFEN_Prc_Empaque).
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenSalidaDetalleEmpaque (
  ID_OrdenSalidaDetalleEmpaque INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia VARCHAR(30) NOT NULL,
  Emp_NEmpaque VARCHAR(50) NOT NULL,
  ID_Tienda INT NULL,
  ID_Estatus INT NOT NULL DEFAULT 1,
  ID_TipoCaja INT NULL,
  ID_PersonaUsuario INT NULL,
  Emp_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  UNIQUE KEY uq_Empaque (ID_Incidencia, Emp_NEmpaque)
);
