-- Carrier billing import (clsMELVIFEN_Imp_Facturacion.CargaFacturacionPrivanex): each sheet line is stored with the
-- file's name (the caller refuses a name already stored); a line without invoice or transport is refused.

DROP PROCEDURE IF EXISTS sp_MELVIFEN_ImportacionFacturacion;
DELIMITER //
CREATE PROCEDURE sp_MELVIFEN_ImportacionFacturacion(
  IN `Imf_Sociedad` VARCHAR(255),
  IN `Imf_Org_Ventas` VARCHAR(255),
  IN `Imf_Transporte` VARCHAR(255),
  IN `Imf_FecCreaTra` VARCHAR(255),
  IN `Imf_Cl_Transp` VARCHAR(255),
  IN `Imf_Proveedor` VARCHAR(255),
  IN `Imf_Factura` VARCHAR(255),
  IN `Imf_Dest_Merc` VARCHAR(255),
  IN `Imf_Nombre` VARCHAR(255),
  IN `Imf_Estatus` VARCHAR(255),
  IN `Imf_Entrega` VARCHAR(255),
  IN `Imf_Zona` VARCHAR(255),
  IN `Imf_Descr_Zona` VARCHAR(255),
  IN `Imf_Ruta` VARCHAR(255),
  IN `Imf_Descr_Ruta` VARCHAR(255),
  IN `Imf_Volumen` VARCHAR(255),
  IN `Imf_Unidad` VARCHAR(255),
  IN `Imf_Cajas` VARCHAR(255),
  IN `Imf_Fe_Embarqu` VARCHAR(255),
  IN `Imf_No_GastosT` VARCHAR(255),
  IN `Imf_FecCreaGas` VARCHAR(255),
  IN `Imf_Pos` VARCHAR(255),
  IN `Imf_Tipo_pos` VARCHAR(255),
  IN `Imf_Descripción` VARCHAR(255),
  IN `Imf_Cve_Gpo_Ga` VARCHAR(255),
  IN `Imf_Gpo_Gasto` VARCHAR(255),
  IN `Imf_Valor_neto` VARCHAR(255),
  IN `Imf_Fe_liquida` VARCHAR(255),
  IN `Imf_Transferid` VARCHAR(255),
  IN `Imf_Agente_ser` VARCHAR(255),
  IN `Imf_Centro_Cos` VARCHAR(255),
  IN `Imf_Cuenta` VARCHAR(255),
  IN `Imf_Hoja_Serv` VARCHAR(255),
  IN `Imf_ContraReci` VARCHAR(255),
  IN `Imf_Pos_Contra` VARCHAR(255),
  IN `Imf_Orden_Comp` VARCHAR(255),
  IN `Imf_Posición` VARCHAR(255),
  IN `Imf_ContraReci2` VARCHAR(255),
  IN `ID_PersonaUsuario` VARCHAR(255),
  IN `Imf_FileName` VARCHAR(255))
BEGIN
  IF `Imf_Factura` IS NULL OR `Imf_Transporte` IS NULL THEN
    SELECT 1 AS Error, 'Son necesarios la factura y el transporte.' AS ErrorDesc;
  ELSE
    INSERT INTO MELVIFEN_ImportacionFacturacion (`Imf_Sociedad`, `Imf_Org_Ventas`, `Imf_Transporte`, `Imf_FecCreaTra`, `Imf_Cl_Transp`, `Imf_Proveedor`, `Imf_Factura`, `Imf_Dest_Merc`, `Imf_Nombre`, `Imf_Estatus`, `Imf_Entrega`, `Imf_Zona`, `Imf_Descr_Zona`, `Imf_Ruta`, `Imf_Descr_Ruta`, `Imf_Volumen`, `Imf_Unidad`, `Imf_Cajas`, `Imf_Fe_Embarqu`, `Imf_No_GastosT`, `Imf_FecCreaGas`, `Imf_Pos`, `Imf_Tipo_pos`, `Imf_Descripción`, `Imf_Cve_Gpo_Ga`, `Imf_Gpo_Gasto`, `Imf_Valor_neto`, `Imf_Fe_liquida`, `Imf_Transferid`, `Imf_Agente_ser`, `Imf_Centro_Cos`, `Imf_Cuenta`, `Imf_Hoja_Serv`, `Imf_ContraReci`, `Imf_Pos_Contra`, `Imf_Orden_Comp`, `Imf_Posición`, `Imf_ContraReci2`, ID_PersonaUsuario, Imf_FileName)
    VALUES (`Imf_Sociedad`, `Imf_Org_Ventas`, `Imf_Transporte` + 0, STR_TO_DATE(`Imf_FecCreaTra`, '%Y%m%d %H:%i:%s'), `Imf_Cl_Transp`, `Imf_Proveedor` + 0, `Imf_Factura`, `Imf_Dest_Merc` + 0, `Imf_Nombre`, `Imf_Estatus`, `Imf_Entrega`, `Imf_Zona`, `Imf_Descr_Zona`, `Imf_Ruta` + 0, `Imf_Descr_Ruta`, `Imf_Volumen` + 0, `Imf_Unidad`, `Imf_Cajas` + 0, STR_TO_DATE(`Imf_Fe_Embarqu`, '%Y%m%d %H:%i:%s'), `Imf_No_GastosT` + 0, STR_TO_DATE(`Imf_FecCreaGas`, '%Y%m%d %H:%i:%s'), `Imf_Pos` + 0, `Imf_Tipo_pos`, `Imf_Descripción`, `Imf_Cve_Gpo_Ga`, `Imf_Gpo_Gasto`, `Imf_Valor_neto` + 0, STR_TO_DATE(`Imf_Fe_liquida`, '%Y%m%d %H:%i:%s'), `Imf_Transferid`, `Imf_Agente_ser` + 0, `Imf_Centro_Cos` + 0, `Imf_Cuenta` + 0, `Imf_Hoja_Serv`, `Imf_ContraReci`, `Imf_Pos_Contra` + 0, `Imf_Orden_Comp`, `Imf_Posición` + 0, `Imf_ContraReci2`, ID_PersonaUsuario + 0, Imf_FileName);
    SELECT 0 AS Error, 'Linea registrada.' AS ErrorDesc;
  END IF;
END //
DELIMITER ;
