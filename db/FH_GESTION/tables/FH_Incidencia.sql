-- Group-wide ticket identifiers (3B3 v11.01 looks the ticket up by inc_identificador; the value is not used further).
CREATE TABLE IF NOT EXISTS FH_Incidencia (
  ID_Incidencia     INT AUTO_INCREMENT PRIMARY KEY,
  Inc_Identificador VARCHAR(50) NOT NULL
);
