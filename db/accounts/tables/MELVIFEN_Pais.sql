-- Countries. Used by sp_MELVIFEN_PaisConsulta (clsMELVIFEN_Cat_Pais).
CREATE TABLE IF NOT EXISTS MELVIFEN_Pais (
  ID_Pais              VARCHAR(10)  NOT NULL PRIMARY KEY,  -- e.g. 'MEX'
  ID_EstadoCapital     INT          NULL,
  Pai_Clave            VARCHAR(10)  NULL,
  Pai_Descripcion      VARCHAR(100) NOT NULL,
  Pai_DescripcionLocal VARCHAR(100) NULL,
  Pai_Continente       VARCHAR(50)  NULL,
  Pai_Region           VARCHAR(50)  NULL
);
