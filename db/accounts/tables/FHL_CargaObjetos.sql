-- Generic combo lists by type (clsFHL_CargaObjetos: sp_FHL_CargaObjetos / sp_FHL_CargaTipoEntrada).
-- Obj_Grupo 'O' = sp_FHL_CargaObjetos, 'E' = sp_FHL_CargaTipoEntrada; Obj_Tipo = the @tipo the caller sends.
CREATE TABLE IF NOT EXISTS FHL_CargaObjetos (
  Obj_Grupo       CHAR(1) NOT NULL DEFAULT 'O',
  Obj_Tipo        INT NOT NULL,
  ID_Objeto       VARCHAR(50) NOT NULL,
  Obj_Descripcion VARCHAR(150) NOT NULL,
  Obj_Orden       INT NOT NULL DEFAULT 0,
  PRIMARY KEY (Obj_Grupo, Obj_Tipo, ID_Objeto)
);
