-- Additional services charged on an outbound order (clsFHL_Prc_OrdenSalida: sp_FHL_OrdenSalidaServicioAdicional, and the raw
-- "delete FHL_ordensalidaservicioadicional where id_incidencia=..." of InicializaSalidaServicioAdicionalOrdenSalida).
CREATE TABLE IF NOT EXISTS FHL_OrdenSalidaServicioAdicional (
  ID_OrdenSalidaServicioAdicional INT AUTO_INCREMENT PRIMARY KEY,
  ID_OrdenSalida          INT NULL,
  ID_Incidencia           VARCHAR(30) NOT NULL,
  ID_PersonaEntidad       INT NULL,
  ID_ServicioAdicional    INT NOT NULL,
  ID_PersonaUsuario       INT NULL,
  ID_Empaque              INT NULL,
  Sda_Cantidad            INT NOT NULL DEFAULT 0,
  Sda_Monto               DECIMAL(18,4) NOT NULL DEFAULT 0,
  Sda_NumerodePersona     INT NULL,
  Sda_Observacion         VARCHAR(500) NULL,
  KEY (ID_Incidencia)
);
