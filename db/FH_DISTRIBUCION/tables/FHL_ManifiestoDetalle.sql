-- The tickets (outbound orders of an account database) a manifest carries.
CREATE TABLE IF NOT EXISTS FHL_ManifiestoDetalle (
  ID_ManifiestoDetalle   INT AUTO_INCREMENT PRIMARY KEY,
  ID_Manifiesto          INT NOT NULL,
  ID_IncidenciaTicket    VARCHAR(30) NOT NULL,
  Mad_BaseDatos          VARCHAR(100) NULL,
  Mad_Secuencia          INT NOT NULL DEFAULT 1,
  ID_Estatus             INT NOT NULL DEFAULT 1,
  KEY (ID_Manifiesto)
);
