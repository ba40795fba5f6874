-- Delivery-manifest import (clsMELVIFEN_Imp_Manifiesto.ManifiestoArchivoZensatec).
-- sp_MELVIFEN_ImportarManifiesto, positional:
--   mode '0'/'1' (26 arguments: mode, operator names 1-3, surnames 1-3, column 3, column 4 (operator's employee
--   number), user, column 5 (helper's employee number), helper's name and surnames, adviser, plate, vehicle, licence,
--   its expiry, policy, its expiry, order, column 17, column 18, file, line): finds the operator and the helper
--   (MELVIFEN_PersonaFisica by employee number), the vehicle (MELVIFEN_Vehiculo by plate) and the order
--   (FHL_OrdenSalida by Osa_Orden or ticket), stages the line and answers ID_PersonaOperador, ID_PersonaAuxiliar,
--   ID_Vehiculo (0 when not found) and Error. A file already loaded gets no answer row (the caller then refuses it).
--   mode '2' (29 arguments: the crew fields blank, then the ids found for the line before at 27-29): same crew.
--   mode '3': the lines still pending whose order was not found (LineaExcel).
-- sp_MELVIFEN_ImportarManifiestoDetalle: one manifest per crew and vehicle of the pending lines
-- (MELVIFEN_ManifiestoOperador, ID_Incidencia 'MAN<n>', with its helper in MELVIFEN_ManifiestoAuxiliar).

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportarManifiesto;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportarManifiesto(IN Modo VARCHAR(5), IN Nombre1 VARCHAR(100), IN Nombre2 VARCHAR(100), IN Nombre3 VARCHAR(100),
  IN Apellido1 VARCHAR(100), IN Apellido2 VARCHAR(100), IN Apellido3 VARCHAR(100), IN Columna3 VARCHAR(100), IN NumeroOperador VARCHAR(30),
  IN ID_PersonaUsuario VARCHAR(20), IN NumeroAuxiliar VARCHAR(30), IN NombreAuxiliar VARCHAR(100), IN ApellidoAuxiliar1 VARCHAR(100),
  IN ApellidoAuxiliar2 VARCHAR(100), IN NumAsesora VARCHAR(50), IN Placa VARCHAR(20), IN Vehiculo VARCHAR(100), IN Licencia VARCHAR(50),
  IN VigenciaLicencia VARCHAR(30), IN Poliza VARCHAR(50), IN VigenciaPoliza VARCHAR(30), IN NumPedido VARCHAR(100), IN Pedido2 VARCHAR(100),
  IN Con VARCHAR(100), IN Archivo VARCHAR(255), IN LineaExcel VARCHAR(20), IN ID_PersonaOperadorAnt VARCHAR(20),
  IN ID_PersonaAuxiliarAnt VARCHAR(20), IN ID_VehiculoAnt VARCHAR(20))
BEGIN
  DECLARE vOperador INT DEFAULT 0;
  DECLARE vAuxiliar INT DEFAULT 0;
  DECLARE vVehiculo INT DEFAULT 0;
  DECLARE vOrden INT DEFAULT NULL;
  IF Modo = '3' THEN
    SELECT m.Imm_LineaExcel AS LineaExcel FROM MELVIFEN_ImportacionManifiesto m WHERE m.Imm_Procesado = 0 AND m.ID_OrdenSalida IS NULL;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_ImportacionManifiesto m WHERE m.Imm_Archivo = Archivo AND m.Imm_Procesado = 1) THEN
    SELECT 0 AS ID_PersonaOperador, 0 AS ID_PersonaAuxiliar, 0 AS ID_Vehiculo, 1 AS Error FROM DUAL WHERE FALSE;
  ELSE
    IF Modo = '2' THEN
      SET vOperador = IFNULL(ID_PersonaOperadorAnt + 0, 0), vAuxiliar = IFNULL(ID_PersonaAuxiliarAnt + 0, 0), vVehiculo = IFNULL(ID_VehiculoAnt + 0, 0);
    ELSE
      SELECT IFNULL(MIN(p.ID_PersonaFisica), 0) INTO vOperador FROM MELVIFEN_PersonaFisica p WHERE p.PerF_NumeroEmpleado = NumeroOperador;
      SELECT IFNULL(MIN(p.ID_PersonaFisica), 0) INTO vAuxiliar FROM MELVIFEN_PersonaFisica p WHERE p.PerF_NumeroEmpleado = NumeroAuxiliar;
      SELECT IFNULL(MIN(v.ID_Vehiculo), 0) INTO vVehiculo FROM MELVIFEN_Vehiculo v WHERE v.Vit_Placas = Placa;
    END IF;
    SELECT MIN(o.ID_OrdenSalida) INTO vOrden FROM FHL_OrdenSalida o WHERE o.Osa_Orden = NumPedido OR o.ID_Incidencia = NumPedido;
    INSERT INTO MELVIFEN_ImportacionManifiesto (Imm_Operador, Imm_NumeroOperador, Imm_NumeroAuxiliar, Imm_Auxiliar, Imm_NumAsesora, Imm_Placa,
      Imm_Vehiculo, Imm_Licencia, Imm_VigenciaLicencia, Imm_Poliza, Imm_VigenciaPoliza, Imm_NumPedido, Imm_Pedido2, Imm_Con,
      ID_PersonaOperador, ID_PersonaAuxiliar, ID_Vehiculo, ID_OrdenSalida, ID_PersonaUsuario, Imm_Archivo, Imm_LineaExcel)
    VALUES (TRIM(CONCAT_WS(' ', NULLIF(Nombre1, ''), NULLIF(Nombre2, ''), NULLIF(Nombre3, ''), NULLIF(Apellido1, ''), NULLIF(Apellido2, ''), NULLIF(Apellido3, ''))),
      NULLIF(NumeroOperador, ''), NumeroAuxiliar, TRIM(CONCAT_WS(' ', NombreAuxiliar, ApellidoAuxiliar1, ApellidoAuxiliar2)), NumAsesora, Placa,
      Vehiculo, Licencia, VigenciaLicencia, Poliza, VigenciaPoliza, NumPedido, Pedido2, Con,
      NULLIF(vOperador, 0), NULLIF(vAuxiliar, 0), NULLIF(vVehiculo, 0), vOrden, ID_PersonaUsuario + 0, Archivo, LineaExcel + 0);
    SELECT vOperador AS ID_PersonaOperador, vAuxiliar AS ID_PersonaAuxiliar, vVehiculo AS ID_Vehiculo, 0 AS Error;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportarManifiestoDetalle;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportarManifiestoDetalle()
BEGIN
  UPDATE MELVIFEN_ImportacionManifiesto m
    JOIN (SELECT x.Imm_Archivo AS a, IFNULL(x.ID_PersonaOperador, 0) AS o, IFNULL(x.ID_PersonaAuxiliar, 0) AS h, IFNULL(x.ID_Vehiculo, 0) AS v,
                 MIN(x.ID_ImportacionManifiesto) AS n
            FROM MELVIFEN_ImportacionManifiesto x WHERE x.Imm_Procesado = 0
           GROUP BY x.Imm_Archivo, IFNULL(x.ID_PersonaOperador, 0), IFNULL(x.ID_PersonaAuxiliar, 0), IFNULL(x.ID_Vehiculo, 0)) g
      ON g.a = m.Imm_Archivo AND g.o = IFNULL(m.ID_PersonaOperador, 0) AND g.h = IFNULL(m.ID_PersonaAuxiliar, 0) AND g.v = IFNULL(m.ID_Vehiculo, 0)
     SET m.ID_Incidencia = CONCAT('MAN', g.n)
   WHERE m.Imm_Procesado = 0;
  INSERT INTO MELVIFEN_ManifiestoOperador (ID_Incidencia, ID_PersonaOperador, ID_Vehiculo, ID_PersonaUsuario)
  SELECT m.ID_Incidencia, MAX(m.ID_PersonaOperador), MAX(m.ID_Vehiculo), MAX(m.ID_PersonaUsuario)
    FROM MELVIFEN_ImportacionManifiesto m WHERE m.Imm_Procesado = 0 AND m.ID_PersonaOperador IS NOT NULL GROUP BY m.ID_Incidencia;
  INSERT INTO MELVIFEN_ManifiestoAuxiliar (ID_Incidencia, ID_PersonaAuxiliar, ID_PersonaUsuario)
  SELECT m.ID_Incidencia, MAX(m.ID_PersonaAuxiliar), MAX(m.ID_PersonaUsuario)
    FROM MELVIFEN_ImportacionManifiesto m WHERE m.Imm_Procesado = 0 AND m.ID_PersonaAuxiliar IS NOT NULL GROUP BY m.ID_Incidencia;
  UPDATE MELVIFEN_ImportacionManifiesto m SET m.Imm_Procesado = 1 WHERE m.Imm_Procesado = 0;
  SELECT 0 AS Error, 'Se generaron los manifiestos' AS ErrorDesc;
END //
DELIMITER ;
