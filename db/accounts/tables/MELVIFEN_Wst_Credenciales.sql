-- The shop's REST API for Wst_43/44, read by position (sp_MELVIFEN_Wst_Consulta_Credenciales):
-- 0 base URL, 1 user, 2 password, 3 token path, 4 product path (+EAN), 5 bulk path.
CREATE TABLE IF NOT EXISTS MELVIFEN_Wst_Credenciales (
  Wcr_Orden     INT          NOT NULL PRIMARY KEY,
  Wcr_Parametro VARCHAR(50)  NOT NULL,
  valor         VARCHAR(500) NULL
);
