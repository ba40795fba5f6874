-- FHL_GestionParametro rows the code reads by name (Pag_Parametro = '...', ObtieneParametro("...")).
--   clsFHL_CargaObjetos (FH_Library.cs): ID_InventarioHistoricoDetalle, ID_MuestraSegundaTablaInventario,
--     ID_FiltroFechaSalida, ID_muestraCuentaSeguimineto, ID_ValidaEstatusOrdenDistribucion ('1' = on).
--   ClsUtilities.EnviaNotificacion / EnviaReporte: ID_ServidorCorreo (non-blank = mail is sent).
--   clsFHL_prc_OrdenEntrada: ID_CorreosNotificacionEntrada (mail list), ID_AlmacenNotificacionEntrada (",1,2,").
--   clsFHL_Prc_OrdenServicioVehicular: ID_CorreosNotificacionServicoVehicularInicia (sic).
--   clsFHL_Prc_OrdenSalida, clsMELVIFEN_Prc_OrdenSalida_Mobil: ID_Editar_OS_Entidad_Origen ('1' allows).
--   clsMELVIFEN_EDI_Writer.generaTxt: ID_Edi_945_RutaArchivo (folder, no trailing \), ID_Edi_945_ExtensionArchivo.
INSERT IGNORE INTO FHL_GestionParametro (Pag_Parametro, Pag_Valor, Pag_Descripcion) VALUES
  ('ID_InventarioHistoricoDetalle',        '0', 'Inventario historico dinamico (1 = si)'),
  ('ID_MuestraSegundaTablaInventario',     '0', 'Muestra la segunda tabla del inventario (1 = si)'),
  ('ID_FiltroFechaSalida',                 '1', 'Filtro por fechas en seguimiento de salidas (1 = si)'),
  ('ID_muestraCuentaSeguimineto',          '1', 'Muestra la cuenta en el seguimiento (1 = si)'),
  ('ID_ValidaEstatusOrdenDistribucion',    '1', 'Valida el estatus de la orden de distribucion (1 = si)'),
  ('ID_ServidorCorreo',                    '127.0.0.1', 'Servidor de correo (vacio = no se envia correo)'),
  ('ID_CorreosNotificacionEntrada',        'entradas@localhost', 'Correos de notificacion de entradas'),
  ('ID_AlmacenNotificacionEntrada',        ',1,2,', 'Almacenes que notifican entradas'),
  ('ID_CorreosNotificacionServicoVehicularInicia', 'servicios@localhost', 'Correos de inicio de servicio vehicular'),
  ('ID_Editar_OS_Entidad_Origen',          '1', 'Permite editar la entidad origen de la orden de salida (1 = si)'),
  ('ID_Edi_945_RutaArchivo',               'c:\\tmp\\Edi945', 'Carpeta de los archivos EDI 945'),
  ('ID_Edi_945_ExtensionArchivo',          'txt', 'Extension de los archivos EDI 945');

-- MELVIFEN_GestionParametro is FHL_GestionParametro under the program's other prefix (clsMELVIFEN_Ax_Factura reads
-- melvifen_gestionParametro): a view of the one table, so a parameter set under either name is read under both.
--   clsMELVIFEN_Ax_Factura.CopiarDocumentos_Enservidor: UbicacionDocumentosFacturacionProveedores (folder of the
--     suppliers' invoices, one sub-folder a supplier).
DROP TABLE IF EXISTS MELVIFEN_GestionParametro;           -- a table of that name from an earlier load (a view stays)
CREATE OR REPLACE VIEW MELVIFEN_GestionParametro AS SELECT p.* FROM FHL_GestionParametro p;
INSERT IGNORE INTO FHL_GestionParametro (Pag_Parametro, Pag_Valor, Pag_Descripcion) VALUES
  ('UbicacionDocumentosFacturacionProveedores', 'c:\\tmp\\FacturacionProveedores', 'Carpeta de los documentos de facturacion de proveedores');
