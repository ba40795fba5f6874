-- The columns of a configurable import, in sheet order: header text, procedure parameter, type (tipoDeDatos name).
CREATE TABLE IF NOT EXISTS MELVIFEN_ImportacionConfiguracionDetalle (
  ID_ImportacionConfiguracion  INT NOT NULL,
  Icd_Columna                  INT NOT NULL,
  Icd_TextoColumnaExcel        VARCHAR(100) NOT NULL,
  Icd_NombreParametroInsercion VARCHAR(100) NOT NULL,
  Icd_TipoDeDato               VARCHAR(20) NULL,
  PRIMARY KEY (ID_ImportacionConfiguracion, Icd_Columna)
);
