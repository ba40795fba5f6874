-- FH_BRIVOTIX's own sp_MELVIFEN_ImpSal (clsMELVIFEN_Imp_OrdenSalida.OrdenSalidaBrivotix, 29 positional values named
-- after the caller's variables; sheet columns in brackets). The delivery number po [2] makes the order, the material
-- pm [8] and its quantity cantidad [11] the line.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(IN ID_PersonaUsuario VARCHAR(50), IN in_dn VARCHAR(255), IN po VARCHAR(255), IN so VARCHAR(255),
  IN material VARCHAR(255), IN `desc` VARCHAR(255), IN matQty VARCHAR(255), IN plant VARCHAR(255), IN pm VARCHAR(100),
  IN brand VARCHAR(255), IN ADDR_PONUM_COMMENT VARCHAR(255), IN cantidad VARCHAR(50), IN cust VARCHAR(255),
  IN SHP_DIRADDR VARCHAR(255), IN SHP_STREET2 VARCHAR(255), IN SHP_STREET1 VARCHAR(255), IN SHP_ADDR VARCHAR(255),
  IN SHP_ZIP VARCHAR(255), IN SHP_CITY VARCHAR(255), IN SHP_CONTADDR VARCHAR(255), IN Z_FORDPR VARCHAR(255),
  IN Z_FORDPRD VARCHAR(255), IN FM VARCHAR(50), IN CCR VARCHAR(255), IN region VARCHAR(255), IN contacto VARCHAR(255),
  IN fechaCorte VARCHAR(50), IN LineaExcel VARCHAR(20), IN Archivo VARCHAR(255))
BEGIN
  CALL sp_MELVIFEN_ImpSal_Linea(ID_PersonaUsuario, po, `desc`, pm, cantidad, NULL, NULL, NULL, NULL, NULL, fechaCorte, fechaCorte,
    contacto, CONCAT_WS(' ', NULLIF(SHP_STREET1, ''), NULLIF(SHP_CONTADDR, ''), NULLIF(Z_FORDPR, ''), NULLIF(FM, ''),
    NULLIF(CCR, ''), NULLIF(region, '')), LineaExcel, Archivo);
END //
DELIMITER ;
