-- Vendors kept in WMS by company.
DROP PROCEDURE IF EXISTS sp_Ax_Proveedores;
DELIMITER //
CREATE PROCEDURE sp_Ax_Proveedores(IN Tipo INT, IN Prov_ID_Empresa INT)
BEGIN
  -- @Tipo = 1: the company's vendors (0 / NULL = every company)
  SELECT p.ID_Proveedor, p.Prov_ID_Empresa, p.Prov_Numero, p.Prov_Nombre, p.Prov_RFC, p.Prov_Tipo, p.Prov_TipoArchivos, p.Prov_ID_Estatus
    FROM Ax_Proveedores p
   WHERE IFNULL(Tipo, 1) = 1 AND (IFNULL(Prov_ID_Empresa, 0) = 0 OR p.Prov_ID_Empresa = Prov_ID_Empresa)
   ORDER BY p.Prov_Nombre;
END //
DELIMITER ;
