-- The addresses of a business entity are one table, MELVIFEN_EntidadNegocioDireccion (saved by
-- clsMELVIFEN_Cat_EntidadNegocioDireccion); the FHL name the combos read is a view of it.
DROP TABLE IF EXISTS FHL_EntidadNegocioDireccion;
CREATE OR REPLACE VIEW FHL_EntidadNegocioDireccion AS
  SELECT ID_EntidadNegocioDireccion, ID_EntidadNegocio, End_Calle, End_Colonia, End_Ciudad, End_CP AS End_CodigoPostal,
         End_Contacto AS End_contacto, End_Telefono, ID_Estatus
  FROM MELVIFEN_EntidadNegocioDireccion;
