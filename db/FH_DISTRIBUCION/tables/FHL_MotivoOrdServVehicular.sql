-- FH_DISTRIBUCION: reasons for internal vehicle service orders (cls_FHL_PrcMortivoOrdServiVehicular).
CREATE TABLE IF NOT EXISTS FHL_MotivoOrdServVehicular (
  ID_MotivoOrdServVehicular INT AUTO_INCREMENT PRIMARY KEY,
  ID_PersonaUsuario  INT NULL,
  mot_MotivoServicioVehicular VARCHAR(200) NOT NULL,
  mot_FechaRegistro  DATETIME NULL,
  ID_Estatus         INT NOT NULL DEFAULT 1
);
