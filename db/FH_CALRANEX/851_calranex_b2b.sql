-- The output file name of an entity's B2B message (3B3 v11.01 reads it; the name written is its own).
DROP FUNCTION IF EXISTS nombrearchivo;
DELIMITER //
CREATE FUNCTION nombrearchivo(entidad VARCHAR(20)) RETURNS VARCHAR(100) NOT DETERMINISTIC
BEGIN
  RETURN CONCAT('MELVIFEN_', UPPER(entidad), '_', DATE_FORMAT(NOW(3), '%Y%m%d_%H%i%s%f'));
END //
DELIMITER ;
