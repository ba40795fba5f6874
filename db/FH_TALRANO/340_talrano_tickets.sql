-- TalraNo tickets (FH_TALRANO): the ticket editor MELVIFEN_Prc_OrdenSalidaCabEditEsTalraNo through
-- Wms_Classes.clsFHL_Prc_OrdenSalida_Mobil_TalraNo. A ticket is an outbound order (FHL_OrdenSalida)
-- with its lines (FHL_OrdenSalidaDetalle); it is captured in status 1 and sent to production (status 2).
-- The combos' first row is the "-1" placeholder the page tests for (a single choice is then row 1).

-- Columns the tickets need on the shared tables (db/accounts/tables/).
ALTER TABLE FHL_OrdenSalida
  ADD COLUMN IF NOT EXISTS ID_TipoServicioDistribucion INT NULL,
  ADD COLUMN IF NOT EXISTS Osa_Bultos INT NULL;
ALTER TABLE FHL_OrdenSalidaDetalle
  ADD COLUMN IF NOT EXISTS Osd_Lote  VARCHAR(100) NULL,
  ADD COLUMN IF NOT EXISTS Osd_Serie VARCHAR(100) NULL;
-- The shipping types are the catalog's table (MELVIFEN_TipoServicioDistribucion); this only stands in
-- when this script runs without it.
CREATE TABLE IF NOT EXISTS MELVIFEN_TipoServicioDistribucion (ID_TipoServicioDistribucion INT AUTO_INCREMENT PRIMARY KEY);
ALTER TABLE MELVIFEN_TipoServicioDistribucion
  ADD COLUMN IF NOT EXISTS Tsd_Descripcion VARCHAR(150) NOT NULL DEFAULT '',
  ADD COLUMN IF NOT EXISTS ID_Estatus INT NOT NULL DEFAULT 1;

-- Seed: the ticket statuses (type 2), a shipping type (the page preselects 1), a warehouse with stock
-- of two products, a store with an address, the e-mail recipients and the account's accounting key
-- (the QR acknowledgement's text).
INSERT IGNORE INTO MELVIFEN_Estatus (ID_Estatus, Est_Nombre, ID_EstatusTipo) VALUES (1, 'Capturado', 2), (2, 'En Produccion', 2);
INSERT IGNORE INTO MELVIFEN_TipoServicioDistribucion (ID_TipoServicioDistribucion, Tsd_Descripcion) VALUES (1, 'Estandar');
INSERT IGNORE INTO FHL_Almacen (ID_Almacen, Alm_Clave, Alm_Descripcion) VALUES (1, 'GEN', 'ALMACEN GENERAL');
INSERT IGNORE INTO FHL_Producto (ID_Producto, Prd_ClaveProducto, Prd_Descripcion) VALUES (1, 'P-0001', 'Producto uno'), (2, 'P-0002', 'Producto dos');
INSERT INTO FHL_Inventario (ID_Almacen, ID_Producto, Inv_Lote, Inv_Cantidad)
SELECT 1, p.ID_Producto, 'L-01', 100 FROM FHL_Producto p
WHERE p.ID_Producto IN (1, 2) AND NOT EXISTS (SELECT 1 FROM FHL_Inventario i WHERE i.ID_Almacen = 1 AND i.ID_Producto = p.ID_Producto);
-- (entities and addresses are shared with the other entity names, db/accounts/015: no fixed ids)
INSERT INTO FHL_EntidadNegocio (Ene_RazonSocial)
SELECT 'TIENDA CENTRO' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM FHL_EntidadNegocio e WHERE e.Ene_RazonSocial = 'TIENDA CENTRO');
INSERT INTO FHL_EntidadNegocioDireccion (ID_EntidadNegocio, End_Calle, End_contacto)
SELECT e.ID_EntidadNegocio, 'Av. Juarez 10', 'Gerente' FROM FHL_EntidadNegocio e WHERE e.Ene_RazonSocial = 'TIENDA CENTRO'
  AND NOT EXISTS (SELECT 1 FROM FHL_EntidadNegocioDireccion d WHERE d.ID_EntidadNegocio = e.ID_EntidadNegocio) ORDER BY e.ID_EntidadNegocio LIMIT 1;
INSERT IGNORE INTO FHL_GestionParametro (Pag_Parametro, Pag_Valor, Pag_Descripcion) VALUES
  ('CorreoTicketMobil', 'produccion@talrano.example', 'Recipients of the internal ticket e-mail'),
  ('CorreoTicketMobilCopia', '', 'Copy of the internal ticket e-mail'),
  ('CorreoTicketMobilCliente', 'cliente@talrano.example', 'Recipients of the client ticket e-mail');
-- A pickup procedure: with it, the page's product search asks for the package count instead.
INSERT INTO FH_ADS.FHL_Procedimiento (Pro_Nombre, Pro_Tipo)
SELECT 'Recolección', 'S' FROM DUAL WHERE NOT EXISTS (SELECT 1 FROM FH_ADS.FHL_Procedimiento p WHERE p.Pro_Nombre = 'Recolección');
UPDATE FH_ADS.FHL_PersonaEntidad SET ID_AxClienteContable = 'C-TALRANO'
WHERE Pem_BaseDatos = 'FH_TALRANO' AND ID_AxClienteContable IS NULL;

-- Exec sp_FHL_ValidaUsuarioCliente_Mobil <ID_PersonaUsuario>: the accounts the user holds a role in.
DROP PROCEDURE IF EXISTS sp_FHL_ValidaUsuarioCliente_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_ValidaUsuarioCliente_Mobil(IN ID_PersonaUsuario INT)
BEGIN
  SELECT -1 AS ID_PersonaEntidad, 'Seleccione' AS Pem_Alias
  UNION ALL
  SELECT pe.ID_PersonaEntidad, pe.Pem_Alias FROM FH_ADS.FHL_PersonaEntidad pe
  WHERE pe.ID_Estatus = 1 AND pe.ID_PersonaEntidad IN
        (SELECT pr.ID_PersonaEntidad FROM MELVIFEN_PersonaRoll pr WHERE pr.ID_Persona = ID_PersonaUsuario);
END //
DELIMITER ;

-- Exec sp_FHL_ConsultaCatAlmacen_Mobil '<ID_PersonaEntidad>': the account's active warehouses.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatAlmacen_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatAlmacen_Mobil(IN ID_PersonaEntidad VARCHAR(20))
BEGIN
  SELECT -1 AS ID_Almacen, 'Seleccione' AS Alm_Descripcion
  UNION ALL
  SELECT a.ID_Almacen, a.Alm_Descripcion FROM FHL_Almacen a WHERE a.ID_Estatus = 1;
END //
DELIMITER ;

-- Exec sp_FHL_ConsultaCatCliente_Mobil @ID_PersonaEntidad, @Id_EntidadNegocio ('0' = all),
-- @Referencia (a part of the store's name; '' = all), @ID_PersonaUsuario: the stores.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatCliente_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatCliente_Mobil(IN ID_PersonaEntidad VARCHAR(20), IN Id_EntidadNegocio VARCHAR(20),
  IN Referencia VARCHAR(250), IN ID_PersonaUsuario INT)
BEGIN
  SELECT -1 AS ID_EntidadNegocio, 'Seleccione' AS Razon_Social
  UNION ALL
  SELECT e.ID_EntidadNegocio, e.Ene_RazonSocial FROM FHL_EntidadNegocio e
  WHERE e.ID_Estatus = 1
    AND (IFNULL(Id_EntidadNegocio, '') IN ('', '0') OR e.ID_EntidadNegocio = Id_EntidadNegocio)
    AND (IFNULL(TRIM(Referencia), '') = '' OR e.Ene_RazonSocial LIKE CONCAT('%', TRIM(Referencia), '%'));
END //
DELIMITER ;

-- [sp_FHL_ConsultaCatEstatus] <tipo>, '<ID_Estatus>' (-88888 = all), '<nombre>' (positional):
-- the statuses of a type (2 = tickets).
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatEstatus;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatEstatus(IN Tipo INT, IN ID_Estatus VARCHAR(20), IN Est_Nombre VARCHAR(100))
BEGIN
  SELECT e.ID_Estatus AS id_Estatus, e.Est_Nombre AS est_Nombre FROM MELVIFEN_Estatus e
  WHERE e.ID_EstatusTipo = Tipo
    AND (IFNULL(ID_Estatus, '') IN ('', '-88888') OR e.ID_Estatus = ID_Estatus)
    AND (IFNULL(Est_Nombre, '') = '' OR e.Est_Nombre LIKE CONCAT('%', Est_Nombre, '%'))
  ORDER BY e.ID_Estatus;
END //
DELIMITER ;

-- EXEC [sp_FHL_ConsultaCatTipoServicioDistribucion_Mobil]: the shipping types.
DROP PROCEDURE IF EXISTS sp_FHL_ConsultaCatTipoServicioDistribucion_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_ConsultaCatTipoServicioDistribucion_Mobil()
BEGIN
  SELECT t.ID_TipoServicioDistribucion, t.Tsd_Descripcion AS DescripcionServ
  FROM MELVIFEN_TipoServicioDistribucion t WHERE t.ID_Estatus = 1 ORDER BY t.ID_TipoServicioDistribucion;
END //
DELIMITER ;

-- [sp_FHL_OrdenSalidaCab_Mobil] @ID_Incidencia ('' = new ticket), @ID_PersonaEntidad, @ID_PersonaUsuario,
-- @ID_ProcedimientoAlmacen, @ID_EntidadNegocioClienteDestino, @ID_EntidadNegocioClienteDestinoDireccion,
-- @ID_Estatus, @ID_Almacen, @Osa_Referencia, @Osa_Observaciones, @Osa_FechaCompromisoInicio,
-- @Osa_FechaCompromisoTermino ('yyyyMMdd HH:mm'), @Osa_Area, @Osa_ContactoArea,
-- @ID_TipoServicioDistribucion, @osa_bultos: creates or updates a ticket. The page reads Error,
-- ErrorDes and ID_Incidencia. A new ticket is also registered as an incidence (FH_DISTRIBUCION).
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaCab_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaCab_Mobil(IN ID_Incidencia VARCHAR(30), IN ID_PersonaEntidad VARCHAR(20),
  IN ID_PersonaUsuario INT, IN ID_ProcedimientoAlmacen VARCHAR(20), IN ID_EntidadNegocioClienteDestino VARCHAR(20),
  IN ID_EntidadNegocioClienteDestinoDireccion VARCHAR(20), IN ID_Estatus INT, IN ID_Almacen VARCHAR(20),
  IN Osa_Referencia VARCHAR(100), IN Osa_Observaciones VARCHAR(1000), IN Osa_FechaCompromisoInicio VARCHAR(30),
  IN Osa_FechaCompromisoTermino VARCHAR(30), IN Osa_Area VARCHAR(100), IN Osa_ContactoArea VARCHAR(100),
  IN ID_TipoServicioDistribucion VARCHAR(20), IN osa_bultos VARCHAR(20))
BEGIN
  DECLARE vTicket VARCHAR(30) DEFAULT NULLIF(TRIM(ID_Incidencia), '');
  DECLARE vId INT;
  DECLARE vEst INT;
  DECLARE vFin DATETIME DEFAULT STR_TO_DATE(NULLIF(TRIM(Osa_FechaCompromisoTermino), ''), '%Y%m%d %H:%i');
  IF IFNULL(TRIM(Osa_Referencia), '') = '' THEN
    SELECT 1 AS Error, 'Es necesario ingresar una referencia.' AS ErrorDes, 'Es necesario ingresar una referencia.' AS ErrorDesc, ID_Incidencia;
  ELSEIF vTicket IS NULL AND EXISTS (SELECT 1 FROM FHL_OrdenSalida o WHERE o.Osa_Referencia = TRIM(Osa_Referencia)) THEN
    SELECT 2 AS Error, 'La referencia ya existe en otro ticket.' AS ErrorDes, 'La referencia ya existe en otro ticket.' AS ErrorDesc, ID_Incidencia;
  ELSE
    IF vTicket IS NOT NULL THEN
      SELECT o.ID_OrdenSalida, o.ID_Estatus INTO vId, vEst FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = vTicket;
    END IF;
    IF vTicket IS NOT NULL AND vId IS NULL THEN
      SELECT 3 AS Error, 'No existe el ticket.' AS ErrorDes, 'No existe el ticket.' AS ErrorDesc, vTicket AS ID_Incidencia;
    ELSEIF vTicket IS NOT NULL AND vEst <> 1 THEN
      SELECT 4 AS Error, 'El ticket ya fue enviado a produccion.' AS ErrorDes, 'El ticket ya fue enviado a produccion.' AS ErrorDesc, vTicket AS ID_Incidencia;
    ELSE
      IF vTicket IS NULL THEN
        INSERT INTO FHL_OrdenSalida (ID_Incidencia) VALUES (CONCAT('TMP', UUID_SHORT()));
        SET vId = LAST_INSERT_ID();
        SET vTicket = fn_FHL_TicketSalida(ID_PersonaEntidad, vId);
        UPDATE FHL_OrdenSalida o SET o.ID_Incidencia = vTicket, o.ID_Estatus = 1 WHERE o.ID_OrdenSalida = vId;
        INSERT IGNORE INTO FH_DISTRIBUCION.MELVIFEN_Incidencia (ID_Incidencia, ID_PersonaEntidad) VALUES (vTicket, ID_PersonaEntidad);
      END IF;
      UPDATE FHL_OrdenSalida o SET
        o.ID_PersonaEntidad = ID_PersonaEntidad, o.ID_PersonaUsuario = ID_PersonaUsuario,
        o.ID_ProcedimientoAlmacen = ID_ProcedimientoAlmacen,
        o.ID_EntidadNegocioClienteDestino = ID_EntidadNegocioClienteDestino,
        o.ID_EntidadNegocioDireccionDestino = ID_EntidadNegocioClienteDestinoDireccion,
        o.ID_Almacen = ID_Almacen, o.Osa_Referencia = TRIM(Osa_Referencia), o.Osa_Observaciones = Osa_Observaciones,
        o.Osa_FechaCompromisoInicio = STR_TO_DATE(NULLIF(TRIM(Osa_FechaCompromisoInicio), ''), '%Y%m%d %H:%i'),
        o.Osa_FechaCompromisoTermino = vFin, o.Osa_Area = Osa_Area, o.Osa_AreaContacto = Osa_ContactoArea,
        o.ID_TipoServicioDistribucion = ID_TipoServicioDistribucion, o.Osa_Bultos = IFNULL(NULLIF(TRIM(osa_bultos), ''), 0)
      WHERE o.ID_OrdenSalida = vId;
      SELECT 0 AS Error, '' AS ErrorDes, '' AS ErrorDesc, vTicket AS ID_Incidencia;
    END IF;
  END IF;
END //
DELIMITER ;

-- Exec sp_FHL_InfoOrdenSalida_Mobil @Id_Incidencia: the ticket, one row a line (a ticket without lines
-- gives one row): the line's columns first (a click on a row of the page's grid picks the line and its
-- product), then the header's, which repeat; Bultos (the pickup package count) is on the first row only,
-- so the page's sum over the rows is the ticket's count.
DROP PROCEDURE IF EXISTS sp_FHL_InfoOrdenSalida_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_InfoOrdenSalida_Mobil(IN Id_Incidencia VARCHAR(30))
BEGIN
  SELECT d.ID_OrdenSalidaDetalle, d.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion, CAST(d.Osd_Cantidad AS SIGNED) AS Piezas, d.Osd_Lote AS Factura,
         o.ID_Incidencia, o.Osa_Referencia AS Referencia, o.ID_PersonaEntidad, o.ID_Almacen, o.ID_Estatus AS Id_Estatus,
         o.ID_ProcedimientoAlmacen, o.ID_TipoServicioDistribucion AS Id_TipoServDis,
         o.ID_EntidadNegocioClienteDestino, o.ID_EntidadNegocioDireccionDestino,
         o.Osa_AreaContacto AS AreaContacto, o.Osa_Observaciones AS Observaciones,
         o.Osa_FechaCompromisoTermino AS FechaComTermino, DATE_FORMAT(o.Osa_FechaCompromisoTermino, '%H:%i') AS HoraComTermino,
         IF(ROW_NUMBER() OVER (ORDER BY d.ID_OrdenSalidaDetalle) = 1, IFNULL(o.Osa_Bultos, 0), 0) AS Bultos
  FROM FHL_OrdenSalida o
  LEFT JOIN FHL_OrdenSalidaDetalle d ON d.ID_OrdenSalida = o.ID_OrdenSalida
  LEFT JOIN FHL_Producto p ON p.ID_Producto = d.ID_Producto
  WHERE o.ID_Incidencia = TRIM(Id_Incidencia)
  ORDER BY d.ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- [sp_FHL_ProductoDisponibleAgrupado_Mobil] @Id_PersonaEntidad, @Id_Almacen, @Id_EntidadNegocio, @Id_Incidencia:
-- the warehouse's stock by product, less what the open tickets already ask for.
DROP PROCEDURE IF EXISTS sp_FHL_ProductoDisponibleAgrupado_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProductoDisponibleAgrupado_Mobil(IN Id_PersonaEntidad VARCHAR(20), IN Id_Almacen VARCHAR(20),
  IN Id_EntidadNegocio VARCHAR(20), IN Id_Incidencia VARCHAR(30))
BEGIN
  SELECT i.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion,
         CAST(SUM(i.Inv_Cantidad) - IFNULL((SELECT SUM(d.Osd_Cantidad) FROM FHL_OrdenSalidaDetalle d
                JOIN FHL_OrdenSalida o ON o.ID_OrdenSalida = d.ID_OrdenSalida
                WHERE d.ID_Producto = i.ID_Producto AND o.ID_Almacen = i.ID_Almacen AND o.ID_Estatus = 1), 0) AS SIGNED) AS Disponible
  FROM FHL_Inventario i JOIN FHL_Producto p ON p.ID_Producto = i.ID_Producto
  WHERE i.ID_Almacen = Id_Almacen AND p.ID_Estatus = 1
  GROUP BY i.ID_Almacen, i.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion
  HAVING Disponible > 0
  ORDER BY p.Prd_ClaveProducto;
END //
DELIMITER ;

-- [sp_FHL_ProductoDisponibleAgrupado_MobilConsultaInventario] @ID_PersonaUsuario: the stock of every
-- warehouse by product.
DROP PROCEDURE IF EXISTS sp_FHL_ProductoDisponibleAgrupado_MobilConsultaInventario;
DELIMITER //
CREATE PROCEDURE sp_FHL_ProductoDisponibleAgrupado_MobilConsultaInventario(IN ID_PersonaUsuario INT)
BEGIN
  SELECT a.Alm_Descripcion AS Almacen, p.Prd_ClaveProducto, p.Prd_Descripcion, CAST(SUM(i.Inv_Cantidad) AS SIGNED) AS Existencia
  FROM FHL_Inventario i JOIN FHL_Producto p ON p.ID_Producto = i.ID_Producto
  LEFT JOIN FHL_Almacen a ON a.ID_Almacen = i.ID_Almacen
  GROUP BY i.ID_Almacen, a.Alm_Descripcion, p.ID_Producto, p.Prd_ClaveProducto, p.Prd_Descripcion
  HAVING Existencia > 0
  ORDER BY a.Alm_Descripcion, p.Prd_ClaveProducto;
END //
DELIMITER ;

-- Exec sp_FHL_OrdenSalidaDet_Mobil @Id_Incidencia, @ID_OrdenSalidaDetalle (0 = new line), @ID_PersonaUsuario,
-- @ID_Producto, @Osd_Cantidad, @Osd_Lote, @Osd_Serie (the invoice): adds a line to a captured ticket.
DROP PROCEDURE IF EXISTS sp_FHL_OrdenSalidaDet_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_OrdenSalidaDet_Mobil(IN Id_Incidencia VARCHAR(30), IN ID_OrdenSalidaDetalle INT,
  IN ID_PersonaUsuario INT, IN ID_Producto INT, IN Osd_Cantidad INT, IN Osd_Lote VARCHAR(100), IN Osd_Serie VARCHAR(100))
BEGIN
  DECLARE vId INT;
  DECLARE vEst INT;
  SELECT o.ID_OrdenSalida, o.ID_Estatus INTO vId, vEst FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = TRIM(Id_Incidencia);
  IF vId IS NULL THEN
    SELECT 1 AS Error, 'No existe el ticket.' AS ErrorDesc;
  ELSEIF vEst <> 1 THEN
    SELECT 2 AS Error, 'El ticket ya fue enviado a produccion.' AS ErrorDesc;
  ELSEIF NOT EXISTS (SELECT 1 FROM FHL_Producto p WHERE p.ID_Producto = ID_Producto) THEN
    SELECT 3 AS Error, 'No existe el producto.' AS ErrorDesc;
  ELSEIF IFNULL(Osd_Cantidad, 0) <= 0 THEN
    SELECT 4 AS Error, 'La cantidad debe ser mayor a cero.' AS ErrorDesc;
  ELSE
    INSERT INTO FHL_OrdenSalidaDetalle (ID_OrdenSalida, ID_Incidencia, ID_Producto, ID_PersonaUsuario, Osd_Cantidad, Osd_Lote, Osd_Serie)
    VALUES (vId, TRIM(Id_Incidencia), ID_Producto, ID_PersonaUsuario, Osd_Cantidad, Osd_Lote, Osd_Serie);
    SELECT 0 AS Error, 'Datos Guardados.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Exec sp_FHL_EliminaDetalleMobil @Id_Incidencia, @ID_OrdenSalidaDetalleMob, @Id_PersonaUsuario:
-- deletes a line of a captured ticket.
DROP PROCEDURE IF EXISTS sp_FHL_EliminaDetalleMobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_EliminaDetalleMobil(IN Id_Incidencia VARCHAR(30), IN ID_OrdenSalidaDetalleMob INT, IN Id_PersonaUsuario INT)
BEGIN
  DECLARE vEst INT;
  SELECT o.ID_Estatus INTO vEst FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = TRIM(Id_Incidencia);
  IF vEst IS NULL THEN
    SELECT 1 AS Error, 'No existe el ticket.' AS ErrorDesc;
  ELSEIF vEst <> 1 THEN
    SELECT 2 AS Error, 'El ticket ya fue enviado a produccion.' AS ErrorDesc;
  ELSEIF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalidaDetalle d WHERE d.ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalleMob AND d.ID_Incidencia = TRIM(Id_Incidencia)) THEN
    SELECT 3 AS Error, 'No existe la partida en el ticket.' AS ErrorDesc;
  ELSE
    DELETE FROM FHL_OrdenSalidaDetalle WHERE ID_OrdenSalidaDetalle = ID_OrdenSalidaDetalleMob AND ID_Incidencia = TRIM(Id_Incidencia);
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Exec sp_FHL_EnviaOrdenSalidaMobil @Id_Incidencia, @ID_PersonaUsuario: sends a captured ticket with
-- lines to production (status 2).
DROP PROCEDURE IF EXISTS sp_FHL_EnviaOrdenSalidaMobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_EnviaOrdenSalidaMobil(IN Id_Incidencia VARCHAR(30), IN ID_PersonaUsuario INT)
BEGIN
  DECLARE vId INT;
  DECLARE vEst INT;
  SELECT o.ID_OrdenSalida, o.ID_Estatus INTO vId, vEst FROM FHL_OrdenSalida o WHERE o.ID_Incidencia = TRIM(Id_Incidencia);
  IF vId IS NULL THEN
    SELECT 1 AS Error, 'No existe el ticket.' AS ErrorDesc;
  ELSEIF vEst <> 1 THEN
    SELECT 2 AS Error, 'El ticket ya fue enviado a produccion.' AS ErrorDesc;
  ELSEIF NOT EXISTS (SELECT 1 FROM FHL_OrdenSalidaDetalle d WHERE d.ID_OrdenSalida = vId) THEN
    SELECT 3 AS Error, 'El ticket no tiene partidas.' AS ErrorDesc;
  ELSE
    UPDATE FHL_OrdenSalida o SET o.ID_Estatus = 2, o.Osa_FechaAfectacion = NOW() WHERE o.ID_OrdenSalida = vId;
    SELECT 0 AS Error, '' AS ErrorDesc;
  END IF;
END //
DELIMITER ;

-- Exec sp_FHL_InfoOrdenSalidaGenerada_Mobil @Id_Incidencia: the internal e-mail of a ticket sent to
-- production (recipients from the parameters CorreoTicketMobil / CorreoTicketMobilCopia); the picking
-- list goes with it. DebeEnviarListaSurtido is 'True'/'False' (the page bool.Parses it).
DROP PROCEDURE IF EXISTS sp_FHL_InfoOrdenSalidaGenerada_Mobil;
DELIMITER //
CREATE PROCEDURE sp_FHL_InfoOrdenSalidaGenerada_Mobil(IN Id_Incidencia VARCHAR(30))
BEGIN
  SELECT CONCAT('Ticket ', o.ID_Incidencia, ' enviado a produccion') AS Asunto,
         CONCAT('El ticket ', o.ID_Incidencia, ' (referencia ', IFNULL(o.Osa_Referencia, ''), ') para ', IFNULL(e.Ene_RazonSocial, ''),
                ', ', IFNULL(d.End_Calle, ''), ', con ', (SELECT COUNT(*) FROM FHL_OrdenSalidaDetalle x WHERE x.ID_OrdenSalida = o.ID_OrdenSalida),
                ' partida(s) y ', IFNULL(o.Osa_Bultos, 0), ' bulto(s), compromiso ', DATE_FORMAT(o.Osa_FechaCompromisoTermino, '%d/%m/%Y %H:%i'),
                ', fue enviado a produccion.') AS CuerpoCorreo,
         (SELECT g.Pag_Valor FROM FHL_GestionParametro g WHERE g.Pag_Parametro = 'CorreoTicketMobil') AS Destinatarios,
         IFNULL((SELECT g.Pag_Valor FROM FHL_GestionParametro g WHERE g.Pag_Parametro = 'CorreoTicketMobilCopia'), '') AS Copia,
         IFNULL(a.Alm_Descripcion, '') AS Almacen, 'True' AS DebeEnviarListaSurtido
  FROM FHL_OrdenSalida o
  LEFT JOIN FHL_EntidadNegocio e ON e.ID_EntidadNegocio = o.ID_EntidadNegocioClienteDestino
  LEFT JOIN FHL_EntidadNegocioDireccion d ON d.ID_EntidadNegocioDireccion = o.ID_EntidadNegocioDireccionDestino
  LEFT JOIN FHL_Almacen a ON a.ID_Almacen = o.ID_Almacen
  WHERE o.ID_Incidencia = TRIM(Id_Incidencia);
END //
DELIMITER ;

-- Exec sp_FHL_InfoOrdenSalidaGenerada_Mobil_Cliente @Id_Incidencia: the client's e-mail of the same
-- ticket (recipients from CorreoTicketMobilCliente), with the picking list too.
DROP PROCEDURE IF EXISTS sp_FHL_InfoOrdenSalidaGenerada_Mobil_Cliente;
DELIMITER //
CREATE PROCEDURE sp_FHL_InfoOrdenSalidaGenerada_Mobil_Cliente(IN Id_Incidencia VARCHAR(30))
BEGIN
  SELECT CONCAT('Su ticket ', o.ID_Incidencia, ' fue recibido') AS Asunto,
         CONCAT('Su ticket ', o.ID_Incidencia, ' (referencia ', IFNULL(o.Osa_Referencia, ''), ') fue recibido y enviado a produccion.') AS CuerpoCorreo,
         (SELECT g.Pag_Valor FROM FHL_GestionParametro g WHERE g.Pag_Parametro = 'CorreoTicketMobilCliente') AS Destinatarios,
         '' AS Copia, IFNULL(a.Alm_Descripcion, '') AS Almacen, 'True' AS DebeEnviarListaSurtido
  FROM FHL_OrdenSalida o
  LEFT JOIN FHL_Almacen a ON a.ID_Almacen = o.ID_Almacen
  WHERE o.ID_Incidencia = TRIM(Id_Incidencia);
END //
DELIMITER ;

-- sp_listaSurtidoPrueba_09Oct2020 '<ticket>' (positional): the picking list of a ticket, one row a line,
-- for clsMELVIFEN_Reportes.PackigList (header cells from the first row, the lines as the band "Lista").
DROP PROCEDURE IF EXISTS sp_listaSurtidoPrueba_09Oct2020;
DELIMITER //
CREATE PROCEDURE sp_listaSurtidoPrueba_09Oct2020(IN Ticket VARCHAR(30))
BEGIN
  SELECT o.ID_Incidencia, o.ID_Incidencia AS Ticket, IFNULL(a.Alm_Descripcion, '') AS Almacen,
         IFNULL(pe.Pem_Alias, '') AS CuentaAlmacen, IFNULL(e.Ene_RazonSocial, '') AS Cliente,
         CONCAT(IFNULL(e.Ene_RazonSocial, ''), ' ', IFNULL(d.End_Calle, '')) AS Destino,
         IFNULL(o.Osa_Referencia, '') AS ReferenciaPedido, IFNULL(o.Osa_Referencia, '') AS Identificador,
         IFNULL(d.End_Ciudad, '') AS Ciu_Descripcion, '' AS Zon_Descripcion,
         p.Prd_ClaveProducto, p.Prd_Descripcion, CAST(x.Osd_Cantidad AS SIGNED) AS Cantidad, IFNULL(x.Osd_Lote, '') AS Lote
  FROM FHL_OrdenSalida o
  JOIN FHL_OrdenSalidaDetalle x ON x.ID_OrdenSalida = o.ID_OrdenSalida
  JOIN FHL_Producto p ON p.ID_Producto = x.ID_Producto
  LEFT JOIN FHL_Almacen a ON a.ID_Almacen = o.ID_Almacen
  LEFT JOIN FHL_EntidadNegocio e ON e.ID_EntidadNegocio = o.ID_EntidadNegocioClienteDestino
  LEFT JOIN FHL_EntidadNegocioDireccion d ON d.ID_EntidadNegocioDireccion = o.ID_EntidadNegocioDireccionDestino
  LEFT JOIN FH_ADS.FHL_PersonaEntidad pe ON pe.ID_PersonaEntidad = o.ID_PersonaEntidad
  WHERE o.ID_Incidencia = TRIM(Ticket)
  ORDER BY x.ID_OrdenSalidaDetalle;
END //
DELIMITER ;

-- EXEC p_GFH_OrdenSalidaMobil_ConsultaInfoBulto @Id_Incidencia (TotalesPorTicket): the ticket's totals, one row:
-- its pieces (the lines' quantities) and its packages (Osa_Bultos).
DROP PROCEDURE IF EXISTS p_GFH_OrdenSalidaMobil_ConsultaInfoBulto;
DELIMITER //
CREATE PROCEDURE p_GFH_OrdenSalidaMobil_ConsultaInfoBulto(IN Id_Incidencia VARCHAR(30))
BEGIN
  SELECT o.ID_Incidencia, COUNT(d.ID_OrdenSalidaDetalle) AS Partidas, CAST(IFNULL(SUM(d.Osd_Cantidad), 0) AS SIGNED) AS Piezas,
         IFNULL(o.Osa_Bultos, 0) AS Bultos
  FROM FHL_OrdenSalida o LEFT JOIN FHL_OrdenSalidaDetalle d ON d.ID_OrdenSalida = o.ID_OrdenSalida
  WHERE o.ID_Incidencia = TRIM(Id_Incidencia) GROUP BY o.ID_OrdenSalida;
END //
DELIMITER ;
