-- Shipping guide (guía) of an outbound-order ticket, sent to Dynamics AX (clsMELVIFEN_Prc_Guia_NL).
CREATE TABLE IF NOT EXISTS MELVIFEN_OrdenSalidaGuia (
  ID_Incidencia VARCHAR(30) NOT NULL PRIMARY KEY,
  No_Guia VARCHAR(50) NOT NULL,
  Factura VARCHAR(50) NOT NULL DEFAULT '',
  ClaveCliente VARCHAR(50) NOT NULL DEFAULT '',
  Destino VARCHAR(50) NOT NULL DEFAULT '',
  Gui_Fecha DATETIME NOT NULL,
  Gui_AxRecID INT NOT NULL DEFAULT 0,
  Gui_FechaEnvioAx DATETIME NULL
);
