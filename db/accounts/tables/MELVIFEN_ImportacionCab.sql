-- One row a staged line of the client layouts that check the file name or read generation failures here
-- (LorsaVo, OrdenSalida, Dalrotro, Brivotix): imp_Archivo, imp_LineaExcel, imp_Consumo (why the line was not generated).
CREATE TABLE IF NOT EXISTS MELVIFEN_ImportacionCab (
  ID_ImportacionCab   INT AUTO_INCREMENT PRIMARY KEY,
  ID_ImportacionSal   INT NULL,
  imp_Archivo         VARCHAR(255) NULL,
  imp_LineaExcel      INT NULL,
  imp_Consumo         VARCHAR(1000) NULL,
  imp_FechaRegistro   DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (imp_Archivo)
);
