-- Dynamics AX mirrors in the account databases (issue 17): purchase orders, customers.
-- Dates arrive as the web's short dates (es-MX: dd/MM/yyyy) or 'yyyyMMdd'.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Ax_ExportaOrdenCompra;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Ax_ExportaOrdenCompra(
  IN Tipo INT, IN ID_OrdenCompra INT, IN Oc_ID_Empresa INT, IN Oc_ID_PersonaUsuario INT,
  IN Oc_NuOrdenCompra VARCHAR(50), IN Oc_NuProveedor VARCHAR(50), IN Oc_NombreProveedor VARCHAR(200),
  IN Oc_TipoProveedor INT, IN Oc_Archivos INT, IN Oc_FechaEntrega VARCHAR(30), IN Oc_FechaAlta VARCHAR(30),
  IN Oc_MontoTotal DECIMAL(18,2), IN Oc_Cuenta VARCHAR(50), IN Oc_deServicio INT, IN Oc_RFC_Proveedor VARCHAR(20),
  IN Oc_Importe DECIMAL(18,2), IN Oc_Solicitante VARCHAR(200), IN Oc_Concepto VARCHAR(200),
  IN Oc_CuentaContable VARCHAR(50), IN Oc_ID_Estatus INT, IN ID_Persona INT)
BEGIN
  IF Tipo = 2 THEN
    -- one AX purchase order: insert it, or refresh it when the account already has it
    IF NULLIF(TRIM(Oc_NuOrdenCompra), '') IS NULL THEN
      SELECT 1 AS Error, 'El número de orden de compra es requerido' AS ErrorDesc;
    ELSE
      INSERT INTO MELVIFEN_Ax_OrdenCompra (Oc_ID_Empresa, Oc_ID_PersonaUsuario, Oc_NuOrdenCompra, Oc_NuProveedor,
          Oc_NombreProveedor, Oc_TipoProveedor, Oc_Archivos, Oc_FechaEntrega, Oc_FechaAlta, Oc_MontoTotal, Oc_Cuenta,
          Oc_deServicio, Oc_RFC_Proveedor, Oc_Importe, Oc_Solicitante, Oc_Concepto, Oc_CuentaContable, Oc_ID_Estatus, Oc_FechaRegistro)
        VALUES (NULLIF(Oc_ID_Empresa, 0), Oc_ID_PersonaUsuario, TRIM(Oc_NuOrdenCompra), Oc_NuProveedor,
          Oc_NombreProveedor, Oc_TipoProveedor, Oc_Archivos,
          COALESCE(STR_TO_DATE(Oc_FechaEntrega, '%d/%m/%Y'), STR_TO_DATE(Oc_FechaEntrega, '%Y%m%d')),
          COALESCE(STR_TO_DATE(Oc_FechaAlta, '%d/%m/%Y'), STR_TO_DATE(Oc_FechaAlta, '%Y%m%d')),
          Oc_MontoTotal, IFNULL(Oc_Cuenta, ''), Oc_deServicio, Oc_RFC_Proveedor, Oc_Importe, Oc_Solicitante, Oc_Concepto,
          Oc_CuentaContable, Oc_ID_Estatus, NOW())
        ON DUPLICATE KEY UPDATE
          MELVIFEN_Ax_OrdenCompra.Oc_NuProveedor = Oc_NuProveedor,
          MELVIFEN_Ax_OrdenCompra.Oc_NombreProveedor = Oc_NombreProveedor,
          MELVIFEN_Ax_OrdenCompra.Oc_FechaEntrega = COALESCE(STR_TO_DATE(Oc_FechaEntrega, '%d/%m/%Y'), STR_TO_DATE(Oc_FechaEntrega, '%Y%m%d')),
          MELVIFEN_Ax_OrdenCompra.Oc_FechaAlta = COALESCE(STR_TO_DATE(Oc_FechaAlta, '%d/%m/%Y'), STR_TO_DATE(Oc_FechaAlta, '%Y%m%d')),
          MELVIFEN_Ax_OrdenCompra.Oc_ID_Estatus = Oc_ID_Estatus;
      SELECT 0 AS Error, '' AS ErrorDesc;
    END IF;
  ELSE
    -- the exported purchase orders, filtered by what was sent (0 / NULL = all)
    SELECT o.ID_OrdenCompra, o.Oc_ID_Empresa, o.Oc_NuOrdenCompra, o.Oc_NuProveedor, o.Oc_NombreProveedor,
           o.Oc_TipoProveedor, o.Oc_Archivos, o.Oc_FechaEntrega, o.Oc_FechaAlta, o.Oc_MontoTotal, o.Oc_Cuenta,
           o.Oc_deServicio, o.Oc_RFC_Proveedor, o.Oc_Importe, o.Oc_Solicitante, o.Oc_Concepto, o.Oc_CuentaContable, o.Oc_ID_Estatus
      FROM MELVIFEN_Ax_OrdenCompra o
     WHERE (IFNULL(ID_OrdenCompra, 0) = 0 OR o.ID_OrdenCompra = ID_OrdenCompra)
       AND (IFNULL(Oc_ID_Empresa, 0) = 0 OR o.Oc_ID_Empresa = Oc_ID_Empresa)
       AND (NULLIF(Oc_NuOrdenCompra, '') IS NULL OR o.Oc_NuOrdenCompra = Oc_NuOrdenCompra)
       AND (NULLIF(Oc_NuProveedor, '') IS NULL OR o.Oc_NuProveedor = Oc_NuProveedor)
       AND (NULLIF(Oc_NombreProveedor, '') IS NULL OR o.Oc_NombreProveedor LIKE CONCAT('%', Oc_NombreProveedor, '%'))
       AND (IFNULL(Oc_Archivos, 0) = 0 OR o.Oc_Archivos = Oc_Archivos)
       AND (IFNULL(Oc_deServicio, 0) = 0 OR o.Oc_deServicio = Oc_deServicio)
     ORDER BY o.Oc_FechaAlta DESC, o.Oc_NuOrdenCompra;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Ax_CustomerTableConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Ax_CustomerTableConsulta(IN Descripcion VARCHAR(200))
BEGIN
  SELECT c.AccountNum, c.Name, c.ID_PersonaEntidad FROM MELVIFEN_Ax_CustomerTable c
   WHERE NULLIF(Descripcion, '') IS NULL OR c.Name LIKE CONCAT('%', Descripcion, '%') OR c.AccountNum = Descripcion
   ORDER BY c.Name;
END //
DELIMITER ;
