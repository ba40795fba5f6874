-- Processes (clsFHL_Cat_Proceso; saved by FH_ADS..sp_FHL_ProcesoCabEdit).
CREATE TABLE IF NOT EXISTS FHL_Proceso (
  ID_Proceso           INT AUTO_INCREMENT PRIMARY KEY,
  ID_Estatus           INT NOT NULL DEFAULT 1,
  Prc_Nombre           VARCHAR(150) NOT NULL,
  Prc_Nombre_EN_US     VARCHAR(150) NULL,
  Prc_Giro             VARCHAR(50) NULL,
  Prc_ImgProceso       VARCHAR(250) NULL,
  ID_PersonaUsuario    INT NULL,
  ID_ProcedimientoTipo INT NULL,
  Prc_FechaRegistro    DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
