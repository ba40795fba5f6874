-- Entities whose tickets the Dynamics AX jobs send: 2899 "Ocurre" (expenses, deposit
-- requests) and 2921 (controls, guides), both kept in the FH_TALRANO account database.
INSERT IGNORE INTO FHL_PersonaEntidad (ID_PersonaEntidad, Pem_Nombre, Pem_RazonSocial, Pem_Alias, Pem_BaseDatos, Pem_Servidor)
VALUES (2899, 'Ocurre', 'Ocurre', 'OCURRE', 'FH_TALRANO', '127.0.0.1'),
       (2921, 'Entidad 2921', 'Entidad 2921', 'E2921', 'FH_TALRANO', '127.0.0.1');

-- The configuration options (reports) an entity has switched on (Wms_Classes.clsMELVIFEN_Prc_Facturacion.consultaReportes).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_PersonaEntidadOpcionConfiguracionConsultaReportes;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_PersonaEntidadOpcionConfiguracionConsultaReportes(IN ID_PersonaEntidad INT)
BEGIN
  SELECT c.ID_PersonaEntidadOpcionConfiguracion, c.ID_OpcionConfiguracion, c.ID_PersonaEntidad, c.ID_Cedis
    FROM FHL_PersonaEntidadOpcionConfiguracion c
   WHERE c.ID_Estatus = 1 AND (ID_PersonaEntidad IS NULL OR c.ID_PersonaEntidad = ID_PersonaEntidad)
   ORDER BY c.ID_PersonaEntidad, c.ID_OpcionConfiguracion;
END //
DELIMITER ;
