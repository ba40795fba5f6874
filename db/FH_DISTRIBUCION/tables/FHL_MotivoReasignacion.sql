-- Reassignment reasons (cls_Cat_MotivoReasignacion; FH_DISTRIBUCION by default).
CREATE TABLE IF NOT EXISTS FHL_MotivoReasignacion (
  ID_MotivoReasignacion INT AUTO_INCREMENT PRIMARY KEY,
  ID_Tipo               INT NOT NULL DEFAULT 1,
  moRe_Descripcion      VARCHAR(150) NOT NULL,
  ID_Estatus            INT NOT NULL DEFAULT 1
);
