-- FH_ORDENSALIDA's own sp_MELVIFEN_ImpSal (clsMELVIFEN_Imp_OrdenSalida.OrdenSalida, 30 positional values): the order
-- number makes the order, item number and quantity its line.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(IN ID_PersonaUsuario VARCHAR(50), IN cod_serv VARCHAR(100), IN tipo_servicio VARCHAR(100),
  IN factura VARCHAR(255), IN nOrden VARCHAR(255), IN customer VARCHAR(100), IN customer_name VARCHAR(255), IN city VARCHAR(255),
  IN street VARCHAR(255), IN streett VARCHAR(255), IN district VARCHAR(255), IN zipcode VARCHAR(50), IN address_id VARCHAR(50),
  IN address_name VARCHAR(255), IN contact VARCHAR(255), IN phone VARCHAR(255), IN email VARCHAR(255), IN fecha_entrega VARCHAR(50),
  IN order_type VARCHAR(100), IN order_number VARCHAR(255), IN item_number VARCHAR(100), IN item_id VARCHAR(100),
  IN quantity VARCHAR(50), IN prod_price VARCHAR(50), IN item VARCHAR(255), IN condiciones VARCHAR(255),
  IN observacion VARCHAR(1000), IN order_subtype VARCHAR(100), IN LineaExcel VARCHAR(20), IN Archivo VARCHAR(255))
BEGIN
  CALL sp_MELVIFEN_ImpSal_Linea(ID_PersonaUsuario, order_number, nOrden, item_number, quantity, NULL, NULL, NULL, customer,
    address_id, fecha_entrega, fecha_entrega, contact, CONCAT_WS(' ', NULLIF(customer_name, ''), NULLIF(street, ''),
    NULLIF(district, ''), NULLIF(city, ''), NULLIF(zipcode, ''), NULLIF(observacion, '')), LineaExcel, Archivo);
END //
DELIMITER ;
