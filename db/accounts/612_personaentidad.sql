-- Organisations: the same procedures as FH_ADS (db/FH_ADS/600_personaentidad.sql), reached from an account database
-- (clsFHL_Cat_PersonaEntidad runs on the caller's database); each passes its arguments through.

DROP PROCEDURE IF EXISTS sp_FHL_PersonaEntidadConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEntidadConsulta(IN ID_PersonaEntidad INT, IN Pem_RazonSocial VARCHAR(150), IN Pem_Alias VARCHAR(100),
  IN Pem_RFC VARCHAR(20), IN Pem_Direccion VARCHAR(300), IN ID_Persona INT, IN ID_PersonaUsuario INT, IN ID_Estatus INT,
  IN TipoBusqueda INT, IN ID_AxClienteContable VARCHAR(50))
BEGIN
  CALL FH_ADS.sp_FHL_PersonaEntidadConsulta(ID_PersonaEntidad, Pem_RazonSocial, Pem_Alias, Pem_RFC, Pem_Direccion, ID_Persona, ID_PersonaUsuario, ID_Estatus, TipoBusqueda, ID_AxClienteContable);
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_PersonaEntidad;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEntidad(IN Tipo INT, IN ID_PersonaEntidad INT, IN ID_Estatus INT, IN Pem_RazonSocial VARCHAR(150),
  IN Pem_RFC VARCHAR(20), IN Pem_Direccion VARCHAR(300), IN Pem_Alias VARCHAR(100), IN ID_AxClienteContable VARCHAR(50), IN ID_PersonaUsuario INT)
BEGIN
  CALL FH_ADS.sp_FHL_PersonaEntidad(Tipo, ID_PersonaEntidad, ID_Estatus, Pem_RazonSocial, Pem_RFC, Pem_Direccion, Pem_Alias, ID_AxClienteContable, ID_PersonaUsuario);
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_PersonaEntidadOpcionConfiguracionConsulta;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEntidadOpcionConfiguracionConsulta(IN ID_PersonaEntidad INT, IN ID_Cedis INT, IN TipoBusqueda INT, IN ID_OpcionConfiguracion INT)
BEGIN
  CALL FH_ADS.sp_FHL_PersonaEntidadOpcionConfiguracionConsulta(ID_PersonaEntidad, ID_Cedis, TipoBusqueda, ID_OpcionConfiguracion);
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_FHL_PersonaEntidadOpcionConfiguracion;
DELIMITER //
CREATE PROCEDURE sp_FHL_PersonaEntidadOpcionConfiguracion(IN ID_OpcionConfiguracion INT, IN ID_PersonaEntidad INT, IN ID_Cedis INT,
  IN ID_Estatus INT, IN ID_PersonaUsuario INT, IN DevuelveSet INT)
BEGIN
  CALL FH_ADS.sp_FHL_PersonaEntidadOpcionConfiguracion(ID_OpcionConfiguracion, ID_PersonaEntidad, ID_Cedis, ID_Estatus, ID_PersonaUsuario, DevuelveSet);
END //
DELIMITER ;
