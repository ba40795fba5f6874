-- Outgoing e-mail the procedures send (here written to this table instead of the server's mailer):
-- sp_MELVIFEN_Correo_ConfirmaUsuario, sp_MELVIFEN_EnviaCorreo_Personal_NuevoIngreso.
CREATE TABLE IF NOT EXISTS MELVIFEN_CorreoSaliente (
  ID_CorreoSaliente INT AUTO_INCREMENT PRIMARY KEY,
  Cor_Para          VARCHAR(300) NULL,
  Cor_Asunto        VARCHAR(300) NULL,
  Cor_Cuerpo        TEXT NULL,
  Cor_FechaRegistro DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP
);
