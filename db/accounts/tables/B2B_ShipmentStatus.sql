-- B2B shipment statuses (clsMELVIFEN_B2B_ShipmentStatus, the 3B3 jobs; sp_B2B_ShipmentStatus*).
CREATE TABLE IF NOT EXISTS B2B_ShipmentStatus (
  ID_B2B_ShipmentStatus INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaUsuario     INT NULL,
  ID_Estatus            INT NOT NULL DEFAULT 1,
  Bsp_FechaRegistro     DATETIME NULL,
  Bsp_Clave             VARCHAR(50) NOT NULL,
  Bsp_Descripcion       VARCHAR(250) NULL,
  Bsp_Orden             INT NULL,
  ID_XML_Tipo           INT NULL
);
