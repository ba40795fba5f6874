-- Manifests: clsFHL_Prc_Manifiesto (tables FHL_Manifiesto, FHL_ManifiestoDetalle).

-- CargaTicketsManifiesto: @tipo = 0, the tickets of manifest @ID_Incidencia in their order.
DROP PROCEDURE IF EXISTS sp_FHL_ManifiiestosConsultaEspecifica;
DELIMITER //
CREATE PROCEDURE sp_FHL_ManifiiestosConsultaEspecifica(IN tipo INT, IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT m.ID_Manifiesto, m.ID_Incidencia AS ID_IncidenciaManifiesto, d.ID_IncidenciaTicket AS ID_Incidencia, d.Mad_BaseDatos,
         d.Mad_Secuencia, d.ID_Estatus
  FROM FHL_Manifiesto m JOIN FHL_ManifiestoDetalle d ON d.ID_Manifiesto = m.ID_Manifiesto
  WHERE m.ID_Incidencia = ID_Incidencia ORDER BY d.Mad_Secuencia, d.ID_ManifiestoDetalle;
END //
DELIMITER ;

-- Consulta: the manifest's data; @ID_Manifiesto arrives as the manifest ticket (or its number), with its ticket count.
DROP PROCEDURE IF EXISTS sp_fhl_ManifiestoCargaDatos;
DELIMITER //
CREATE PROCEDURE sp_fhl_ManifiestoCargaDatos(IN ID_Manifiesto VARCHAR(30))
BEGIN
  SELECT m.*, (SELECT COUNT(*) FROM FHL_ManifiestoDetalle d WHERE d.ID_Manifiesto = m.ID_Manifiesto) AS Tickets
  FROM FHL_Manifiesto m WHERE m.ID_Incidencia = ID_Manifiesto OR CAST(m.ID_Manifiesto AS CHAR) = ID_Manifiesto;
END //
DELIMITER ;
