-- clsMELVIFEN_Cat_Empresa.CargaComboAx: EXEC sp_MELVIFEN_Empresa @Tipo = 1 on FH_ADS (the AX companies:
-- those with an AX key); @Tipo 0 lists every active company.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Empresa;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Empresa(IN Tipo INT)
BEGIN
  SELECT e.ID_Empresa, e.Emp_Nombre, e.Emp_ClaveAx FROM MELVIFEN_Empresa e
  WHERE e.ID_Estatus = 1 AND (IFNULL(Tipo, 0) <> 1 OR e.Emp_ClaveAx IS NOT NULL)
  ORDER BY e.Emp_Nombre;
END //
DELIMITER ;
