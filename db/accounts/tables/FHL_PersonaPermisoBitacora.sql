-- Who is audited (sp_FHL_PersonaPermisoBitacora, clsFHL_Bitacora): the user, role and menu whose order actions
-- are written to the audit file c:\Bitacora_<account>\<month>\yyyyMMdd.txt.
CREATE TABLE IF NOT EXISTS FHL_PersonaPermisoBitacora (
  ID_Persona INT NOT NULL,
  ID_Roll    INT NOT NULL,
  ID_Menu    INT NOT NULL,
  PRIMARY KEY (ID_Persona, ID_Roll, ID_Menu)
);
