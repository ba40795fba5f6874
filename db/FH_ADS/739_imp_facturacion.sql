-- Carrier billing import (clsMELVIFEN_Imp_Facturacion.CargaFacturacion): entity 286 (Privanex) is the one the code
-- implements; its connection data points at an account database here.
INSERT IGNORE INTO MELVIFEN_PersonaEntidad (ID_PersonaEntidad, Pem_Nombre, Pem_RazonSocial, Pem_Alias, Pem_BaseDatos, Pem_Servidor)
VALUES (286, 'Privanex', 'Privanex', 'Privanex', 'FH_RENVEVEL', '127.0.0.1');
