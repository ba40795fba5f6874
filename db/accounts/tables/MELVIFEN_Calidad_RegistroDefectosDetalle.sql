-- Defects (nonconformity, grade, quantity, operator) of a defect record.
CREATE TABLE IF NOT EXISTS MELVIFEN_Calidad_RegistroDefectosDetalle (
  ID_Calidad_RegistroDefectosDetalle INT AUTO_INCREMENT PRIMARY KEY,
  ID_Calidad_RegistroDefectos INT NOT NULL,
  ID_Inconformidad        INT NULL,
  ID_InconformidadGrado   INT NULL,
  Cdd_Cantidad            INT NOT NULL DEFAULT 0,
  ID_PersonaAuxiliar      INT NULL,
  ID_PersonaUsuario       INT NULL,
  KEY (ID_Calidad_RegistroDefectos)
);
