-- FH_EVRORIA's own sp_MELVIFEN_ImpSal (clsMELVIFEN_Imp_OrdenSalida.OrdenSalidaEvroria, 39 positional values, named
-- after the caller's variables; the sheet columns they carry are in brackets). Referencia [3] makes the order,
-- ClaveProducto [30], Cantidad [33] and Lote [35] its line.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImpSal;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImpSal(IN ID_PersonaUsuario VARCHAR(50), IN ImpSal_Origen VARCHAR(100), IN ImpSal_Referencia VARCHAR(100),
  IN ImpSal_FechaSolicitud VARCHAR(50) /* [6] almacen */, IN ImpSal_HoraSolicitud VARCHAR(50), IN ImpSal_ClaveAlmDestino VARCHAR(50),
  IN ImpSal_ExOrigen VARCHAR(50) /* [10] */, IN ImpSal_DirOrigen VARCHAR(50) /* [11] */, IN ImpSal_DirEntrega VARCHAR(50) /* [12] */,
  IN ImpSal_ExDestino VARCHAR(50) /* [13] */, IN ImpSal_FechaCompromisoini VARCHAR(50), IN ImpSal_FechaCompromisofin VARCHAR(50),
  IN ImpSal_Telefono VARCHAR(100), IN ImpSal_Documento VARCHAR(255) /* [3] */, IN ImpSal_NumDocumento VARCHAR(255),
  IN ImpSal_ClaveDirDestino VARCHAR(50), IN ImpSal_LineEmpaque VARCHAR(255), IN ImpSal_LinePrefijo VARCHAR(255),
  IN ImpSal_LineSubfijo VARCHAR(255), IN ImpSal_LineGrupo VARCHAR(255), IN ImpSal_LineClave VARCHAR(255), IN ImpSal_LineDesc VARCHAR(255),
  IN ImpSal_LineNKG VARCHAR(255) /* [24] contacto */, IN ImpSal_LineKG VARCHAR(255), IN ImpSal_LineTipoEmpaque VARCHAR(50) /* [26] */,
  IN ImpSal_LineUdmEmpaque VARCHAR(50) /* [27] */, IN ImpSal_LineCantEmpaque VARCHAR(255), IN ImpSal_LineCantidad VARCHAR(255),
  IN ImpSal_LineUdmCantidad VARCHAR(100) /* [30] */, IN ImpSal_Cajas VARCHAR(255), IN ImpSal_Tarimas VARCHAR(255),
  IN ImpSal_Piezas VARCHAR(50) /* [33] */, IN ImpSal_Lote VARCHAR(255), IN ImpSal_Consumo VARCHAR(255) /* [35] */,
  IN ImpSal_Comentario VARCHAR(1000), IN ImpSal_ObservacionH VARCHAR(1000), IN ImpSal_ObservacionH2 VARCHAR(1000),
  IN LineaExcel VARCHAR(20), IN Archivo VARCHAR(255))
BEGIN
  CALL sp_MELVIFEN_ImpSal_Linea(ID_PersonaUsuario, ImpSal_Documento, ImpSal_NumDocumento, ImpSal_LineUdmCantidad, ImpSal_Piezas,
    ImpSal_Consumo, ImpSal_FechaSolicitud, ImpSal_ExOrigen, ImpSal_DirEntrega, ImpSal_ExDestino, ImpSal_LineTipoEmpaque,
    ImpSal_LineUdmEmpaque, ImpSal_LineNKG, ImpSal_Comentario, LineaExcel, Archivo);
  UPDATE MELVIFEN_ImportacionSal SET ID_EntidadNegocioDireccionOrigen = NULLIF(ImpSal_DirOrigen, '')
    WHERE ImpSal_Archivo = Archivo AND ImpSal_LineaExcel = LineaExcel;
END //
DELIMITER ;
