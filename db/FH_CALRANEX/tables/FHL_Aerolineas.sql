-- Airlines of the 3B18 capture (clsFHL_Prc_Seguimiento.CargaAerolineas).
CREATE TABLE IF NOT EXISTS FHL_Aerolineas (
  ID_Aerolinea    INT AUTO_INCREMENT PRIMARY KEY,
  Aer_Descripcion VARCHAR(100) NOT NULL
);
INSERT IGNORE INTO FHL_Aerolineas (ID_Aerolinea, Aer_Descripcion) VALUES (1, 'American Airlines Cargo'), (2, 'LATAM Cargo');
