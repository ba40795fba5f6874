-- Receipt files mailed (clsFHL_prc_OrdenEntrada.EnviaCorreo -> sp_FHL_EnviaArchivoEntrada, which queues the mail in msdb).
CREATE TABLE IF NOT EXISTS FHL_OrdenEntradaArchivo (
  ID_OrdenEntradaArchivo INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia          VARCHAR(30) NOT NULL,
  Oea_Ruta               VARCHAR(500) NOT NULL,
  Oea_FechaRegistro      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
