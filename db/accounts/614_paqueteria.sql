-- Parcel guides: the guide status rows live in FH_BRIVOTIX (db/FH_BRIVOTIX/600_paqueteria.sql); an account database passes through.
DROP PROCEDURE IF EXISTS SP_FHL_ImpPaqueteriaA;
DELIMITER //
CREATE PROCEDURE SP_FHL_ImpPaqueteriaA(IN tipo VARCHAR(10), IN ImpPaq_Guia VARCHAR(100), IN id_Entidad VARCHAR(20), IN ImpPaq_Referencia VARCHAR(100),
  IN id_incidencia VARCHAR(30), IN ImpPaq_Identificador VARCHAR(100), IN ImpPaq_Estatus VARCHAR(100), IN ImpPaq_Carrier VARCHAR(100),
  IN ImpPaq_InfoServicio VARCHAR(200), IN ImpPaq_PesoEnvio VARCHAR(30), IN ImpPaq_PesoPaquete VARCHAR(30), IN ImpPaq_SecuenciaPaquete VARCHAR(30),
  IN ImpPaq_ContadorPaquete VARCHAR(30), IN ImpPaq_Embalage VARCHAR(100), IN ImpPaq_FechaEstatus VARCHAR(40), IN ImpPaq_ContactoEntrega VARCHAR(150),
  IN ImpPaq_UMPesoEnvio VARCHAR(20), IN ImpPaq_UMPesoPaquete VARCHAR(20), IN ImpPaq_Destino VARCHAR(200))
BEGIN
  CALL FH_BRIVOTIX.SP_FHL_ImpPaqueteriaA(tipo, ImpPaq_Guia, id_Entidad, ImpPaq_Referencia, id_incidencia, ImpPaq_Identificador, ImpPaq_Estatus, ImpPaq_Carrier, ImpPaq_InfoServicio, ImpPaq_PesoEnvio, ImpPaq_PesoPaquete, ImpPaq_SecuenciaPaquete, ImpPaq_ContadorPaquete, ImpPaq_Embalage, ImpPaq_FechaEstatus, ImpPaq_ContactoEntrega, ImpPaq_UMPesoEnvio, ImpPaq_UMPesoPaquete, ImpPaq_Destino);
END //
DELIMITER ;
