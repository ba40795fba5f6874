-- Values of a group (sp_MELVIFEN_ValorGrupo, clsMELVIFEN_Cat_ValorGrupo): Vag_Tipo names the group.
CREATE TABLE IF NOT EXISTS MELVIFEN_ValorGrupo (
  ID_ValorGrupo   INT AUTO_INCREMENT PRIMARY KEY,
  Vag_Tipo        VARCHAR(50) NOT NULL,
  Vag_Descripcion VARCHAR(150) NOT NULL
);
