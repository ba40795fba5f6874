-- Countries (every account database). Caller: clsMELVIFEN_Cat_Pais.
--   CargaPais:  sp_MELVIFEN_PaisConsulta '<ID_Pais>','<Pai_Descripcion>',<TipoBusqueda>,<ID_PersonaUsuario>
--   CargaCombo: sp_MELVIFEN_PaisConsulta '','',0,<ID_PersonaUsuario>
-- The class holds ID_Pais, ID_EstadoCapital, Pai_Clave, Pai_Descripcion, Pai_DescripcionLocal,
-- Pai_Continente and Pai_Region: those are the result columns.
-- ID_Pais: NULL, '' or '-88888' = every country, otherwise that country.
-- Pai_Descripcion: NULL or '' = any, otherwise a part of Pai_Descripcion (LIKE, so % and _ work too).
-- TipoBusqueda, ID_PersonaUsuario: taken as the caller sends them; no result depends on them.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PaisConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PaisConsulta(
  IN ID_Pais           VARCHAR(10),
  IN Pai_Descripcion   VARCHAR(100),
  IN TipoBusqueda      INT,
  IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vId   VARCHAR(10)  DEFAULT NULLIF(NULLIF(TRIM(ID_Pais), ''), '-88888');
  DECLARE vDesc VARCHAR(100) DEFAULT NULLIF(TRIM(Pai_Descripcion), '');
  SELECT p.ID_Pais, p.ID_EstadoCapital, p.Pai_Clave, p.Pai_Descripcion,
         p.Pai_DescripcionLocal, p.Pai_Continente, p.Pai_Region
  FROM MELVIFEN_Pais p
  WHERE (vId IS NULL OR p.ID_Pais = vId)
    AND (vDesc IS NULL OR p.Pai_Descripcion LIKE CONCAT('%', vDesc, '%'))
  ORDER BY p.Pai_Descripcion;
END //
DELIMITER ;
