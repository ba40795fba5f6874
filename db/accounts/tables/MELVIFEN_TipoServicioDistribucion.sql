-- Distribution service types (sp_MELVIFEN_TipoServicioDistribucion, clsMELVIFEN_Cat_TipoServicioDistribucion).
CREATE TABLE IF NOT EXISTS MELVIFEN_TipoServicioDistribucion (
  ID_TipoServicioDistribucion INT AUTO_INCREMENT PRIMARY KEY,
  Tsd_Descripcion             VARCHAR(150) NOT NULL,
  ID_Estatus                  INT NOT NULL DEFAULT 1
);
