-- FH_LORSAVO's own sp_MELVIFEN_ImpSal (clsMELVIFEN_Imp_OrdenSalida.OrdenDeSalidaLorsaVo, 22 positional values): one
-- line a delivery, the invoice (factura) makes the order, the number of boxes its quantity, no product.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(IN ID_PersonaUsuario VARCHAR(50), IN codserv VARCHAR(100), IN cod_serv VARCHAR(100),
  IN factura VARCHAR(255), IN nOrden VARCHAR(255), IN customer VARCHAR(100), IN customer_name VARCHAR(255),
  IN cve_territorio VARCHAR(255), IN street VARCHAR(255), IN streett VARCHAR(255), IN district VARCHAR(255),
  IN zipcode VARCHAR(50), IN address_name VARCHAR(255), IN contact VARCHAR(255), IN phone VARCHAR(255), IN numCajas VARCHAR(50),
  IN fecha_entrega VARCHAR(50), IN condiciones VARCHAR(255), IN email VARCHAR(255), IN observacion VARCHAR(1000),
  IN LineaExcel VARCHAR(20), IN Archivo VARCHAR(255))
BEGIN
  CALL sp_MELVIFEN_ImpSal_Linea(ID_PersonaUsuario, factura, nOrden, NULL, numCajas, NULL, NULL, NULL, customer, NULL,
    fecha_entrega, fecha_entrega, contact, CONCAT_WS(' ', NULLIF(customer_name, ''), NULLIF(street, ''), NULLIF(district, ''),
    NULLIF(cve_territorio, ''), NULLIF(zipcode, ''), NULLIF(observacion, '')), LineaExcel, Archivo);
END //
DELIMITER ;
