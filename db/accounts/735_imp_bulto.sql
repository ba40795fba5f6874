-- Parcel import (clsMELVIFEN_Imp_Bulto.ImportarEntidadNegocioExcel): @Tipo 3 refuses a file name already imported,
-- @Tipo 1 stages one line (refused: a non-integer or non-positive parcel count, an ID_Bulto that does not exist),
-- @Tipo 2 applies the file's lines to MELVIFEN_Bulto (the line's ID_Bulto is updated, a line without one is added).

DROP PROCEDURE IF EXISTS sp_MELVIFEN_Imp_Bultos;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_Imp_Bultos(IN Tipo VARCHAR(5), IN ID_Bulto VARCHAR(20), IN ID_PersonaUsuario VARCHAR(20),
  IN Bul_Control VARCHAR(100), IN Bul_Bultos VARCHAR(30), IN NombreArchivo VARCHAR(255))
BEGIN
  IF Tipo = '3' THEN
    IF EXISTS (SELECT 1 FROM MELVIFEN_ImpBulto i WHERE i.NombreArchivo = NombreArchivo) THEN
      SELECT 1 AS Error, CONCAT('El archivo ', NombreArchivo, ' ya fue procesado anteriormente.') AS ErrorDesc;
    ELSE
      SELECT 0 AS Error, 'Archivo no procesado.' AS ErrorDesc;
    END IF;
  ELSEIF Tipo = '1' THEN
    IF NOT (TRIM(Bul_Bultos) REGEXP '^[0-9]+$') OR Bul_Bultos + 0 <= 0 THEN
      SELECT 1 AS Error, CONCAT('El numero de bultos debe ser un entero mayor a cero: ', Bul_Bultos) AS ErrorDesc;
    ELSEIF ID_Bulto IS NOT NULL AND NOT EXISTS (SELECT 1 FROM MELVIFEN_Bulto b WHERE b.ID_Bulto = ID_Bulto + 0) THEN
      SELECT 1 AS Error, CONCAT('No existe el bulto ', ID_Bulto) AS ErrorDesc;
    ELSE
      INSERT INTO MELVIFEN_ImpBulto (ID_Bulto, Bul_Control, Bul_Bultos, ID_PersonaUsuario, NombreArchivo)
      VALUES (ID_Bulto + 0, Bul_Control, Bul_Bultos + 0, ID_PersonaUsuario + 0, NombreArchivo);
      SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
    END IF;
  ELSEIF Tipo = '2' THEN
    UPDATE MELVIFEN_Bulto b JOIN MELVIFEN_ImpBulto i ON i.ID_Bulto = b.ID_Bulto
       SET b.Bul_Control = i.Bul_Control, b.Bul_Bultos = i.Bul_Bultos, b.ID_PersonaUsuario = i.ID_PersonaUsuario
     WHERE i.NombreArchivo = NombreArchivo;
    INSERT INTO MELVIFEN_Bulto (Bul_Control, Bul_Bultos, ID_PersonaUsuario)
    SELECT i.Bul_Control, i.Bul_Bultos, i.ID_PersonaUsuario FROM MELVIFEN_ImpBulto i
     WHERE i.NombreArchivo = NombreArchivo AND i.ID_Bulto IS NULL;
    UPDATE MELVIFEN_ImpBulto i SET i.ImpB_Consumo = 'Bulto registrado.' WHERE i.NombreArchivo = NombreArchivo;
    SELECT 0 AS Error, 'Se registraron los bultos.' AS ErrorDesc;
  ELSE
    SELECT 1 AS Error, 'Tipo de operacion no valido.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;
