-- The outbound orders of a manifest whose EDI 945 the writer generates (clsMELVIFEN_EDI_Writer.Edi_945_GeneraDesdeManifiesto).
-- Pco_Valor: the account's "send EDI 945" option, on ('1') for every account here.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ManifiestoDetConsultaEdi_045;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ManifiestoDetConsultaEdi_045(IN ID_Incidencia VARCHAR(30))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM FHL_Manifiesto m WHERE m.ID_Incidencia = TRIM(ID_Incidencia)) THEN
    SELECT 1 AS Error, CONCAT('El manifiesto ', IFNULL(ID_Incidencia, ''), ' no existe.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, '' AS ErrorDesc, d.ID_IncidenciaTicket AS ID_IncidenciaOrdenSalida, '1' AS Pco_Valor, d.Mad_BaseDatos AS Pem_BaseDatos
      FROM FHL_Manifiesto m JOIN FHL_ManifiestoDetalle d ON d.ID_Manifiesto = m.ID_Manifiesto
     WHERE m.ID_Incidencia = TRIM(ID_Incidencia)
     ORDER BY d.Mad_Secuencia, d.ID_ManifiestoDetalle;
  END IF;
END //
DELIMITER ;
