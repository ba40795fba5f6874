-- Parcel guides: SP_FHL_ImpPaqueteriaA (clsFHL_Prc_OrdenSalida). The account databases pass through to this one
-- (db/accounts/614_paqueteria.sql). @tipo 2 = record one status row; 0 = the guides not delivered yet (their last status);
-- any other = the rows of a guide / entity / reference / ticket ('' = any).
DROP PROCEDURE IF EXISTS SP_FHL_ImpPaqueteriaA;
DELIMITER //
CREATE PROCEDURE SP_FHL_ImpPaqueteriaA(IN tipo VARCHAR(10), IN ImpPaq_Guia VARCHAR(100), IN id_Entidad VARCHAR(20), IN ImpPaq_Referencia VARCHAR(100),
  IN id_incidencia VARCHAR(30), IN ImpPaq_Identificador VARCHAR(100), IN ImpPaq_Estatus VARCHAR(100), IN ImpPaq_Carrier VARCHAR(100),
  IN ImpPaq_InfoServicio VARCHAR(200), IN ImpPaq_PesoEnvio VARCHAR(30), IN ImpPaq_PesoPaquete VARCHAR(30), IN ImpPaq_SecuenciaPaquete VARCHAR(30),
  IN ImpPaq_ContadorPaquete VARCHAR(30), IN ImpPaq_Embalage VARCHAR(100), IN ImpPaq_FechaEstatus VARCHAR(40), IN ImpPaq_ContactoEntrega VARCHAR(150),
  IN ImpPaq_UMPesoEnvio VARCHAR(20), IN ImpPaq_UMPesoPaquete VARCHAR(20), IN ImpPaq_Destino VARCHAR(200))
BEGIN
  IF tipo = '2' THEN
    IF IFNULL(ImpPaq_Guia, '') = '' THEN
      SELECT 1 AS Error, 'Falta la guía.' AS ErrorDesc;
    ELSE
      INSERT INTO FH_BRIVOTIX.FHL_ImpPaqueteria (ImpPaq_Guia, ImpPaq_Identificador, ImpPaq_Estatus, ImpPaq_Carrier, ImpPaq_Referencia, ImpPaq_InfoServicio,
        ImpPaq_PesoEnvio, ImpPaq_PesoPaquete, ImpPaq_SecuenciaPaquete, ImpPaq_ContadorPaquete, ImpPaq_Embalage, ImpPaq_FechaEstatus,
        ImpPaq_ContactoEntrega, ImpPaq_UMPesoEnvio, ImpPaq_UMPesoPaquete, ImpPaq_Destino, ID_Entidad, ID_Incidencia)
      VALUES (ImpPaq_Guia, ImpPaq_Identificador, ImpPaq_Estatus, ImpPaq_Carrier, ImpPaq_Referencia, ImpPaq_InfoServicio, ImpPaq_PesoEnvio,
        ImpPaq_PesoPaquete, ImpPaq_SecuenciaPaquete, ImpPaq_ContadorPaquete, ImpPaq_Embalage, ImpPaq_FechaEstatus, ImpPaq_ContactoEntrega,
        ImpPaq_UMPesoEnvio, ImpPaq_UMPesoPaquete, ImpPaq_Destino, NULLIF(id_Entidad, ''), NULLIF(id_incidencia, ''));
      SELECT 0 AS Error, 'Estatus de guía registrado.' AS ErrorDesc;
    END IF;
  ELSEIF tipo = '0' THEN
    SELECT p.* FROM FH_BRIVOTIX.FHL_ImpPaqueteria p
    WHERE p.ID_ImpPaqueteria = (SELECT MAX(q.ID_ImpPaqueteria) FROM FH_BRIVOTIX.FHL_ImpPaqueteria q WHERE q.ImpPaq_Guia = p.ImpPaq_Guia)
      AND UPPER(IFNULL(p.ImpPaq_Estatus, '')) NOT IN ('ENTREGADO', 'DELIVERED')
    ORDER BY p.ImpPaq_Guia;
  ELSE
    SELECT p.* FROM FH_BRIVOTIX.FHL_ImpPaqueteria p
    WHERE (IFNULL(ImpPaq_Guia, '') = '' OR p.ImpPaq_Guia = ImpPaq_Guia) AND (IFNULL(id_Entidad, '') = '' OR p.ID_Entidad = id_Entidad)
      AND (IFNULL(ImpPaq_Referencia, '') = '' OR p.ImpPaq_Referencia = ImpPaq_Referencia)
      AND (IFNULL(id_incidencia, '') = '' OR p.ID_Incidencia = id_incidencia)
    ORDER BY p.ImpPaq_Guia, p.ID_ImpPaqueteria;
  END IF;
END //
DELIMITER ;
