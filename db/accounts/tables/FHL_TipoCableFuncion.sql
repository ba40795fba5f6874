-- Cable types by main function (clsFHL_Prc_Seguimiento.ObtieneCat_TipoCableFuncion).
CREATE TABLE IF NOT EXISTS FHL_TipoCableFuncion (
  ID_TipoCable    INT AUTO_INCREMENT PRIMARY KEY,
  Cab_Descripcion VARCHAR(250) NOT NULL,
  ID_Estatus      INT NOT NULL DEFAULT 1
);
