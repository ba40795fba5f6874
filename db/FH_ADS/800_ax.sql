-- Entities whose tickets the Dynamics AX jobs send (issue 17): 2899 "Ocurre" (expenses, deposit
-- requests) and 2921 (controls, guides), both kept in the FH_TALRANO account database.
INSERT IGNORE INTO FHL_PersonaEntidad (ID_PersonaEntidad, Pem_Nombre, Pem_RazonSocial, Pem_Alias, Pem_BaseDatos, Pem_Servidor)
VALUES (2899, 'Ocurre', 'Ocurre', 'OCURRE', 'FH_TALRANO', '127.0.0.1'),
       (2921, 'Entidad 2921', 'Entidad 2921', 'E2921', 'FH_TALRANO', '127.0.0.1');
