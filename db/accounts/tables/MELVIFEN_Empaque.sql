-- Packaging (clsMELVIFEN_Cat_Empaque, sp_MelviFen_ConsultaEmpaque).
CREATE TABLE IF NOT EXISTS MELVIFEN_Empaque (
  ID_Empaque       INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Emp_Descripcion  VARCHAR(150) NOT NULL,
  ID_Estatus       INT NOT NULL DEFAULT 1
);
