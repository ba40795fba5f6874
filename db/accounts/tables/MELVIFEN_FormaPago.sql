-- Payment methods. sp_MELVIFEN_ConsultaCatFormaPago (clsMELVIFEN_Cat_FormaPago).
CREATE TABLE IF NOT EXISTS MELVIFEN_FormaPago (
  ID_FormaPago    INT AUTO_INCREMENT PRIMARY KEY,
  Fop_Descripcion VARCHAR(100) NOT NULL,
  ID_Estatus      INT NOT NULL DEFAULT 1
);
