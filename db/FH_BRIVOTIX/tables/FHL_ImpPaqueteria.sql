-- Parcel carrier guide status rows imported from the carriers (clsFHL_Prc_OrdenSalida.GuardaImportacionBRIVOTIX), one row per
-- status received; ObtieneGuias / ObtieneGuiasBRIVOTIX read them (the account databases through SP_FHL_ImpPaqueteriaA's pass-through).
CREATE TABLE IF NOT EXISTS FHL_ImpPaqueteria (
  ID_ImpPaqueteria       INT AUTO_INCREMENT PRIMARY KEY,
  ImpPaq_Guia            VARCHAR(100) NOT NULL,
  ImpPaq_Identificador   VARCHAR(100) NULL,
  ImpPaq_Estatus         VARCHAR(100) NULL,
  ImpPaq_Carrier         VARCHAR(100) NULL,
  ImpPaq_Referencia      VARCHAR(100) NULL,
  ImpPaq_InfoServicio    VARCHAR(200) NULL,
  ImpPaq_PesoEnvio       VARCHAR(30) NULL,
  ImpPaq_PesoPaquete     VARCHAR(30) NULL,
  ImpPaq_SecuenciaPaquete VARCHAR(30) NULL,
  ImpPaq_ContadorPaquete VARCHAR(30) NULL,
  ImpPaq_Embalage        VARCHAR(100) NULL,
  ImpPaq_FechaEstatus    VARCHAR(40) NULL,
  ImpPaq_ContactoEntrega VARCHAR(150) NULL,
  ImpPaq_UMPesoEnvio     VARCHAR(20) NULL,
  ImpPaq_UMPesoPaquete   VARCHAR(20) NULL,
  ImpPaq_Destino         VARCHAR(200) NULL,
  ID_Entidad             VARCHAR(20) NULL,
  ID_Incidencia          VARCHAR(30) NULL,
  ImpPaq_FechaRegistro   DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
  KEY (ImpPaq_Guia)
);
