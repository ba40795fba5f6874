-- B2B port types (clsMELVIFEN_B2B_PortType; sp_B2B_PortType, sp_B2B_PortType_Consulta).
CREATE TABLE IF NOT EXISTS B2B_PortType (
  ID_B2B_PortType   INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaUsuario INT NULL,
  ID_Estatus        INT NOT NULL DEFAULT 1,
  BPT_FechaRegistro DATETIME NULL,
  BPT_Clave         VARCHAR(50) NOT NULL,
  BPT_Descripcion   VARCHAR(250) NULL
);
