-- An employee's events over a period: ID_Procedimiento 180 = vacation, 179 = sick leave (sp_MELVIFEN_PersonaEventoCabConsulta).
CREATE TABLE IF NOT EXISTS MELVIFEN_PersonaEvento (
  ID_PersonaEvento INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaFisica INT NOT NULL,
  ID_Procedimiento INT NOT NULL,
  Pev_FechaInicio  DATE NOT NULL,
  Pev_FechaFin     DATE NOT NULL,
  Pev_Observaciones VARCHAR(300) NULL
);
