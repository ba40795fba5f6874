-- EDI X12 945: an outbound order's Warehouse Shipping Advice, loaded from the order,
-- saved (header, addresses, dates, lines) and written to a file by clsMELVIFEN_EDI_Writer.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Edi_945;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Edi_945(
  IN ID_Edi_945 INT,
  IN ID_Incidencia VARCHAR(30),
  IN ID_PersonaUsuario INT,
  IN Edi_945_ISA01 VARCHAR(100),
  IN Edi_945_ISA02 VARCHAR(100),
  IN Edi_945_ISA03 VARCHAR(100),
  IN Edi_945_ISA04 VARCHAR(100),
  IN Edi_945_ISA05 VARCHAR(100),
  IN Edi_945_ISA06 VARCHAR(100),
  IN Edi_945_ISA07 VARCHAR(100),
  IN Edi_945_ISA08 VARCHAR(100),
  IN Edi_945_ISA09 VARCHAR(100),
  IN Edi_945_ISA10 VARCHAR(100),
  IN Edi_945_ISA11 VARCHAR(100),
  IN Edi_945_ISA12 VARCHAR(100),
  IN Edi_945_ISA13 VARCHAR(100),
  IN Edi_945_ISA14 VARCHAR(100),
  IN Edi_945_ISA15 VARCHAR(100),
  IN Edi_945_ISA16 VARCHAR(100),
  IN Edi_945_GS01 VARCHAR(100),
  IN Edi_945_GS02 VARCHAR(100),
  IN Edi_945_GS03 VARCHAR(100),
  IN Edi_945_GS04 VARCHAR(100),
  IN Edi_945_GS05 VARCHAR(100),
  IN Edi_945_GS06 VARCHAR(100),
  IN Edi_945_GS07 VARCHAR(100),
  IN Edi_945_GS08 VARCHAR(100),
  IN Edi_945_ST01 VARCHAR(100),
  IN Edi_945_ST02 VARCHAR(100),
  IN Edi_945_W0601 VARCHAR(100),
  IN Edi_945_W0602 VARCHAR(100),
  IN Edi_945_W0603 VARCHAR(100),
  IN Edi_945_W0604 VARCHAR(100),
  IN Edi_945_W0605 VARCHAR(100),
  IN Edi_945_W0606 VARCHAR(100),
  IN Edi_945_N901 VARCHAR(100),
  IN Edi_945_N902 VARCHAR(100),
  IN Edi_945_W2701 VARCHAR(100),
  IN Edi_945_W2702 VARCHAR(100),
  IN Edi_945_W2703 VARCHAR(100),
  IN Edi_945_W2704 VARCHAR(100),
  IN Edi_945_W2801 VARCHAR(100),
  IN Edi_945_W2802 VARCHAR(100),
  IN Edi_945_W2803 VARCHAR(100),
  IN Edi_945_W2804 VARCHAR(100),
  IN Edi_945_W2805 VARCHAR(100),
  IN Edi_945_W2806 VARCHAR(100),
  IN Edi_945_W2807 VARCHAR(100),
  IN Edi_945_W2808 VARCHAR(100),
  IN Edi_945_W1001 VARCHAR(100),
  IN Edi_945_W1002 VARCHAR(100),
  IN Edi_945_W0301 VARCHAR(100),
  IN Edi_945_W0302 VARCHAR(100),
  IN Edi_945_W0303 VARCHAR(100),
  IN Edi_945_SE01 VARCHAR(100),
  IN Edi_945_SE02 VARCHAR(100),
  IN Edi_945_GE01 VARCHAR(100),
  IN Edi_945_GE02 VARCHAR(100))
BEGIN
  IF NULLIF(TRIM(ID_Incidencia), '') IS NULL THEN
    SELECT 1 AS Error, 'Falta el ticket de la orden de salida.' AS ErrorDesc, 0 AS ID_Edi_945;
  ELSE
    INSERT INTO MELVIFEN_Edi_945 (ID_Incidencia, ID_PersonaUsuario, Edi_945_ISA01, Edi_945_ISA02, Edi_945_ISA03, Edi_945_ISA04, Edi_945_ISA05, Edi_945_ISA06, Edi_945_ISA07, Edi_945_ISA08, Edi_945_ISA09, Edi_945_ISA10, Edi_945_ISA11, Edi_945_ISA12, Edi_945_ISA13, Edi_945_ISA14, Edi_945_ISA15, Edi_945_ISA16, Edi_945_GS01, Edi_945_GS02, Edi_945_GS03, Edi_945_GS04, Edi_945_GS05, Edi_945_GS06, Edi_945_GS07, Edi_945_GS08, Edi_945_ST01, Edi_945_ST02, Edi_945_W0601, Edi_945_W0602, Edi_945_W0603, Edi_945_W0604, Edi_945_W0605, Edi_945_W0606, Edi_945_N901, Edi_945_N902, Edi_945_W2701, Edi_945_W2702, Edi_945_W2703, Edi_945_W2704, Edi_945_W2801, Edi_945_W2802, Edi_945_W2803, Edi_945_W2804, Edi_945_W2805, Edi_945_W2806, Edi_945_W2807, Edi_945_W2808, Edi_945_W1001, Edi_945_W1002, Edi_945_W0301, Edi_945_W0302, Edi_945_W0303, Edi_945_SE01, Edi_945_SE02, Edi_945_GE01, Edi_945_GE02)
      VALUES (TRIM(ID_Incidencia), ID_PersonaUsuario, Edi_945_ISA01, Edi_945_ISA02, Edi_945_ISA03, Edi_945_ISA04, Edi_945_ISA05, Edi_945_ISA06, Edi_945_ISA07, Edi_945_ISA08, Edi_945_ISA09, Edi_945_ISA10, Edi_945_ISA11, Edi_945_ISA12, Edi_945_ISA13, Edi_945_ISA14, Edi_945_ISA15, Edi_945_ISA16, Edi_945_GS01, Edi_945_GS02, Edi_945_GS03, Edi_945_GS04, Edi_945_GS05, Edi_945_GS06, Edi_945_GS07, Edi_945_GS08, Edi_945_ST01, Edi_945_ST02, Edi_945_W0601, Edi_945_W0602, Edi_945_W0603, Edi_945_W0604, Edi_945_W0605, Edi_945_W0606, Edi_945_N901, Edi_945_N902, Edi_945_W2701, Edi_945_W2702, Edi_945_W2703, Edi_945_W2704, Edi_945_W2801, Edi_945_W2802, Edi_945_W2803, Edi_945_W2804, Edi_945_W2805, Edi_945_W2806, Edi_945_W2807, Edi_945_W2808, Edi_945_W1001, Edi_945_W1002, Edi_945_W0301, Edi_945_W0302, Edi_945_W0303, Edi_945_SE01, Edi_945_SE02, Edi_945_GE01, Edi_945_GE02);
    SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_Edi_945;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Edi_945_Direccion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Edi_945_Direccion(
  IN ID_Edi_945_Direccion INT,
  IN ID_Edi_945 INT,
  IN ID_Incidencia VARCHAR(30),
  IN ID_PersonaUsuario INT,
  IN Edi_945_Direccion_N101 VARCHAR(100),
  IN Edi_945_Direccion_N102 VARCHAR(100),
  IN Edi_945_Direccion_N103 VARCHAR(100),
  IN Edi_945_Direccion_N104 VARCHAR(100),
  IN Edi_945_Direccion_N301 VARCHAR(100),
  IN Edi_945_Direccion_N401 VARCHAR(100),
  IN Edi_945_Direccion_N402 VARCHAR(100),
  IN Edi_945_Direccion_N403 VARCHAR(100),
  IN Edi_945_Direccion_N404 VARCHAR(100))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Edi_945 h WHERE h.ID_Edi_945 = ID_Edi_945) THEN
    SELECT 1 AS Error, 'La transacción Edi 945 no existe.' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_Edi_945_Direccion (ID_Edi_945, ID_Incidencia, ID_PersonaUsuario, Edi_945_Direccion_N101, Edi_945_Direccion_N102, Edi_945_Direccion_N103, Edi_945_Direccion_N104, Edi_945_Direccion_N301, Edi_945_Direccion_N401, Edi_945_Direccion_N402, Edi_945_Direccion_N403, Edi_945_Direccion_N404)
      VALUES (ID_Edi_945, TRIM(ID_Incidencia), ID_PersonaUsuario, Edi_945_Direccion_N101, Edi_945_Direccion_N102, Edi_945_Direccion_N103, Edi_945_Direccion_N104, Edi_945_Direccion_N301, Edi_945_Direccion_N401, Edi_945_Direccion_N402, Edi_945_Direccion_N403, Edi_945_Direccion_N404);
    SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_Edi_945_Direccion;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Edi_945_Fecha;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Edi_945_Fecha(
  IN ID_Edi_945_Fecha INT,
  IN ID_Edi_945 INT,
  IN ID_Incidencia VARCHAR(30),
  IN ID_PersonaUsuario INT,
  IN Edi_945_Fecha_G6201 VARCHAR(100),
  IN Edi_945_Fecha_G6202 VARCHAR(100),
  IN Edi_945_Fecha_G6203 VARCHAR(100),
  IN Edi_945_Fecha_G6204 VARCHAR(100))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Edi_945 h WHERE h.ID_Edi_945 = ID_Edi_945) THEN
    SELECT 1 AS Error, 'La transacción Edi 945 no existe.' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_Edi_945_Fecha (ID_Edi_945, ID_Incidencia, ID_PersonaUsuario, Edi_945_Fecha_G6201, Edi_945_Fecha_G6202, Edi_945_Fecha_G6203, Edi_945_Fecha_G6204)
      VALUES (ID_Edi_945, TRIM(ID_Incidencia), ID_PersonaUsuario, Edi_945_Fecha_G6201, Edi_945_Fecha_G6202, Edi_945_Fecha_G6203, Edi_945_Fecha_G6204);
    SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_Edi_945_Fecha;
  END IF;
END //
DELIMITER ;

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Edi_945_Detalle;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Edi_945_Detalle(
  IN ID_Edi_945_Detalle INT,
  IN ID_Edi_945 INT,
  IN ID_Incidencia VARCHAR(30),
  IN ID_PersonaUsuario INT,
  IN Edi_945_Detalle_LX01 VARCHAR(100),
  IN Edi_945_Detalle_W1201 VARCHAR(100),
  IN Edi_945_Detalle_W1202 VARCHAR(100),
  IN Edi_945_Detalle_W1203 VARCHAR(100),
  IN Edi_945_Detalle_W1204 VARCHAR(100),
  IN Edi_945_Detalle_W1205 VARCHAR(100),
  IN Edi_945_Detalle_W1206 VARCHAR(100),
  IN Edi_945_Detalle_W1207 VARCHAR(100),
  IN Edi_945_Detalle_W1208 VARCHAR(100),
  IN Edi_945_Detalle_W1209 VARCHAR(100),
  IN Edi_945_Detalle_W1210 VARCHAR(100),
  IN Edi_945_Detalle_W1211 VARCHAR(100),
  IN Edi_945_Detalle_W1212 VARCHAR(100),
  IN Edi_945_Detalle_W1213 VARCHAR(100),
  IN Edi_945_Detalle_W1214 VARCHAR(100),
  IN Edi_945_Detalle_W1215 VARCHAR(100),
  IN Edi_945_Detalle_W1216 VARCHAR(100),
  IN Edi_945_Detalle_W1217 VARCHAR(100),
  IN Edi_945_Detalle_W1218 VARCHAR(100),
  IN Edi_945_Detalle_W1219 VARCHAR(100),
  IN Edi_945_Detalle_W1220 VARCHAR(100),
  IN Edi_945_Detalle_W1221 VARCHAR(100),
  IN Edi_945_Detalle_W1222 VARCHAR(100),
  IN Edi_945_Detalle_N901 VARCHAR(100),
  IN Edi_945_Detalle_N902 VARCHAR(100))
BEGIN
  IF NOT EXISTS (SELECT 1 FROM MELVIFEN_Edi_945 h WHERE h.ID_Edi_945 = ID_Edi_945) THEN
    SELECT 1 AS Error, 'La transacción Edi 945 no existe.' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_Edi_945_Detalle (ID_Edi_945, ID_Incidencia, ID_PersonaUsuario, Edi_945_Detalle_LX01, Edi_945_Detalle_W1201, Edi_945_Detalle_W1202, Edi_945_Detalle_W1203, Edi_945_Detalle_W1204, Edi_945_Detalle_W1205, Edi_945_Detalle_W1206, Edi_945_Detalle_W1207, Edi_945_Detalle_W1208, Edi_945_Detalle_W1209, Edi_945_Detalle_W1210, Edi_945_Detalle_W1211, Edi_945_Detalle_W1212, Edi_945_Detalle_W1213, Edi_945_Detalle_W1214, Edi_945_Detalle_W1215, Edi_945_Detalle_W1216, Edi_945_Detalle_W1217, Edi_945_Detalle_W1218, Edi_945_Detalle_W1219, Edi_945_Detalle_W1220, Edi_945_Detalle_W1221, Edi_945_Detalle_W1222, Edi_945_Detalle_N901, Edi_945_Detalle_N902)
      VALUES (ID_Edi_945, TRIM(ID_Incidencia), ID_PersonaUsuario, Edi_945_Detalle_LX01, Edi_945_Detalle_W1201, Edi_945_Detalle_W1202, Edi_945_Detalle_W1203, Edi_945_Detalle_W1204, Edi_945_Detalle_W1205, Edi_945_Detalle_W1206, Edi_945_Detalle_W1207, Edi_945_Detalle_W1208, Edi_945_Detalle_W1209, Edi_945_Detalle_W1210, Edi_945_Detalle_W1211, Edi_945_Detalle_W1212, Edi_945_Detalle_W1213, Edi_945_Detalle_W1214, Edi_945_Detalle_W1215, Edi_945_Detalle_W1216, Edi_945_Detalle_W1217, Edi_945_Detalle_W1218, Edi_945_Detalle_W1219, Edi_945_Detalle_W1220, Edi_945_Detalle_W1221, Edi_945_Detalle_W1222, Edi_945_Detalle_N901, Edi_945_Detalle_N902);
    SELECT 0 AS Error, '' AS ErrorDesc, LAST_INSERT_ID() AS ID_Edi_945_Detalle;
  END IF;
END //
DELIMITER ;

-- Where the 945 files go and their extension (read by clsFHL_Cat_GestionParametro).
INSERT INTO FHL_GestionParametro (Pag_Parametro, Pag_Valor, Pag_Descripcion)
  SELECT 'ID_Edi_945_RutaArchivo', 'c:\\tmp\\Edi945', 'Carpeta de los archivos Edi 945' FROM DUAL
   WHERE NOT EXISTS (SELECT 1 FROM FHL_GestionParametro WHERE Pag_Parametro = 'ID_Edi_945_RutaArchivo');
INSERT INTO FHL_GestionParametro (Pag_Parametro, Pag_Valor, Pag_Descripcion)
  SELECT 'ID_Edi_945_ExtensionArchivo', 'txt', 'Extensión de los archivos Edi 945' FROM DUAL
   WHERE NOT EXISTS (SELECT 1 FROM FHL_GestionParametro WHERE Pag_Parametro = 'ID_Edi_945_ExtensionArchivo');

-- EXECUTE Sp_MELVIFEN_CierraTicket @ID_Incidencia (after a committed 945): the ticket is closed, its open processes
-- end now (as Sp_MELVIFEN_ADS_ActualizaEstatusA with 'T'). Error 1 when it has none open (the writer ignores it).
DROP PROCEDURE IF EXISTS Sp_MELVIFEN_CierraTicket;
DELIMITER //
CREATE PROCEDURE Sp_MELVIFEN_CierraTicket(IN ID_Incidencia VARCHAR(30))
BEGIN
  CALL Sp_MELVIFEN_ADS_ActualizaEstatusA(ID_Incidencia, NULL, NULL, NULL, NULL, 'T');
END //
DELIMITER ;
