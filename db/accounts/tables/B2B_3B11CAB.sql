-- 3B11 headers: 3B3 v11.01 only reads their highest id (unused).
CREATE TABLE IF NOT EXISTS B2B_3B11CAB (
  ID_B2B_3B11_Cab INT AUTO_INCREMENT PRIMARY KEY,
  ID_Incidencia   INT NULL
);
