-- Staged lines of the fuel-card statement import (clsMELVIFEN_Imp_ValeCombustible, FH_DISTRIBUCION), one per sheet line.
CREATE TABLE IF NOT EXISTS MELVIFEN_ImportacionValeCombustible (
  ID_ImportacionValeCombustible INT AUTO_INCREMENT PRIMARY KEY,
  Ivc_ID_Grupo_Region INT NULL, Ivc_Grupo_Region VARCHAR(100) NULL, Ivc_ID_Region INT NULL, Ivc_Region VARCHAR(100) NULL,
  Ivc_ID_Centro_Costos VARCHAR(50) NULL, Ivc_Centro_Costos VARCHAR(100) NULL, Ivc_Num_Tarjeta VARCHAR(50) NULL,
  Ivc_ID_Vehiculo VARCHAR(50) NULL, Ivc_Descripcion_Vehiculo VARCHAR(150) NULL, Ivc_No_Comprobante VARCHAR(50) NULL,
  Ivc_Fecha_Transaccion DATETIME NULL, Ivc_Tipo_Transaccion VARCHAR(50) NULL, Ivc_Codigo_Pemex VARCHAR(50) NULL,
  Ivc_Razon_Social_Afiliado VARCHAR(150) NULL, Ivc_Certificacion_Cualli INT NULL, Ivc_Estado_Ciudad_Transaccion VARCHAR(150) NULL,
  Ivc_Km_Ant_Transaccion INT NULL, Ivc_Km_Transaccion INT NULL, Ivc_Recorrido INT NULL, Ivc_Rendimiento_Vehiculo DOUBLE NULL,
  Ivc_Rendimiento_Real DOUBLE NULL, Ivc_Capacidad_Tanque INT NULL, Ivc_Mercancia INT NULL, Ivc_Descripcion_Mercancia VARCHAR(150) NULL,
  Ivc_Cantidad_Mercancia DOUBLE NULL, Ivc_Precio_Unitario_Merc DOUBLE NULL, Ivc_Saldo_Ant_Transaccion DOUBLE NULL,
  Ivc_Saldo_Actual_Despues_de_Transaccion DOUBLE NULL, Ivc_Importe_Neto DOUBLE NULL, Ivc_Monto_IVA DOUBLE NULL,
  Ivc_IVA_Porcentaje DOUBLE NULL, Ivc_Importe_Transaccion DOUBLE NULL, Ivc_ID_Descuento INT NULL, Ivc_Estado_Transaccion VARCHAR(50) NULL,
  Ivc_ID_Terminal INT NULL, Ivc_Placa VARCHAR(30) NULL, Ivc_Conductor VARCHAR(150) NULL, Ivc_Observaciones VARCHAR(500) NULL,
  Ivc_Respuesta VARCHAR(150) NULL,
  ID_PersonaUsuario INT NULL,
  Ivc_Archivo VARCHAR(255) NOT NULL,
  Ivc_LineaExcel INT NULL,
  Ivc_MensajeDeResultado VARCHAR(500) NULL,
  Ivc_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Ivc_Archivo)
);
