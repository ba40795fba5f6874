-- Outbound orders (header), keyed by the ticket ID_Incidencia. Columns after the code's
-- outbound-order fields (sp_MELVIFEN_OrdenSalidaCab_Mobil's parameters). Written by
-- sp_MELVIFEN_Wst02_Genera_OrdenSalida; read by sp_MELVIFEN_WST03_ConsultaEstatus.
CREATE TABLE IF NOT EXISTS FHL_OrdenSalida (
  ID_OrdenSalida                    INT          NOT NULL AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia                     VARCHAR(30)  NULL UNIQUE,
  ID_PersonaEntidad                 INT          NULL,
  ID_PersonaUsuario                 INT          NULL,
  ID_Almacen                        INT          NULL,
  ID_EntidadNegocioClienteOrigen    INT          NULL,
  ID_EntidadNegocioDireccionOrigen  INT          NULL,
  ID_EntidadNegocioClienteDestino   INT          NULL,
  ID_EntidadNegocioDireccionDestino INT          NULL,
  ID_Estatus                        INT          NOT NULL DEFAULT 1,
  Osa_Referencia                    VARCHAR(100) NULL,
  Osa_FechaEmbarque                 DATETIME     NULL,
  Osa_FechaCompromisoInicio         DATETIME     NULL,
  Osa_FechaCompromisoTermino        DATETIME     NULL,
  Osa_Observaciones                 VARCHAR(500) NULL,
  Osa_FechaRegistro                 DATETIME     NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Osa_Referencia)
);
