-- Products to make in a production order (sp_FHL_OrdenProduccionDet).
CREATE TABLE IF NOT EXISTS FHL_OrdenProduccionDetalle (
  ID_OrdenProduccionDetalle   INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenProduccion          INT NOT NULL,
  ID_Incidencia               VARCHAR(30) NOT NULL,
  ID_Producto                 INT NOT NULL,
  ID_Estatus                  INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario           INT NULL,
  Opd_Cantidad                INT NOT NULL DEFAULT 0,
  Opd_CantidadCajas           INT NULL,
  Opd_Gtin14Case              VARCHAR(50) NULL,
  Opd_Gtin12                  VARCHAR(50) NULL,
  Opd_PesoEnG                 VARCHAR(50) NULL,
  Opd_MuestreoEnLineaPorcentaje INT NULL,
  Opd_MuestreoFueraLineaPorcentaje INT NULL,
  Opd_MaximaDuracionLoteDias  INT NULL,
  Opd_PiezasPorPersonaPorDia  INT NULL,
  Opd_Unidades                VARCHAR(50) NULL,
  Opd_ConsumerCommodity       VARCHAR(100) NULL,
  Opd_FechaCaducidad          VARCHAR(40) NULL,
  KEY (ID_Incidencia)
);
