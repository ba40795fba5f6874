-- Procedure types (clsFHL_Cat_ProcedimientoTipo).
CREATE TABLE IF NOT EXISTS FHL_ProcedimientoTipo (
  ID_ProcedimientoTipo INT AUTO_INCREMENT PRIMARY KEY,
  Ppr_Descripcion      VARCHAR(150) NOT NULL,
  ID_Estatus           INT NOT NULL DEFAULT 1
);
