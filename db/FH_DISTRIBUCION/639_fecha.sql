-- 'yyyyMMdd[ HH:mm[:ss]]' / 'dd/MM/yyyy' -> DATETIME (same as db/accounts/630_presupuesto_ingresoegreso.sql).
DROP FUNCTION IF EXISTS fn_MELVIFEN_PrcTextoAFecha;
DELIMITER //
CREATE FUNCTION fn_MELVIFEN_PrcTextoAFecha(v VARCHAR(40)) RETURNS DATETIME DETERMINISTIC
BEGIN
  DECLARE d DATETIME;
  SET v = NULLIF(TRIM(v), '');
  IF v IS NULL THEN RETURN NULL; END IF;
  IF v LIKE '%/%' THEN
    SET d = STR_TO_DATE(v, IF(LENGTH(v) > 10, '%d/%m/%Y %H:%i', '%d/%m/%Y'));
  ELSE
    SET d = STR_TO_DATE(RPAD(REPLACE(REPLACE(SUBSTRING_INDEX(v, '.', 1), ' ', ''), ':', ''), 14, '0'), '%Y%m%d%H%i%s');
  END IF;
  RETURN IF(YEAR(d) < 1753, NULL, d);
END //
DELIMITER ;
