-- Freight rate tables, lines (sp_MELVIFEN_TabuladorDet*, clsMELVIFEN_Cat_Tarifa).
CREATE TABLE IF NOT EXISTS MELVIFEN_TabuladorDet (
  ID_TabuladorDet               INT AUTO_INCREMENT PRIMARY KEY,
  ID_Tabulador                  INT NOT NULL,
  ID_Concepto                   INT NULL,
  ID_Moneda                     INT NULL,
  TabDet_Cantidad               DOUBLE NULL,
  TabDet_PrecioUnitario         DOUBLE NULL,
  TabDet_Monto                  DOUBLE NULL,
  TabDet_UnidadMedida           VARCHAR(50) NULL,
  TabDet_RangoUnidadI           DOUBLE NULL,
  TabDet_RangoUnidadF           DOUBLE NULL,
  TabDet_CostoUnidad            DOUBLE NULL,
  TabDet_MinimoUnidad           DOUBLE NULL,
  TabDet_CostoManiobraPorUnidad DOUBLE NULL,
  TabDet_TiempoEntrega          VARCHAR(50) NULL,
  TabDet_CostoAF                DOUBLE NULL,
  TabDet_CostoFleteDirecto      DOUBLE NULL,
  ID_PersonaUsuario             INT NULL,
  TabDet_FechaRegistro          DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
