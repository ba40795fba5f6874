-- Product valuations (clsMELVIFEN_ProductoValuado).
CREATE TABLE IF NOT EXISTS MELVIFEN_ProductoValuado (
  ID_ProductoValuado INT AUTO_INCREMENT PRIMARY KEY,
  ID_Producto        INT NOT NULL,
  ID_TipoValor       INT NOT NULL,
  ID_ValorGrupo      INT NULL,
  ID_Entidad         INT NULL,
  ID_Moneda          INT NULL,
  Pval_Valor         DECIMAL(18,4) NOT NULL DEFAULT 0,
  ID_PersonaUsuario  INT NULL,
  Pval_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
