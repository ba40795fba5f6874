-- Analysis certificates: clsMELVIFEN_Prc_CertificadoAnalisis (Prc_Clases.cs).

-- Guarda (45 positional values; the five lot flags arrive as the bare words True / False): new when ID_CertificadoAnalisis = 0 (numbered per production ticket: NoMuestreo).
-- Reads Tables[0]: Error (0 ok), ID_CertificadoAnalisis, NoMuestreo, Descripcion. A lot both accepted and rejected is refused.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CertificadoAnalisisMaquila;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CertificadoAnalisisMaquila(
  IN ID_CertificadoAnalisis INT,
  IN ID_Incidencia VARCHAR(30),
  IN ID_Producto INT,
  IN ID_PersonaUsuario INT,
  IN ID_Estatus INT,
  IN cean_Lote VARCHAR(100),
  IN cean_FechaProduccionInicial VARCHAR(40),
  IN cean_FechaProduccionFinal VARCHAR(40),
  IN cean_LineaCondicionamiento VARCHAR(200),
  IN cean_TamanoLote INT,
  IN cean_FechaControl VARCHAR(40),
  IN cean_Muestreo1 VARCHAR(200),
  IN cean_MuestreoFirmezaLote VARCHAR(200),
  IN cean_MuestreoCerradoDeEstuche VARCHAR(200),
  IN cean_MuestreoLegibilidadCodigoDeBarras VARCHAR(200),
  IN cean_MuestreoPosicionDeEtiqueta VARCHAR(200),
  IN cean_LimiteAceptacionCritico VARCHAR(200),
  IN cean_LimiteAceptacionMayor VARCHAR(200),
  IN cean_LimiteAceptacionMenor VARCHAR(200),
  IN cean_LimiteAceptacionFirmezDelLote VARCHAR(200),
  IN cean_LimiteAceptacionCerradoDeEstuche VARCHAR(200),
  IN cean_LimiteAceptacionLegibilidadCodigoDeBarras VARCHAR(200),
  IN cean_LimiteAceptacionPosicionEtiqueta VARCHAR(200),
  IN cean_LimiteAceptacionCalidadDeUso VARCHAR(200),
  IN cean_ResultadoCeroDefectos VARCHAR(200),
  IN cean_ResultadoCritico VARCHAR(200),
  IN cean_ResultadoMayor VARCHAR(200),
  IN cean_ResultadoMenor VARCHAR(200),
  IN cean_ResultadoFirmezaDelLote VARCHAR(200),
  IN cean_ResultadoCerradoEstuche VARCHAR(200),
  IN cean_ResultadoLegibilidadCodigodeBarras VARCHAR(200),
  IN cean_ResultadoPosiciondeEtiqueta VARCHAR(200),
  IN cean_ResultadoCalidadDeUso VARCHAR(200),
  IN cean_Comentarios VARCHAR(1000),
  IN cean_LoteAceptadoporCalidadFH VARCHAR(10),
  IN cean_LoteRechazadoporCalidadFH VARCHAR(10),
  IN cean_LoteAceptadoporCalidadPrivanex VARCHAR(10),
  IN cean_LoteRechazadoporCalidadPrivanex VARCHAR(10),
  IN cean_LoteRetrabajado2aInspeccion VARCHAR(10),
  IN cean_LoteAceptadoporCalidadFH_Nombre VARCHAR(200),
  IN cean_LoteRechazadoporCalidadFH_Nombre VARCHAR(200),
  IN cean_LoteAceptadoporCalidadPrivanex_Nombre VARCHAR(200),
  IN cean_LoteRechazadoporCalidadPrivanex_Nombre VARCHAR(200),
  IN cean_LoteRetrabajado2aInspeccionNombre VARCHAR(200),
  IN cean_Referencia VARCHAR(200))
BEGIN
  DECLARE vId INT DEFAULT NULLIF(ID_CertificadoAnalisis, 0);
  DECLARE vNo INT DEFAULT 1;
  IF NOT EXISTS (SELECT 1 FROM FHL_OrdenProduccion o WHERE o.ID_Incidencia = ID_Incidencia) THEN
    SELECT 1 AS Error, 'No existe la orden de producción.' AS Descripcion, 0 AS ID_CertificadoAnalisis, 0 AS NoMuestreo;
  ELSEIF (cean_LoteAceptadoporCalidadFH IN ('1', 'True') AND cean_LoteRechazadoporCalidadFH IN ('1', 'True'))
      OR (cean_LoteAceptadoporCalidadPrivanex IN ('1', 'True') AND cean_LoteRechazadoporCalidadPrivanex IN ('1', 'True')) THEN
    SELECT 2 AS Error, 'El lote no puede estar aceptado y rechazado a la vez.' AS Descripcion, 0 AS ID_CertificadoAnalisis, 0 AS NoMuestreo;
  ELSE
    IF vId IS NULL THEN
      SELECT COUNT(*) + 1 INTO vNo FROM MELVIFEN_CertificadoAnalisisMaquila c WHERE c.ID_Incidencia = ID_Incidencia;
      INSERT INTO MELVIFEN_CertificadoAnalisisMaquila (ID_Incidencia, cean_NoMuestreo) VALUES (ID_Incidencia, vNo);
      SET vId = LAST_INSERT_ID();
    END IF;
    UPDATE MELVIFEN_CertificadoAnalisisMaquila c SET
      c.ID_Incidencia = ID_Incidencia,
      c.ID_Producto = ID_Producto,
      c.ID_PersonaUsuario = ID_PersonaUsuario,
      c.ID_Estatus = ID_Estatus,
      c.cean_Lote = cean_Lote,
      c.cean_FechaProduccionInicial = fn_FHL_FechaTexto(cean_FechaProduccionInicial),
      c.cean_FechaProduccionFinal = fn_FHL_FechaTexto(cean_FechaProduccionFinal),
      c.cean_LineaCondicionamiento = cean_LineaCondicionamiento,
      c.cean_TamanoLote = cean_TamanoLote,
      c.cean_FechaControl = fn_FHL_FechaTexto(cean_FechaControl),
      c.cean_Muestreo1 = cean_Muestreo1,
      c.cean_MuestreoFirmezaLote = cean_MuestreoFirmezaLote,
      c.cean_MuestreoCerradoDeEstuche = cean_MuestreoCerradoDeEstuche,
      c.cean_MuestreoLegibilidadCodigoDeBarras = cean_MuestreoLegibilidadCodigoDeBarras,
      c.cean_MuestreoPosicionDeEtiqueta = cean_MuestreoPosicionDeEtiqueta,
      c.cean_LimiteAceptacionCritico = cean_LimiteAceptacionCritico,
      c.cean_LimiteAceptacionMayor = cean_LimiteAceptacionMayor,
      c.cean_LimiteAceptacionMenor = cean_LimiteAceptacionMenor,
      c.cean_LimiteAceptacionFirmezDelLote = cean_LimiteAceptacionFirmezDelLote,
      c.cean_LimiteAceptacionCerradoDeEstuche = cean_LimiteAceptacionCerradoDeEstuche,
      c.cean_LimiteAceptacionLegibilidadCodigoDeBarras = cean_LimiteAceptacionLegibilidadCodigoDeBarras,
      c.cean_LimiteAceptacionPosicionEtiqueta = cean_LimiteAceptacionPosicionEtiqueta,
      c.cean_LimiteAceptacionCalidadDeUso = cean_LimiteAceptacionCalidadDeUso,
      c.cean_ResultadoCeroDefectos = cean_ResultadoCeroDefectos,
      c.cean_ResultadoCritico = cean_ResultadoCritico,
      c.cean_ResultadoMayor = cean_ResultadoMayor,
      c.cean_ResultadoMenor = cean_ResultadoMenor,
      c.cean_ResultadoFirmezaDelLote = cean_ResultadoFirmezaDelLote,
      c.cean_ResultadoCerradoEstuche = cean_ResultadoCerradoEstuche,
      c.cean_ResultadoLegibilidadCodigodeBarras = cean_ResultadoLegibilidadCodigodeBarras,
      c.cean_ResultadoPosiciondeEtiqueta = cean_ResultadoPosiciondeEtiqueta,
      c.cean_ResultadoCalidadDeUso = cean_ResultadoCalidadDeUso,
      c.cean_Comentarios = cean_Comentarios,
      c.cean_LoteAceptadoporCalidadFH = (cean_LoteAceptadoporCalidadFH IN ('1', 'True')),
      c.cean_LoteRechazadoporCalidadFH = (cean_LoteRechazadoporCalidadFH IN ('1', 'True')),
      c.cean_LoteAceptadoporCalidadPrivanex = (cean_LoteAceptadoporCalidadPrivanex IN ('1', 'True')),
      c.cean_LoteRechazadoporCalidadPrivanex = (cean_LoteRechazadoporCalidadPrivanex IN ('1', 'True')),
      c.cean_LoteRetrabajado2aInspeccion = (cean_LoteRetrabajado2aInspeccion IN ('1', 'True')),
      c.cean_LoteAceptadoporCalidadFH_Nombre = cean_LoteAceptadoporCalidadFH_Nombre,
      c.cean_LoteRechazadoporCalidadFH_Nombre = cean_LoteRechazadoporCalidadFH_Nombre,
      c.cean_LoteAceptadoporCalidadPrivanex_Nombre = cean_LoteAceptadoporCalidadPrivanex_Nombre,
      c.cean_LoteRechazadoporCalidadPrivanex_Nombre = cean_LoteRechazadoporCalidadPrivanex_Nombre,
      c.cean_LoteRetrabajado2aInspeccionNombre = cean_LoteRetrabajado2aInspeccionNombre,
      c.cean_Referencia = cean_Referencia
    WHERE c.ID_CertificadoAnalisis = vId;
    SELECT 0 AS Error, 'Certificado guardado.' AS Descripcion, c.ID_CertificadoAnalisis, c.cean_NoMuestreo AS NoMuestreo
    FROM MELVIFEN_CertificadoAnalisisMaquila c WHERE c.ID_CertificadoAnalisis = vId;
  END IF;
END //
DELIMITER ;

-- Consulta: id (0 = all), from, to (registration), ticket ('' = all), status (0 = all).
DROP PROCEDURE IF EXISTS sp_MELVIFEN_CertificadoAnalisisMaquilaConsulta;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_CertificadoAnalisisMaquilaConsulta(IN ID_CertificadoAnalisis INT, IN FechaInicio VARCHAR(40), IN FechaTermino VARCHAR(40),
  IN ID_Incidencia VARCHAR(30), IN ID_Estatus INT)
BEGIN
  SELECT c.* FROM MELVIFEN_CertificadoAnalisisMaquila c
  WHERE (IFNULL(ID_CertificadoAnalisis, 0) = 0 OR c.ID_CertificadoAnalisis = ID_CertificadoAnalisis)
    AND (fn_FHL_FechaTexto(FechaInicio) IS NULL OR c.cean_FechaRegistro >= fn_FHL_FechaTexto(FechaInicio))
    AND (fn_FHL_FechaTexto(FechaTermino) IS NULL OR c.cean_FechaRegistro <= fn_FHL_FechaTexto(FechaTermino) + INTERVAL 59 SECOND)
    AND (IFNULL(ID_Incidencia, '') = '' OR c.ID_Incidencia = ID_Incidencia)
    AND (IFNULL(ID_Estatus, 0) = 0 OR c.ID_Estatus = ID_Estatus)
  ORDER BY c.ID_CertificadoAnalisis;
END //
DELIMITER ;

-- ConsultaTicketOrdenProduccion: the production order and its products.
DROP PROCEDURE IF EXISTS sp_MELVIFEN_OrdenProduccionConsultaTicket;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_OrdenProduccionConsultaTicket(IN ID_Incidencia VARCHAR(30))
BEGIN
  SELECT o.ID_OrdenProduccion, o.ID_Incidencia, o.Opr_Referencia, o.ID_Estatus, d.ID_Producto, d.Opd_Cantidad, p.Prd_ClaveProducto, p.Prd_Descripcion
  FROM FHL_OrdenProduccion o LEFT JOIN FHL_OrdenProduccionDetalle d ON d.ID_OrdenProduccion = o.ID_OrdenProduccion
  LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  WHERE o.ID_Incidencia = ID_Incidencia ORDER BY d.ID_OrdenProduccionDetalle;
END //
DELIMITER ;
