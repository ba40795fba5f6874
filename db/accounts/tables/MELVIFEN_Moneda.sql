-- Currencies. sp_MELVIFEN_ConsultaCatModena / ...Facturacion (clsMELVIFEN_Cat_Moneda).
CREATE TABLE IF NOT EXISTS MELVIFEN_Moneda (
  ID_Moneda         INT AUTO_INCREMENT PRIMARY KEY,
  Mon_Clave         VARCHAR(10)  NULL,
  Mon_Descripcion   VARCHAR(100) NOT NULL,
  Mon_Facturacion   TINYINT NOT NULL DEFAULT 0,  -- 1 = offered when invoicing
  ID_PersonaUsuario INT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1
);
