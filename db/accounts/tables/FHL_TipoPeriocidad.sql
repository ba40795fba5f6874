-- Kinds of service periodicity (cls_FHL_Periocidad).
CREATE TABLE IF NOT EXISTS FHL_TipoPeriocidad (
  ID_TipoPeriocidad  INT NOT NULL PRIMARY KEY,
  peri_Descripcion   VARCHAR(100) NOT NULL
);
INSERT IGNORE INTO FHL_TipoPeriocidad VALUES (1, 'Kilometraje'), (2, 'Tiempo'), (3, 'Semestral');
