-- Statuses (clsFHL_Cat_Prioridad.CargaComboMotivo through sp_FHL_ConsultaComboEstatus).
CREATE TABLE IF NOT EXISTS FHL_Estatus (
  ID_Estatus INT NOT NULL PRIMARY KEY,
  Est_Nombre VARCHAR(100) NOT NULL
);
