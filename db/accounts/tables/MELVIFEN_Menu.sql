-- Menu entries. sp_MELVIFEN_MuestraMenuReportes (clsMELVIFEN_Cat_Menu), sp_MELVIFEN_Seguridad*.
CREATE TABLE IF NOT EXISTS MELVIFEN_Menu (
  ID_Menu         INT AUTO_INCREMENT PRIMARY KEY,
  ID_Aplicacion   INT NULL,
  ID_Modulo       INT NULL,
  ID_Padre        INT NULL,
  ID_MenuTipo     INT NULL,
  Men_Descripcion VARCHAR(150) NOT NULL,
  Men_URL         VARCHAR(300) NULL,
  Men_Imagen      VARCHAR(200) NULL,
  Men_Target      VARCHAR(50)  NULL,
  Men_en_US       VARCHAR(150) NULL
);
