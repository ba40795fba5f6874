-- Fuel-card statement import (clsMELVIFEN_Imp_ValeCombustible.ValeCombustible, FH_DISTRIBUCION): a file name is taken
-- once; each line is staged with its line number (a line without voucher number, or whose voucher is already recorded,
-- is refused); _Genera records every staged line as a used voucher (MELVIFEN_ValesCombustible, ID_Incidencia 'VIC<n>')
-- and answers one table: Error/ErrorDesc with each line's Ivc_LineaExcel and Ivc_MensajeDeResultado.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionValeCombustible_ArchivoProcesado;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionValeCombustible_ArchivoProcesado(IN Ivc_Archivo VARCHAR(255))
BEGIN
  IF EXISTS (SELECT 1 FROM MELVIFEN_ImportacionValeCombustible i WHERE i.Ivc_Archivo = Ivc_Archivo) THEN
    SELECT 1 AS Error, CONCAT('El archivo ', Ivc_Archivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
  ELSE
    SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionValeCombustible;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionValeCombustible(
  IN Ivc_ID_Grupo_Region VARCHAR(500),
  IN Ivc_Grupo_Region VARCHAR(500),
  IN Ivc_ID_Region VARCHAR(500),
  IN Ivc_Region VARCHAR(500),
  IN Ivc_ID_Centro_Costos VARCHAR(500),
  IN Ivc_Centro_Costos VARCHAR(500),
  IN Ivc_Num_Tarjeta VARCHAR(500),
  IN Ivc_ID_Vehiculo VARCHAR(500),
  IN Ivc_Descripcion_Vehiculo VARCHAR(500),
  IN Ivc_No_Comprobante VARCHAR(500),
  IN Ivc_Fecha_Transaccion VARCHAR(500),
  IN Ivc_Tipo_Transaccion VARCHAR(500),
  IN Ivc_Codigo_Pemex VARCHAR(500),
  IN Ivc_Razon_Social_Afiliado VARCHAR(500),
  IN Ivc_Certificacion_Cualli VARCHAR(500),
  IN Ivc_Estado_Ciudad_Transaccion VARCHAR(500),
  IN Ivc_Km_Ant_Transaccion VARCHAR(500),
  IN Ivc_Km_Transaccion VARCHAR(500),
  IN Ivc_Recorrido VARCHAR(500),
  IN Ivc_Rendimiento_Vehiculo VARCHAR(500),
  IN Ivc_Rendimiento_Real VARCHAR(500),
  IN Ivc_Capacidad_Tanque VARCHAR(500),
  IN Ivc_Mercancia VARCHAR(500),
  IN Ivc_Descripcion_Mercancia VARCHAR(500),
  IN Ivc_Cantidad_Mercancia VARCHAR(500),
  IN Ivc_Precio_Unitario_Merc VARCHAR(500),
  IN Ivc_Saldo_Ant_Transaccion VARCHAR(500),
  IN Ivc_Saldo_Actual_Despues_de_Transaccion VARCHAR(500),
  IN Ivc_Importe_Neto VARCHAR(500),
  IN Ivc_Monto_IVA VARCHAR(500),
  IN Ivc_IVA_Porcentaje VARCHAR(500),
  IN Ivc_Importe_Transaccion VARCHAR(500),
  IN Ivc_ID_Descuento VARCHAR(500),
  IN Ivc_Estado_Transaccion VARCHAR(500),
  IN Ivc_ID_Terminal VARCHAR(500),
  IN Ivc_Placa VARCHAR(500),
  IN Ivc_Conductor VARCHAR(500),
  IN Ivc_Observaciones VARCHAR(500),
  IN Ivc_Respuesta VARCHAR(500),
  IN ID_PersonaUsuario VARCHAR(500),
  IN Ivc_Archivo VARCHAR(500),
  IN Ivc_LineaExcel VARCHAR(500))
BEGIN
  IF IFNULL(Ivc_No_Comprobante, '') = '' THEN
    SELECT 1 AS Error, 'Es necesario el numero de comprobante.' AS ErrorDesc;
  ELSEIF EXISTS (SELECT 1 FROM MELVIFEN_ValesCombustible v WHERE v.ValCom_NoVale = Ivc_No_Comprobante) THEN
    SELECT 1 AS Error, CONCAT('El comprobante ', Ivc_No_Comprobante, ' ya fue registrado.') AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionValeCombustible (Ivc_ID_Grupo_Region,Ivc_Grupo_Region,Ivc_ID_Region,Ivc_Region,Ivc_ID_Centro_Costos,Ivc_Centro_Costos,Ivc_Num_Tarjeta,Ivc_ID_Vehiculo,Ivc_Descripcion_Vehiculo,Ivc_No_Comprobante,Ivc_Fecha_Transaccion,Ivc_Tipo_Transaccion,Ivc_Codigo_Pemex,Ivc_Razon_Social_Afiliado,Ivc_Certificacion_Cualli,Ivc_Estado_Ciudad_Transaccion,Ivc_Km_Ant_Transaccion,Ivc_Km_Transaccion,Ivc_Recorrido,Ivc_Rendimiento_Vehiculo,Ivc_Rendimiento_Real,Ivc_Capacidad_Tanque,Ivc_Mercancia,Ivc_Descripcion_Mercancia,Ivc_Cantidad_Mercancia,Ivc_Precio_Unitario_Merc,Ivc_Saldo_Ant_Transaccion,Ivc_Saldo_Actual_Despues_de_Transaccion,Ivc_Importe_Neto,Ivc_Monto_IVA,Ivc_IVA_Porcentaje,Ivc_Importe_Transaccion,Ivc_ID_Descuento,Ivc_Estado_Transaccion,Ivc_ID_Terminal,Ivc_Placa,Ivc_Conductor,Ivc_Observaciones,Ivc_Respuesta, ID_PersonaUsuario, Ivc_Archivo, Ivc_LineaExcel)
    VALUES (Ivc_ID_Grupo_Region,Ivc_Grupo_Region,Ivc_ID_Region,Ivc_Region,Ivc_ID_Centro_Costos,Ivc_Centro_Costos,Ivc_Num_Tarjeta,Ivc_ID_Vehiculo,Ivc_Descripcion_Vehiculo,Ivc_No_Comprobante,STR_TO_DATE(Ivc_Fecha_Transaccion, '%Y%m%d %H:%i:%s'),Ivc_Tipo_Transaccion,Ivc_Codigo_Pemex,Ivc_Razon_Social_Afiliado,Ivc_Certificacion_Cualli,Ivc_Estado_Ciudad_Transaccion,Ivc_Km_Ant_Transaccion,Ivc_Km_Transaccion,Ivc_Recorrido,Ivc_Rendimiento_Vehiculo,Ivc_Rendimiento_Real,Ivc_Capacidad_Tanque,Ivc_Mercancia,Ivc_Descripcion_Mercancia,Ivc_Cantidad_Mercancia,Ivc_Precio_Unitario_Merc,Ivc_Saldo_Ant_Transaccion,Ivc_Saldo_Actual_Despues_de_Transaccion,Ivc_Importe_Neto,Ivc_Monto_IVA,Ivc_IVA_Porcentaje,Ivc_Importe_Transaccion,Ivc_ID_Descuento,Ivc_Estado_Transaccion,Ivc_ID_Terminal,Ivc_Placa,Ivc_Conductor,Ivc_Observaciones,Ivc_Respuesta, ID_PersonaUsuario + 0, Ivc_Archivo, Ivc_LineaExcel + 0);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionValeCombustible_Genera;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionValeCombustible_Genera(IN Ivc_Archivo VARCHAR(255), IN ID_PersonaUsuario VARCHAR(20))
BEGIN
  INSERT INTO MELVIFEN_ValesCombustible (ID_Incidencia, ID_PersonaUsuario, ID_Estatus, ID_Vehiculo, ValCom_NoVale, ValCom_Precio,
    ValCom_Litros, ValCom_KilometrajeFinal, ValCom_PrecioGasolina, ValCom_Fecha, ValCom_Observacion, ValCom_FechaUso)
  SELECT CONCAT('VIC', i.ID_ImportacionValeCombustible), ID_PersonaUsuario + 0, 2,
         IF(i.Ivc_ID_Vehiculo REGEXP '^[0-9]+$', i.Ivc_ID_Vehiculo + 0, NULL), i.Ivc_No_Comprobante,
         IFNULL(i.Ivc_Importe_Transaccion, 0), IFNULL(i.Ivc_Cantidad_Mercancia, 0), IFNULL(i.Ivc_Km_Transaccion, 0),
         IFNULL(i.Ivc_Precio_Unitario_Merc, 0), i.Ivc_Fecha_Transaccion, i.Ivc_Observaciones, i.Ivc_Fecha_Transaccion
    FROM MELVIFEN_ImportacionValeCombustible i WHERE i.Ivc_Archivo = Ivc_Archivo;
  UPDATE MELVIFEN_ImportacionValeCombustible i SET i.Ivc_MensajeDeResultado = CONCAT('Vale VIC', i.ID_ImportacionValeCombustible)
   WHERE i.Ivc_Archivo = Ivc_Archivo;
  SELECT 0 AS Error, 'Se registraron los vales.' AS ErrorDesc, i.Ivc_LineaExcel, i.Ivc_MensajeDeResultado
    FROM MELVIFEN_ImportacionValeCombustible i WHERE i.Ivc_Archivo = Ivc_Archivo;
END //
DELIMITER ;
