-- Warehouses (clsFHL_Cat_Almacen; joined by other queries on ID_Almacen).
CREATE TABLE IF NOT EXISTS FHL_Almacen (
  ID_Almacen                 INT AUTO_INCREMENT PRIMARY KEY,
  ID_AlmacenPadre            INT NULL,
  ID_EntidadNegocio          INT NULL,
  ID_Estatus                 INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario          INT NULL,
  Alm_Clave                  VARCHAR(30) NULL,
  Alm_Descripcion            VARCHAR(150) NOT NULL,
  Alm_DiferenciaZonaHoraria  FLOAT NULL,
  Alm_Es_DGI                 INT NOT NULL DEFAULT 0,
  Alm_FechaRegistro          DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
