-- Group-wide parameters: ID_b2b_out = the 3B3 v11.01 output folder (yyyy, MM, dd tokens replaced by the date).
CREATE TABLE IF NOT EXISTS FH_GestionParametro (
  Pag_Parametro VARCHAR(100) NOT NULL PRIMARY KEY,
  Pag_Valor     VARCHAR(500) NULL
);
