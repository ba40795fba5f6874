-- Manifest expenses: clsFHL_Prc_ManifiestoCuenta.GuardaManifiestoGasto (positional; the date as the user typed it).
-- New when Id_ManifiestoGasto = 0. Returns Error, ErrorDesc, Id_ManifiestoGasto.
DROP PROCEDURE IF EXISTS sp_FHL_GuardaManifiestoGastos;
DELIMITER //
CREATE PROCEDURE sp_FHL_GuardaManifiestoGastos(IN Id_ManifiestoGasto INT, IN Id_Incidencia VARCHAR(30), IN Id_PersonaRegistra INT,
  IN Id_PersonaAutoriza INT, IN id_CuentaContable INT, IN ManGas_Documento VARCHAR(100), IN ManGas_Importe DECIMAL(18,4),
  IN ManGas_ImporteConIva DECIMAL(18,4), IN ManGas_Iva INT, IN ManGas_FechaGasto VARCHAR(40))
BEGIN
  DECLARE vId INT DEFAULT NULLIF(Id_ManifiestoGasto, 0);
  IF IFNULL(TRIM(Id_Incidencia), '') = '' OR IFNULL(ManGas_Importe, 0) <= 0 THEN
    SELECT 1 AS Error, 'Faltan el manifiesto o el importe del gasto.' AS ErrorDesc, 0 AS Id_ManifiestoGasto;
  ELSE
    IF vId IS NULL THEN
      INSERT INTO FHL_ManifiestoGasto (Id_Incidencia) VALUES (TRIM(Id_Incidencia));
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE FHL_ManifiestoGasto g SET g.Id_Incidencia = TRIM(Id_Incidencia), g.Id_PersonaRegistra = Id_PersonaRegistra,
      g.Id_PersonaAutoriza = NULLIF(Id_PersonaAutoriza, 0), g.id_CuentaContable = id_CuentaContable, g.ManGas_Documento = ManGas_Documento,
      g.ManGas_Importe = ManGas_Importe, g.ManGas_ImporteConIva = ManGas_ImporteConIva, g.ManGas_Iva = ManGas_Iva,
      g.ManGas_FechaGasto = fn_FHL_FechaTexto(ManGas_FechaGasto)
    WHERE g.Id_ManifiestoGasto = vId;
    SELECT 0 AS Error, 'Gasto guardado.' AS ErrorDesc, vId AS Id_ManifiestoGasto;
  END IF;
END //
DELIMITER ;
