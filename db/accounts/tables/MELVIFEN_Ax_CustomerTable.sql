-- Local mirror of Dynamics AX customers (clsMELVIFEN_Ax_CustomerTable).
CREATE TABLE IF NOT EXISTS MELVIFEN_Ax_CustomerTable (
  AccountNum VARCHAR(50) NOT NULL PRIMARY KEY,
  Name VARCHAR(200) NULL,
  ID_PersonaEntidad INT NULL
);
