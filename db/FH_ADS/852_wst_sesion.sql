-- clsMELVIFEN_Wst_ClaseBase.validaSesion: the UUID must be an active session; returns its user.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_WST_ValidaSesion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_WST_ValidaSesion(IN Wst_Ses_UUID VARCHAR(64))
BEGIN
  DECLARE vUsuario INT DEFAULT NULL;
  SELECT s.ID_PersonaUsuario INTO vUsuario FROM FHL_Wst_Sesion s WHERE s.Wst_Ses_UUID = TRIM(Wst_Ses_UUID) AND s.ID_Estatus = 1;
  IF vUsuario IS NULL THEN
    SELECT 1 AS Error, CONCAT('La sesion ', IFNULL(Wst_Ses_UUID, ''), ' no es valida.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Sesion valida.' AS ErrorDesc, vUsuario AS ID_PersonaUsuario;
  END IF;
END //
DELIMITER ;
