-- The carrier guide of a ticket (sp_FHL_ConsultaGuia).
CREATE TABLE IF NOT EXISTS FHL_TicketGuia (
  Tg_Ticket  VARCHAR(50) NOT NULL PRIMARY KEY,
  ID_Carrier INT NULL,
  Tg_Guia    VARCHAR(50) NOT NULL
);
