-- cls_Cat_MotivoReasignacion.MuestraCatalogo(ParaCombo): exec sp_FHL_MuestraCat_MotivoReasignacion ParaCombo, ID_Tipo
-- ParaCombo 1 = id + description of the active reasons; ID_Tipo -1 (unset) / 0 = every type.
DROP PROCEDURE IF EXISTS sp_FHL_MuestraCat_MotivoReasignacion;
DELIMITER //
CREATE PROCEDURE sp_FHL_MuestraCat_MotivoReasignacion(IN ParaCombo INT, IN ID_Tipo INT)
BEGIN
  IF ParaCombo = 1 THEN
    SELECT m.ID_MotivoReasignacion, m.moRe_Descripcion FROM FHL_MotivoReasignacion m
    WHERE m.ID_Estatus = 1 AND (IFNULL(ID_Tipo, -1) <= 0 OR m.ID_Tipo = ID_Tipo) ORDER BY m.moRe_Descripcion;
  ELSE
    SELECT m.* FROM FHL_MotivoReasignacion m WHERE IFNULL(ID_Tipo, -1) <= 0 OR m.ID_Tipo = ID_Tipo ORDER BY m.moRe_Descripcion;
  END IF;
END //
DELIMITER ;
