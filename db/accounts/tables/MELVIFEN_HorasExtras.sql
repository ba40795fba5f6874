-- Overtime (cls_MELVIFEN_HorasExtras). ID_Estatus 1 pending, 2 authorized, 3 rejected;
-- ID_EstatusSupervisor / ID_EstatusGerente 0 pending, 1 authorized, 2 rejected.
CREATE TABLE IF NOT EXISTS MELVIFEN_HorasExtras (
  ID_HorasExtras     BIGINT AUTO_INCREMENT PRIMARY KEY,
  ID_Persona         INT NOT NULL,
  ID_PersonaSupervisor INT NULL,
  ID_PersonaGerente  INT NULL,
  ID_EstatusSupervisor INT NOT NULL DEFAULT 0,
  ID_EstatusGerente  INT NOT NULL DEFAULT 0,
  ID_Estatus         INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario  INT NULL,
  hrsx_FechaInicio   DATETIME NOT NULL,
  hrsx_FechaTermino  DATETIME NOT NULL,
  hrsx_FechaSupervisor DATETIME NULL,
  hrsx_FechaGerente  DATETIME NULL,
  hrsx_HorasDobles   DECIMAL(9,2) NOT NULL DEFAULT 0,
  hrsx_HorasTriples  DECIMAL(9,2) NOT NULL DEFAULT 0,
  hrsx_ComentarioSupervisor VARCHAR(500) NULL,
  hrsx_ComentarioGerente VARCHAR(500) NULL,
  hrsx_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
