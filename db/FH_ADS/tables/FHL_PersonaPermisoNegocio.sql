-- Per-person business permissions of every account (clsFHL_Cat_PersonaPermisoNegocio): a row grants a person,
-- in one account (ID_PersonaEntidad) and role, a procedure (service), a customer or a warehouse.
CREATE TABLE IF NOT EXISTS FHL_PersonaPermisoNegocio (
  ID_PersonaPermisoNegocio BIGINT AUTO_INCREMENT PRIMARY KEY,
  ID_Persona               INT NOT NULL,
  ID_PersonaEntidad        INT NOT NULL,
  ID_Roll                  INT NULL,
  ID_Procedimiento         INT NULL,
  ID_EntidadNegocio        INT NULL,
  ID_Almacen               INT NULL,
  ID_Estatus               INT NOT NULL DEFAULT 1,
  ID_PersonaUsuario        INT NULL,
  Pnn_Tipo                 VARCHAR(10) NULL,
  Pnn_FechaRegistro        DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
