-- Statuses (clsMELVIFEN_Cat_Estatus). Est_Combo: the combo kinds (@ParaCombo 1, 2, ...) that list the
-- status, as a comma list (e.g. '1,2'); ID_Procedimiento: the procedure it belongs to (@ParaCombo = 4).
CREATE TABLE IF NOT EXISTS MELVIFEN_Estatus (
  ID_Estatus              INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
  Est_Nombre              VARCHAR(100) NOT NULL,
  ID_EstatusTipo          INT NULL,
  ID_EstatusResponsable   INT NULL,
  ID_Procedimiento        INT NULL,
  Est_Combo               VARCHAR(50)  NULL,
  Est_Nombre_ES_US        VARCHAR(100) NULL,
  Est_CodigoCliente       VARCHAR(50)  NULL,
  Est_Grupo               VARCHAR(100) NULL,
  Est_Grupo_ES_US         VARCHAR(100) NULL,
  Est_CodigoClienteA      VARCHAR(50)  NULL,
  Est_DetieneAlerta       INT NOT NULL DEFAULT 0,
  Est_DetieneAlertaTiempo INT NOT NULL DEFAULT 0,
  Est_Alias               VARCHAR(100) NULL,
  Est_Alias_ES_US         VARCHAR(100) NULL,
  Est_Detecta             VARCHAR(250) NULL,
  Est_Libera              VARCHAR(250) NULL,
  ID_PersonaUsuario       INT NULL,
  Est_FechaRegistro       DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
