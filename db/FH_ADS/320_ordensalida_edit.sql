-- The outbound-order editor's distribution procedures: 134 is one the order is forwarded to the
-- partner gateway with (clsMELVIFEN_Prc_OrdenSalida_Mobil.enviarOrdenSalidaATablasProduccion);
-- role 1 may use 16 and 134 (sp_FHL_ConsultaCatProcedimientos_Mobil filters by the role).
INSERT INTO FHL_Procedimiento (ID_Procedimiento, ID_Estatus, Pro_Giro, Pro_Nombre, Pro_Nombre_En_US, Pro_Tipo)
  VALUES (134, 1, 'D', 'Distribucion socio', 'Partner distribution', 'D')
  ON DUPLICATE KEY UPDATE Pro_Tipo = 'D', Pro_Nombre = 'Distribucion socio', ID_Estatus = 1;
INSERT INTO FHL_PersonaPermisoNegocio (ID_Persona, ID_PersonaEntidad, ID_Roll, ID_Procedimiento, ID_Estatus)
  SELECT 0, 0, 1, x.ID_Procedimiento, 1 FROM (SELECT 16 AS ID_Procedimiento UNION ALL SELECT 134) x
  WHERE NOT EXISTS (SELECT 1 FROM FHL_PersonaPermisoNegocio n WHERE n.ID_Roll = 1 AND n.ID_Procedimiento = x.ID_Procedimiento AND n.ID_Estatus = 1);
