-- FH_ADS: the accounting client of a ticket (clsMELVIFEN_Incidencia.ClaveClienteContable):
-- the ticket's organisation (FH_DISTRIBUCION.MELVIFEN_Incidencia) and that organisation's ID_AxClienteContable.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_IncidenciaObtieneClienteContable;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_IncidenciaObtieneClienteContable(IN ID_Incidencia VARCHAR(30), IN DevuelveSet INT)
BEGIN
  SELECT i.ID_Incidencia, p.ID_PersonaEntidad, p.ID_AxClienteContable AS ClienteContable
  FROM FH_DISTRIBUCION.MELVIFEN_Incidencia i JOIN FHL_PersonaEntidad p ON p.ID_PersonaEntidad = i.ID_PersonaEntidad
  WHERE i.ID_Incidencia = TRIM(ID_Incidencia) AND p.ID_AxClienteContable IS NOT NULL;
END //
DELIMITER ;
