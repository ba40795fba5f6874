-- Communication routes. sp_MELVIFEN_ViaComunicacion (clsMELVIFEN_Cat_ViaComunicacion).
CREATE TABLE IF NOT EXISTS MELVIFEN_ViaComunicacion (
  ID_ViaComunicacion INT AUTO_INCREMENT PRIMARY KEY,
  Via_Descripcion    VARCHAR(100) NOT NULL
);
