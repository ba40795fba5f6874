-- FH_HOLSTER's own sp_MELVIFEN_ImpSal (clsMELVIFEN_Imp_OrdenSalida.OrdenSalidaHolster, 41 positional values named after
-- the caller's variables; sheet columns in brackets). referencia [3] makes the order, ClaveProducto [30],
-- CantSolicitada [33] and LoteOrigen [31] its line.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(IN ID_PersonaUsuario VARCHAR(50), IN cveServiAlmacen VARCHAR(100), IN cveServiDistribuc VARCHAR(100),
  IN claveAlmacenOri VARCHAR(50), IN claveAlmacenDes VARCHAR(50), IN clienteTranspor VARCHAR(50), IN ID_EntidadorigenMov VARCHAR(50),
  IN idDireccEntregMov VARCHAR(50), IN idEntidadDestinMov VARCHAR(50), IN idDireccEntregMov2 VARCHAR(50),
  IN idDireccTransporMov VARCHAR(255), IN descripEntregTransp VARCHAR(255), IN ClaveDireccTranspor VARCHAR(255),
  IN referencia VARCHAR(255), IN cveBovedExt VARCHAR(255), IN OperadorTranspor VARCHAR(255), IN Compromiso VARCHAR(255),
  IN NombreSolicitante VARCHAR(255), IN ApMatSolicitante VARCHAR(255), IN ValorFlete VARCHAR(255), IN ValorCarga VARCHAR(255),
  IN ValorDescarga VARCHAR(255), IN Contacto VARCHAR(255), IN ValorOtro VARCHAR(255), IN FechaCompromiso VARCHAR(50),
  IN FechaCompTermin VARCHAR(50), IN Notas VARCHAR(1000), IN ClaveProducto VARCHAR(100), IN LoteOrigen VARCHAR(255),
  IN LoteDestino VARCHAR(255), IN CantSolicitada VARCHAR(50), IN Importe VARCHAR(50), IN ClaveMoneda VARCHAR(50),
  IN ReferenciaExtra VARCHAR(255), IN ReferenciaExtra2 VARCHAR(255), IN ValorSeguro VARCHAR(50), IN LineaExcel VARCHAR(20),
  IN Archivo VARCHAR(255), IN UniLugarEntrga VARCHAR(255), IN almacenCampo VARCHAR(255), IN precontadoPutaway VARCHAR(255))
BEGIN
  CALL sp_MELVIFEN_ImpSal_Linea(ID_PersonaUsuario, referencia, cveBovedExt, ClaveProducto, CantSolicitada, LoteOrigen,
    claveAlmacenOri, ID_EntidadorigenMov, idEntidadDestinMov, idDireccEntregMov2, FechaCompromiso, FechaCompTermin, Contacto,
    Notas, LineaExcel, Archivo);
END //
DELIMITER ;
