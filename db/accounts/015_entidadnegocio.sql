-- Business entities and their addresses are one thing under two names in this program (the half-finished
-- FHL <-> MELVIFEN rename): the tables are MELVIFEN_EntidadNegocio and MELVIFEN_EntidadNegocioDireccion
-- (saved by clsMELVIFEN_Cat_EntidadNegocio / _EntidadNegocioDireccion, the imports, the order editor);
-- the FHL names (the combos' sp_FHL_EntidadNegocioDireccionConsulta, TalraNo, the receipts and reports)
-- are views of them, so one entity id names one entity and an address added anywhere is listed everywhere.
-- New columns go to the MELVIFEN tables (a view takes no ALTER TABLE); the views are remade on each load.
DROP TABLE IF EXISTS FHL_EntidadNegocio;           -- a table of that name from an earlier load (a view stays)
DROP TABLE IF EXISTS FHL_EntidadNegocioDireccion;
CREATE OR REPLACE VIEW FHL_EntidadNegocio AS SELECT e.* FROM MELVIFEN_EntidadNegocio e;
CREATE OR REPLACE VIEW FHL_EntidadNegocioDireccion AS
  SELECT d.*, d.End_CP AS End_CodigoPostal FROM MELVIFEN_EntidadNegocioDireccion d;
