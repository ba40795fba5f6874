-- Comments on a ticket / sales order (dbo.sp_guardarcomentarios, dbo.sp_comentarios).
CREATE TABLE IF NOT EXISTS FHL_Comentario (
  ID_Comentario  INT AUTO_INCREMENT PRIMARY KEY,
  Com_SalesOrder VARCHAR(50) NOT NULL,
  Com_Comentario VARCHAR(1000) NOT NULL,
  ID_Persona     INT NULL,
  Com_Fecha      DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (Com_SalesOrder)
);
