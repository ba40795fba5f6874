-- Exec sp_FHL_ParametrosCorreo in FH_ADS (ClsUtilities.EnviaNotificacion(string[] ...) and EnviaNotificacionTaltedex):
-- the mail settings, as the account databases give them (db/accounts/400_flex_reportes_seguimiento.sql): the SMTP
-- stand-in (stubs/Smtp) on 127.0.0.1, no login.
DROP PROCEDURE IF EXISTS sp_FHL_ParametrosCorreo;
DELIMITER //
CREATE PROCEDURE sp_FHL_ParametrosCorreo()
BEGIN
  SELECT 'notificaciones@localhost' AS UsuarioMensaje, '127.0.0.1' AS Servidor, '' AS Usuario, '' AS Password, 2525 AS PuertoSMTP;
END //
DELIMITER ;
