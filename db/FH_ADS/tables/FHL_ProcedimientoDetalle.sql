-- Steps (processes) of a procedure (clsFHL_Cat_ProcedimientoDetalle).
CREATE TABLE IF NOT EXISTS FHL_ProcedimientoDetalle (
  ID_ProcedimientoDetalle INT AUTO_INCREMENT PRIMARY KEY,
  ID_Procedimiento        INT NOT NULL,
  ID_Proceso              INT NOT NULL,
  Det_Secuencia           INT NOT NULL DEFAULT 0,
  Det_SecuenciaCodigo     VARCHAR(30) NULL,
  Det_ProcesoInicia       VARCHAR(10) NULL,
  Det_ProcesoTermina      VARCHAR(10) NULL,
  Det_ProcesoAntecesor    VARCHAR(30) NULL
);
