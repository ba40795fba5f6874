-- sp_FHL_PersonaPermisoBitacora <ID_PersonaUsuario>,'<PersonaEntidad>',<ID_Roll>,<ID_Menu> (clsFHL_Bitacora.BitacoraVerificaPermiso,
-- for the outbound (menu 12) and inbound (menu 9) order actions of account FH_RENVEVEL_A): 1 when that user, role and menu
-- are audited (FHL_PersonaPermisoBitacora of this account's database), else 0.
DROP PROCEDURE IF EXISTS sp_FHL_PersonaPermisoBitacora;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaPermisoBitacora(IN ID_PersonaUsuario INT, IN PersonaEntidad VARCHAR(100), IN ID_Roll INT, IN ID_Menu INT)
BEGIN
  SELECT IF(EXISTS (SELECT 1 FROM FHL_PersonaPermisoBitacora b
                    WHERE b.ID_Persona = ID_PersonaUsuario AND b.ID_Roll = ID_Roll AND b.ID_Menu = ID_Menu), 1, 0) AS Bitacora;
END //
DELIMITER ;
