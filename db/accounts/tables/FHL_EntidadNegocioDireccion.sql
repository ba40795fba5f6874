-- Addresses (with their contact) of a business entity (clsFHL_CatEntidadNegocioDireccion).
CREATE TABLE IF NOT EXISTS FHL_EntidadNegocioDireccion (
  ID_EntidadNegocioDireccion INT AUTO_INCREMENT PRIMARY KEY,
  ID_EntidadNegocio          INT NOT NULL,
  End_Calle                  VARCHAR(250) NULL,
  End_Colonia                VARCHAR(150) NULL,
  End_Ciudad                 VARCHAR(150) NULL,
  End_CodigoPostal           VARCHAR(10) NULL,
  End_contacto               VARCHAR(150) NULL,
  End_Telefono               VARCHAR(50) NULL,
  ID_Estatus                 INT NOT NULL DEFAULT 1
);
