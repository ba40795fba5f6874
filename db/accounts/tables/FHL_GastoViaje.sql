-- A trip's data for its expense reimbursement in Dynamics AX (clsFHL_Ax_Gasto.enviaGastosAxPorTicket):
-- one row a ticket; the expense lines are the ticket's MELVIFEN_IngresoEgreso rows.
CREATE TABLE IF NOT EXISTS FHL_GastoViaje (
  ID_Incidencia VARCHAR(30) NOT NULL PRIMARY KEY,
  Gav_FechaSalida DATETIME NOT NULL,
  Gav_FechaLlegada DATETIME NOT NULL,
  VendAccount VARCHAR(50) NOT NULL DEFAULT '',
  CustAccount VARCHAR(50) NOT NULL DEFAULT '',
  Ciudad_Origen VARCHAR(100) NOT NULL DEFAULT '',
  Ciudad_Destino VARCHAR(100) NOT NULL DEFAULT '',
  Unidad VARCHAR(50) NOT NULL DEFAULT '',
  KMInicial INT NOT NULL DEFAULT 0,
  KMFinal INT NOT NULL DEFAULT 0,
  Observaciones VARCHAR(500) NOT NULL DEFAULT ''
);
