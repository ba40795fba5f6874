-- The outbound order carried by a Wst_02 JSON, as received (sp_MELVIFEN_Wst_02); the order itself
-- is made from it by sp_MELVIFEN_Wst02_Genera_OrdenSalida (FHL_OrdenSalida).
CREATE TABLE IF NOT EXISTS MELVIFEN_Wst02_OrdenSalida (
  ID_Json_Entrante                  INT          NOT NULL PRIMARY KEY,
  Osa_Referencia                    VARCHAR(100) NULL,
  ID_Almacen                        INT          NULL,
  ID_EntidadNegocioClienteOrigen    INT          NULL,
  ID_EntidadNegocioDireccionOrigen  INT          NULL,
  ID_EntidadNegocioClienteDestino   INT          NULL,
  ID_EntidadNegocioDireccionDestino INT          NULL,
  Osa_FechaEmbarque                 DATETIME     NULL,
  Osa_FechaCompromisoInicio         DATETIME     NULL,
  Osa_FechaCompromisoTermino        DATETIME     NULL,
  Osa_Observaciones                 VARCHAR(500) NULL,
  ID_Incidencia                     VARCHAR(30)  NULL   -- the order made from it
);
