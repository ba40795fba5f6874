-- clsFHL_Cat_Inconformidad.CargaCombo always reads FH_CIL: EXEC sp_FHL_ConsultaCatInconformidad
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatInconformidad;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatInconformidad()
BEGIN
  SELECT i.ID_Inconformidad, i.inco_Descripcion FROM FHL_Inconformidad i WHERE i.ID_Estatus = 1 ORDER BY i.inco_Descripcion;
END //
DELIMITER ;
