-- Dynamics AX mirrors in FH_DISTRIBUCION: expense concepts and operator-vendors.

DROP PROCEDURE IF EXISTS sp_FHL_Contabilidad_Cat_Cuenta_Actualiza;
DELIMITER //
CREATE PROCEDURE sp_FHL_Contabilidad_Cat_Cuenta_Actualiza(IN Ctc_NumeroCuenta VARCHAR(50), IN Ctc_Descripcion VARCHAR(200), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  IF NULLIF(TRIM(Ctc_NumeroCuenta), '') IS NULL OR NULLIF(TRIM(Ctc_Descripcion), '') IS NULL THEN
    SELECT 1 AS Error, 'Cuenta y descripción son requeridas' AS ErrorDesc;
  ELSE
    INSERT INTO FHL_Contabilidad_Cat_Cuenta (Ctc_NumeroCuenta, Ctc_Descripcion, ID_PersonaUsuario, Ctc_FechaRegistro)
      VALUES (TRIM(Ctc_NumeroCuenta), TRIM(Ctc_Descripcion), ID_PersonaUsuario, NOW())
      ON DUPLICATE KEY UPDATE FHL_Contabilidad_Cat_Cuenta.ID_PersonaUsuario = ID_PersonaUsuario, FHL_Contabilidad_Cat_Cuenta.Ctc_FechaRegistro = NOW();
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Ax_Operador_Proveedor;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Ax_Operador_Proveedor(IN ID_AxProveedor VARCHAR(50), IN AxPrv_Nombre VARCHAR(200))
BEGIN
  IF NULLIF(TRIM(ID_AxProveedor), '') IS NULL THEN
    SELECT 1 AS Error, 'El proveedor es requerido' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_Ax_Operador_Proveedor (ID_AxProveedor, AxPrv_Nombre, AxPrv_FechaActualizacion)
      VALUES (TRIM(ID_AxProveedor), AxPrv_Nombre, NOW())
      ON DUPLICATE KEY UPDATE MELVIFEN_Ax_Operador_Proveedor.AxPrv_Nombre = AxPrv_Nombre, MELVIFEN_Ax_Operador_Proveedor.AxPrv_FechaActualizacion = NOW();
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Ax_Operador_Proveedor_Consulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Ax_Operador_Proveedor_Consulta(IN ID_AxProveedor VARCHAR(50), IN AxPrv_Nombre VARCHAR(200))
BEGIN
  SELECT p.ID_AxProveedor, p.AxPrv_Nombre FROM MELVIFEN_Ax_Operador_Proveedor p
   WHERE (NULLIF(ID_AxProveedor, '') IS NULL OR p.ID_AxProveedor = ID_AxProveedor)
     AND (NULLIF(AxPrv_Nombre, '') IS NULL OR p.AxPrv_Nombre LIKE CONCAT('%', AxPrv_Nombre, '%'))
   ORDER BY p.AxPrv_Nombre;
END //
DELIMITER ;
