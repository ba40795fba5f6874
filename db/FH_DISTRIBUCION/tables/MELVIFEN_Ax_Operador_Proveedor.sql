-- Dynamics AX vendors that are operators (clsMELVIFEN_AxOperador).
CREATE TABLE IF NOT EXISTS MELVIFEN_Ax_Operador_Proveedor (
  ID_AxProveedor VARCHAR(50) NOT NULL PRIMARY KEY,
  AxPrv_Nombre VARCHAR(200) NULL,
  AxPrv_FechaActualizacion DATETIME NULL
);
