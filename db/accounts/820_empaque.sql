-- Packing of an outbound order: sp_MELVIFEN_Empaque, positional, one action a call:
-- 1 stores of the order, 2 statuses, 3 save a package, 4 the order's packages, 5 box types, 6 the order's products
-- (ordered and packed), 7 processed flags, 8 a package's lines, 9 save a package line.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_Empaque;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Empaque(IN Accion INT, IN ID_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT, IN NEmpaque VARCHAR(50),
  IN ID_Tienda INT, IN ID_Estatus INT, IN ID_OrdenSalidaDetalleEmpaque INT, IN ID_TipoCaja INT,
  IN ID_OrdenSalidaDetalleEmpaqueDetalle INT, IN ID_Producto INT, IN Cantidad VARCHAR(30), IN ID_Procesado INT)
proc: BEGIN
  DECLARE vId INT DEFAULT IFNULL(ID_OrdenSalidaDetalleEmpaque, 0);
  DECLARE vPedido DECIMAL(18,4);
  DECLARE vEmpacado DECIMAL(18,4);
  CASE Accion
  WHEN 1 THEN
    SELECT IFNULL(o.ID_EntidadNegocioDireccionDestino, 0) AS ID_Tienda, IFNULL(NULLIF(o.Osa_ContactoEntrega, ''), o.ID_Incidencia) AS Tienda
      FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = TRIM(ID_Incidencia);
  WHEN 2 THEN
    SELECT 1 AS ID_Estatus, 'Abierto' AS Estatus UNION ALL SELECT 2, 'Cerrado';
  WHEN 3 THEN
    IF NULLIF(TRIM(NEmpaque), '') IS NULL THEN
      SELECT 1 AS Error, 'Falta el número de empaque.' AS ErrorDesc, vId AS ID_OrdenSalidaDetalleEmpaque; LEAVE proc;
    END IF;
    IF vId = 0 THEN
      IF EXISTS (SELECT 1 FROM MELVIFEN_OrdenSalidaDetalleEmpaque e WHERE e.ID_Incidencia = TRIM(ID_Incidencia) AND e.Emp_NEmpaque = TRIM(NEmpaque)) THEN
        SELECT 1 AS Error, CONCAT('El empaque ', TRIM(NEmpaque), ' ya existe en la orden.') AS ErrorDesc, 0 AS ID_OrdenSalidaDetalleEmpaque; LEAVE proc;
      END IF;
      INSERT INTO MELVIFEN_OrdenSalidaDetalleEmpaque (ID_Incidencia, Emp_NEmpaque, ID_Tienda, ID_Estatus, ID_TipoCaja, ID_PersonaUsuario)
        VALUES (TRIM(ID_Incidencia), TRIM(NEmpaque), NULLIF(ID_Tienda, 0), IFNULL(NULLIF(ID_Estatus, 0), 1), NULLIF(ID_TipoCaja, 0), ID_PersonaUsuario);
      SET vId = LAST_INSERT_ID();
    ELSE
      UPDATE MELVIFEN_OrdenSalidaDetalleEmpaque e SET e.Emp_NEmpaque = TRIM(NEmpaque), e.ID_Tienda = NULLIF(ID_Tienda, 0),
             e.ID_Estatus = IFNULL(NULLIF(ID_Estatus, 0), e.ID_Estatus), e.ID_TipoCaja = NULLIF(ID_TipoCaja, 0)
       WHERE e.ID_OrdenSalidaDetalleEmpaque = vId;
    END IF;
    SELECT 0 AS Error, '' AS ErrorDesc, vId AS ID_OrdenSalidaDetalleEmpaque;
  WHEN 4 THEN
    SELECT e.ID_OrdenSalidaDetalleEmpaque, e.Emp_NEmpaque AS NEmpaque, e.ID_Tienda, e.ID_Estatus, e.ID_TipoCaja,
           (SELECT IFNULL(SUM(d.Emd_Cantidad), 0) FROM MELVIFEN_OrdenSalidaDetalleEmpaqueDetalle d WHERE d.ID_OrdenSalidaDetalleEmpaque = e.ID_OrdenSalidaDetalleEmpaque) AS Cantidad
      FROM MELVIFEN_OrdenSalidaDetalleEmpaque e WHERE e.ID_Incidencia = TRIM(ID_Incidencia) ORDER BY e.ID_OrdenSalidaDetalleEmpaque;
  WHEN 5 THEN
    SELECT 1 AS ID_TipoCaja, 'Caja chica' AS TipoCaja UNION ALL SELECT 2, 'Caja mediana' UNION ALL SELECT 3, 'Caja grande' UNION ALL SELECT 4, 'Tarima';
  WHEN 6 THEN
    SELECT d.ID_Producto, SUM(d.Osd_Cantidad) AS Cantidad,
           (SELECT IFNULL(SUM(x.Emd_Cantidad), 0) FROM MELVIFEN_OrdenSalidaDetalleEmpaqueDetalle x JOIN MELVIFEN_OrdenSalidaDetalleEmpaque e ON e.ID_OrdenSalidaDetalleEmpaque = x.ID_OrdenSalidaDetalleEmpaque
             WHERE e.ID_Incidencia = TRIM(ID_Incidencia) AND x.ID_Producto = d.ID_Producto) AS Empacado
      FROM FHL_OrdenSalidaDetalle d WHERE d.ID_Incidencia = TRIM(ID_Incidencia) GROUP BY d.ID_Producto ORDER BY d.ID_Producto;
  WHEN 7 THEN
    SELECT 0 AS ID_Procesado, 'No procesado' AS Procesado UNION ALL SELECT 1, 'Procesado';
  WHEN 8 THEN
    SELECT d.ID_OrdenSalidaDetalleEmpaqueDetalle, d.ID_OrdenSalidaDetalleEmpaque, d.ID_Producto, d.Emd_Cantidad AS Cantidad, d.ID_Procesado, d.ID_Estatus
      FROM MELVIFEN_OrdenSalidaDetalleEmpaqueDetalle d WHERE d.ID_OrdenSalidaDetalleEmpaque = vId ORDER BY d.ID_OrdenSalidaDetalleEmpaqueDetalle;
  WHEN 9 THEN
    -- a line may not take more of a product than the order still has unpacked
    SELECT IFNULL(SUM(d.Osd_Cantidad), 0) INTO vPedido FROM FHL_OrdenSalidaDetalle d WHERE d.ID_Incidencia = TRIM(ID_Incidencia) AND d.ID_Producto = ID_Producto;
    SELECT IFNULL(SUM(x.Emd_Cantidad), 0) INTO vEmpacado FROM MELVIFEN_OrdenSalidaDetalleEmpaqueDetalle x
      JOIN MELVIFEN_OrdenSalidaDetalleEmpaque e ON e.ID_OrdenSalidaDetalleEmpaque = x.ID_OrdenSalidaDetalleEmpaque
     WHERE e.ID_Incidencia = TRIM(ID_Incidencia) AND x.ID_Producto = ID_Producto AND x.ID_OrdenSalidaDetalleEmpaqueDetalle <> IFNULL(ID_OrdenSalidaDetalleEmpaqueDetalle, 0);
    IF NOT EXISTS (SELECT 1 FROM MELVIFEN_OrdenSalidaDetalleEmpaque e WHERE e.ID_OrdenSalidaDetalleEmpaque = vId AND e.ID_Incidencia = TRIM(ID_Incidencia)) THEN
      SELECT 1 AS Error, 'El empaque no existe en la orden.' AS ErrorDesc, 0 AS ID_OrdenSalidaDetalleEmpaqueDetalle;
    ELSEIF vEmpacado + CAST(Cantidad AS DECIMAL(18,4)) > vPedido THEN
      SELECT 1 AS Error, CONCAT('La cantidad excede lo pendiente de empacar del producto ', ID_Producto, ' (', vPedido - vEmpacado, ').') AS ErrorDesc, 0 AS ID_OrdenSalidaDetalleEmpaqueDetalle;
    ELSEIF IFNULL(ID_OrdenSalidaDetalleEmpaqueDetalle, 0) = 0 THEN
      INSERT INTO MELVIFEN_OrdenSalidaDetalleEmpaqueDetalle (ID_OrdenSalidaDetalleEmpaque, ID_Producto, Emd_Cantidad, ID_Procesado, ID_Estatus, ID_PersonaUsuario)
        VALUES (vId, ID_Producto, CAST(Cantidad AS DECIMAL(18,4)), IFNULL(ID_Procesado, 0), IFNULL(NULLIF(ID_Estatus, 0), 1), ID_PersonaUsuario);
      SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_OrdenSalidaDetalleEmpaqueDetalle;
    ELSE
      UPDATE MELVIFEN_OrdenSalidaDetalleEmpaqueDetalle x SET x.ID_Producto = ID_Producto, x.Emd_Cantidad = CAST(Cantidad AS DECIMAL(18,4)),
             x.ID_Procesado = IFNULL(ID_Procesado, x.ID_Procesado), x.ID_Estatus = IFNULL(NULLIF(ID_Estatus, 0), x.ID_Estatus)
       WHERE x.ID_OrdenSalidaDetalleEmpaqueDetalle = ID_OrdenSalidaDetalleEmpaqueDetalle;
      SELECT 0 AS Error, '' AS ErrorDesc, ID_OrdenSalidaDetalleEmpaqueDetalle AS ID_OrdenSalidaDetalleEmpaqueDetalle;
    END IF;
  ELSE
    SELECT 1 AS Error, 'Acción no válida.' AS ErrorDesc;
  END CASE;
END //
DELIMITER ;
