-- Defect records (clsMELVIFEN_Prc_Calidad). ID_Estatus 1 = captured, 2 = executed.
CREATE TABLE IF NOT EXISTS MELVIFEN_Calidad_RegistroDefectos (
  ID_Calidad_RegistroDefectos INT AUTO_INCREMENT PRIMARY KEY,
  ID_Calidad_RegistroDefectosTipo INT NULL,
  ID_Estatus              INT NOT NULL DEFAULT 1,
  Opt_Clave               VARCHAR(50) NULL,
  ID_CalidadEntidad       INT NULL,
  Crd_SinInconformidad    TINYINT NOT NULL DEFAULT 0,
  ID_PersonaUsuario       INT NULL,
  Crd_FechaEjecucion      DATETIME NULL,
  Crd_FechaRegistro       DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
