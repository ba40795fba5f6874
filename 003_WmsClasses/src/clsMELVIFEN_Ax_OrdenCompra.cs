using System;
using Wms_Classes;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Linq;
using System.Web;
using System.Data;

using AxaptaCOMConnector;

/// <summary>
/// Summary description for clsMELVIFEN_Ax_OrdenCompra
/// </summary>
public class clsMELVIFEN_Ax_OrdenCompra : clsMELVIFEN_AxDataAccess
{
    //Constructores 
    public clsMELVIFEN_Ax_OrdenCompra() { }
    public clsMELVIFEN_Ax_OrdenCompra(string Empresa, string NuOrdenCompra, string NuProveedor)
    {
        this.Oc_Empresa = Empresa;
        this.Oc_NumeroProveedor = NuProveedor;
        this.Oc_NuOrdenCompra = NuOrdenCompra;
    }

    public string Oc_Incidencia { get; set; }
    public string Oc_NumeroProveedor { get; set; }
    public string Oc_NombreProveedor { get; set; }
    public string Oc_NuOrdenCompra { get; set; }
    public int Oc_Archivos { get; set; }

    public string Oc_Empresa { get; set; }
    public int Oc_ID_Empresa { get; set; }

    public string Oc_RFC_Proveedor { get; set; }
    public string Oc_Solicitante { get; set; }
    public int Oc_deServicio { get; set; }
    public string Oc_Concepto { get; set; }
    public string Oc_CuentaContable { get; set; }

    /// <summary>
    /// Method used to obtain purchase orders from AX
    /// </summary>
    /// <returns></returns>
    public DataSet GetOrdenesCompraAX()
    {
        axConnector = Login(new csLogin(Oc_Empresa, false));
        try
        {
            List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenesCompra = new List<clsMELVIFEN_Ax_OrdenCompra>();
            object OptParamHandler = null; //Parametros Opcionales      
            //getListPO
            qRun = (IAxaptaObject)axConnector.CallStaticClassMethod("AXNET_DAO", "getListPOVend", Oc_NumeroProveedor, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);
            while ((bool)qRun.Call("next", OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler))
            {
                venTableBuffer = (IAxaptaRecord)qRun.Call("getNo", 1, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);
                clsMELVIFEN_Ax_OrdenCompra detPOVend = new clsMELVIFEN_Ax_OrdenCompra();
                detPOVend.Oc_NuOrdenCompra = (string)venTableBuffer.get_field("PurchId");
                detPOVend.Oc_FechaAlta = Convert.ToDateTime(venTableBuffer.get_field("CreatedDate").ToString());
                detPOVend.Oc_FechaEntrega = Convert.ToDateTime(venTableBuffer.get_field("DeliveryDate").ToString());
                detPOVend.Oc_NumeroProveedor = (string)venTableBuffer.get_field("InvoiceAccount");
                detPOVend.Oc_NombreProveedor = (string)venTableBuffer.get_field("PurchName");
                detPOVend.Oc_Empresa = Oc_Empresa;
                lstOrdenesCompra.Add(detPOVend);
            }
            if (lstOrdenesCompra.Count > 0)
            {
                ExportarOrdenCompra_ADS(lstOrdenesCompra);
            }
        }
        catch (Exception ex)
        {
            ErrorAx = ex.Message;
        }
        finally
        {
            if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(qRun)) System.Runtime.InteropServices.Marshal.ReleaseComObject(qRun);
            qRun = null;
            if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(venTableBuffer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(venTableBuffer);
            venTableBuffer = null;
            DisposeAXConection(ref axConnector);
        }
        return Resultado;
    }

    public string ExportarOrdenCompra_ADS(List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenCompra)
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        foreach (var item in lstOrdenCompra)
        {
            Sentencia =
            clsFHL_ClaseBase.RemoverUltimaComa(
            "exec sp_MELVIFEN_Ax_ExportaOrdenCompra " +
            clsFHL_ClaseBase.validarParametro("@Tipo", "2", false) +
            clsFHL_ClaseBase.validarParametro("@ID_OrdenCompra", item.ID_OrdenCompra.ToString(), false) +
            clsFHL_ClaseBase.validarParametro("@Oc_ID_Empresa", item.Oc_ID_Empresa.ToString(), false) +
            clsFHL_ClaseBase.validarParametro("@Oc_ID_PersonaUsuario", HttpContext.Current.Session["Id_Persona"].ToString().Trim(), false) +
            clsFHL_ClaseBase.validarParametro("@Oc_NuOrdenCompra", item.Oc_NuOrdenCompra, true) +
            clsFHL_ClaseBase.validarParametro("@Oc_NuProveedor", item.Oc_NumeroProveedor, true) +
            clsFHL_ClaseBase.validarParametro("@Oc_NombreProveedor", item.Oc_NombreProveedor, true) +
            clsFHL_ClaseBase.validarParametro("@Oc_TipoProveedor", item.Oc_TipoProveedor.ToString(), false) +
            clsFHL_ClaseBase.validarParametro("@Oc_Archivos", item.Oc_Archivos.ToString(), false) +
            clsFHL_ClaseBase.validarParametro("@Oc_FechaEntrega", item.Oc_FechaEntrega.HasValue ? item.Oc_FechaEntrega.Value.ToShortDateString() : "", true) +   // Campo DeliveryDate
            clsFHL_ClaseBase.validarParametro("@Oc_FechaAlta", item.Oc_FechaAlta.HasValue ? item.Oc_FechaAlta.Value.ToShortDateString() : "", true) +          // Campo CreatedDate
            clsFHL_ClaseBase.validarParametro("@Oc_MontoTotal", item.Oc_MontoTotal.ToString(), false) +
            clsFHL_ClaseBase.validarParametro("@Oc_Cuenta", item.Oc_Empresa, true) +
            clsFHL_ClaseBase.validarParametro("@Oc_deServicio", item.Oc_deServicio.ToString(), false) +
            clsFHL_ClaseBase.validarParametro("@Oc_RFC_Proveedor", item.Oc_RFC_Proveedor, true) +
            clsFHL_ClaseBase.validarParametro("@Oc_Importe", item.Oc_Importe.ToString(), false) +
            clsFHL_ClaseBase.validarParametro("@Oc_Solicitante", item.Oc_Solicitante, true) +
            clsFHL_ClaseBase.validarParametro("@Oc_Concepto", item.Oc_Concepto, true) +
            clsFHL_ClaseBase.validarParametro("@Oc_CuentaContable", item.Oc_CuentaContable, true) +
            clsFHL_ClaseBase.validarParametro("@Oc_ID_Estatus", item.Oc_ID_Estatus.ToString(), false)
            );
            GeneraSet();
        }
        return MensajeDeResultado;
    }

    /// <summary>
    /// Method used to obtain purchase orders from WMS
    /// </summary>
    /// <returns></returns>
    public DataSet GetOrdenesCompraWMS()
    {      

        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia =
        clsFHL_ClaseBase.RemoverUltimaComa(
        "exec sp_MELVIFEN_Ax_ExportaOrdenCompra " +
        clsFHL_ClaseBase.validarParametro("@Tipo", "1", false) +
        clsFHL_ClaseBase.validarParametro("@ID_OrdenCompra", ID_OrdenCompra.ToString(), false) +
        clsFHL_ClaseBase.validarParametro("@Oc_ID_Empresa", Oc_ID_Empresa.ToString(), false) +
        clsFHL_ClaseBase.validarParametro("@Oc_NuOrdenCompra", Oc_NuOrdenCompra, true) +
        clsFHL_ClaseBase.validarParametro("@Oc_NuProveedor", Oc_NumeroProveedor, true) +
        clsFHL_ClaseBase.validarParametro("@Oc_NombreProveedor", Oc_NombreProveedor, true) +
        clsFHL_ClaseBase.validarParametro("@Oc_Archivos", Oc_Archivos.ToString(), false) +
        clsFHL_ClaseBase.validarParametro("@Oc_deServicio", Oc_deServicio.ToString(), false) +
        clsFHL_ClaseBase.validarParametro("@ID_Persona", ID_Persona.ToString(), false)
        );
        return GeneraSet();
    }


    public DataSet GetImporteTotalOC()
    {
        axConnector = Login(new csLogin(Oc_Empresa, false));
        try
        {
            List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenesCompra = new List<clsMELVIFEN_Ax_OrdenCompra>();
            object OptParamHandler = null; //Parametros Opcionales
            clsMELVIFEN_Ax_OrdenCompra detPOLines = new clsMELVIFEN_Ax_OrdenCompra();
            detPOLines.Total = (double)axConnector.CallStaticClassMethod("AXNET_DAO", "GetAmountPO", Oc_NuOrdenCompra, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);
        }
        catch (Exception ex)
        {
            ErrorAx = ex.Message;
        }
        finally
        {
            if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(qRun)) System.Runtime.InteropServices.Marshal.ReleaseComObject(qRun);
            qRun = null;
            if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(venTableBuffer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(venTableBuffer);
            venTableBuffer = null;
            DisposeAXConection(ref axConnector);
        }
        return Resultado;
    }

    public string Oc_EstatusDesc { get; set; }
    public int ID_OrdenCompra { get; set; }
    public int Oc_ID_PersonaUsuario { get; set; }
    public int Oc_TipoProveedor { get; set; }

    public int Oc_ID_Estatus { get; set; }

    public double Total { get; set; }
    public decimal Oc_MontoTotal { get; set; }

    public decimal Oc_Importe { get; set; }

    public DateTime? Oc_FechaAlta { get; set; }
    public DateTime? Oc_FechaEntrega { get; set; }

    public DateTime? Oc_FechaRegistro { get; set; }
    public DateTime Oc_FechaProgramada_Pago { get; set; }

    public DateTime Oc_Fecha_Alta { get; set; }
    public DateTime Oc_Fecha_Entrega { get; set; }
    public string Oc_FechaFactura { get; set; }
    public string Oc_NoFactura { get; set; }
    public decimal Oc_MontoFactura { get; set; }

    /// <summary>
    /// Obtención del importe total de las OC
    /// </summary>
    /// <returns></returns>
    public void GeneraDatos_OrdenCompra_Reporte()
    {
        AbrirConexionAX();
        List<object> lst_Parametros = new List<object>();
        List<clsMELVIFEN_Ax_OrdenCompra> lst_OrdenCompra = ConvertiLista((List<object>)Ejecuta_FuncionAX(1, "AXNET_DAO", "getListPOVend", ConsultaParametros_FuncionAX("AXNET_DAO", "getListPOVend", lst_Parametros)));
        if (lst_OrdenCompra.Count > 0)
        {
            foreach (var OrdenCompra in lst_OrdenCompra)
            {
                lst_Parametros.Clear();
                lst_Parametros.Add(OrdenCompra.Oc_NuOrdenCompra);
                OrdenCompra.Oc_Importe = decimal.Parse(Ejecuta_FuncionAX(2, "AXNET_DAO",
                                 "GetAmountPO", ConsultaParametros_FuncionAX("AXNET_DAO", "GetAmountPO", lst_Parametros)).ToString());

                OrdenCompra.Oc_Solicitante = Ejecuta_FuncionAX(2, "AXNET_DAO",
                                "GetSolicitantePO", ConsultaParametros_FuncionAX("AXNET_DAO", "GetSolicitantePO", lst_Parametros)).ToString();

                string Concepto = Ejecuta_FuncionAX(2, "AXNET_DAO",
                               "GetItemGroupPO", ConsultaParametros_FuncionAX("AXNET_DAO", "GetItemGroupPO", lst_Parametros)).ToString();

                OrdenCompra.Oc_CuentaContable = clsFHL_ClaseBase.Obten_ValueArray(Concepto, 0, ' ');
                OrdenCompra.Oc_Concepto = OrdenCompra.Oc_CuentaContable != null ? Concepto.Remove(0, OrdenCompra.Oc_CuentaContable.Trim().Length).Trim() : "";
            }

            CerrarConexionAX();
            DataSet ds = clsMELVIFEN_PersistDataUtilies.ToDataSet<clsMELVIFEN_Ax_OrdenCompra>(lst_OrdenCompra);
            HttpContext.Current.Session["lst_ReporteAX"] = ds;
        }
    }

    private List<clsMELVIFEN_Ax_OrdenCompra> ConvertiLista(List<object> list)
    {
        List<clsMELVIFEN_Ax_OrdenCompra> lst = new List<clsMELVIFEN_Ax_OrdenCompra>();
        foreach (clsMELVIFEN_Ax_OrdenCompra item in list)
        {
            lst.Add(item);
        }
        return lst;
    }

    /// <summary>
    /// Metodo para la ejecucion de la funcion de consulta del importe de las ordenes de compra
    /// </summary>
    /// <param name="lstOrdenCompra"></param>
    private void Cargar_ListaOrdenCompra_Importe(List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenCompra)
    {
        if (lstOrdenCompra.Count > 0)
        {
            List<object> lst_Parametros = new List<object>();
            AbrirConexionAX();
            //GetAmountPO
            foreach (var OrdenCompra in lstOrdenCompra)
            {
                lst_Parametros.Clear();
                lst_Parametros.Add(OrdenCompra.Oc_NuOrdenCompra);
                OrdenCompra.Oc_Importe = decimal.Parse(Ejecuta_FuncionAX(2, "AXNET_DAO",
                                 "GetAmountPO", ConsultaParametros_FuncionAX("AXNET_DAO", "GetAmountPO", lst_Parametros)).ToString());
            }
            CerrarConexionAX();
        }
    }

    /// <summary>
    /// Cerrar conexion a Ax 
    /// </summary>
    private void CerrarConexionAX()
    {
        if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(qRun)) System.Runtime.InteropServices.Marshal.ReleaseComObject(qRun);
        qRun = null;
        if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(venTableBuffer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(venTableBuffer);
        venTableBuffer = null;
        DisposeAXConection(ref axConnector);
    }

    private void AbrirConexionAX()
    {
        try
        {
            axConnector = Login(new csLogin(this.Oc_Empresa, false));
        }
        catch (Exception ex)
        {
            CerrarConexionAX();
        }
    }

    /// <summary>
    /// Agrega todos los parametros a la lista de metodo correspondiente
    /// </summary>
    /// <param name="Metodo"></param>
    /// <param name="Clase"></param>
    /// <returns></returns>
    private List<object> ConsultaParametros_FuncionAX(string Metodo, string Clase, List<object> lst_value)
    {
        List<object> lst_Parametros = new List<object>();
        switch (Metodo)
        {
            case "AXNET_DAO":
                switch (Clase)
                {
                    case "getListPOVend":
                        AgregarValoresDefault_lstParametrosAX(6, lst_Parametros);
                        break;
                    case "GetAmountPO":
                        lst_Parametros.Add(lst_value[0]);
                        AgregarValoresDefault_lstParametrosAX(5, lst_Parametros);
                        break;
                    case "GetSolicitantePO":
                        lst_Parametros.Add(lst_value[0]);
                        AgregarValoresDefault_lstParametrosAX(5, lst_Parametros);
                        break;
                    case "GetItemGroupPO":
                        lst_Parametros.Add(lst_value[0]);
                        AgregarValoresDefault_lstParametrosAX(5, lst_Parametros);
                        break;
                }
                break;
        }
        return lst_Parametros;
    }

    private void AgregarValoresDefault_lstParametrosAX(int index, List<object> lst)
    {
        object OpcParmH = null;
        for (int i = 0; i < index; i++)
        {
            lst.Add(OpcParmH);
        }
    }

    /// <summary>
    /// Obtenemos el valor de la funcion (Funciones en AX.Net/DAO)
    /// </summary>
    /// <param name="Clase"></param>
    /// <param name="Metodo"></param>
    /// <param name="lstValues"></param>
    /// <returns></returns>
    private object Ejecuta_FuncionAX(int Tipo, string Clase, string Metodo, List<object> lstValues)
    {
        object value = null;
        try
        {
            object OptParamHandler = null; //Parametros Opcionales
            if (Tipo == 1)
                value = EjecutaQueryAX_NDatos(axConnector, OptParamHandler, Clase, Metodo, lstValues);
            if (Tipo == 2)
                value = EjecutaQueryAX_1Dato(axConnector, OptParamHandler, Clase, Metodo, lstValues);

        }
        catch (Exception ex)
        {
            ErrorAx = ex.Message;
        }
        finally
        {
        }
        return value;
    }

    /// <summary>
    /// Obtenemos un solo dato del metodo solicitado
    /// </summary>
    /// <param name="axConnector"></param>
    /// <param name="OptParamHandler"></param>
    /// <param name="Clase"></param>
    /// <param name="Metodo"></param>
    /// <param name="lstValues"></param>
    /// <returns></returns>
    private object EjecutaQueryAX_1Dato(Axapta2Class axConnector, object OptParamHandler, string Clase, string Metodo, List<object> lstValues)
    {
        return axConnector.CallStaticClassMethod(Clase, Metodo, lstValues[0], lstValues[1], lstValues[2], lstValues[3], lstValues[4], lstValues[5]);
    }

    /// <summary>
    /// Obtenemos la lista o
    /// En caso de necesitar un solo registro en "valores_retorno" digitas el index 0
    /// </summary>
    /// <param name="axConnector"></param>
    /// <param name="OptParamHandler"></param>
    /// <param name="Clase"></param>
    /// <param name="Metodo"></param>
    /// <param name="lstValues"></param>
    /// <returns></returns>
    private List<object> EjecutaQueryAX_NDatos(Axapta2Class axConnector, object OptParamHandler, string Clase, string Metodo, List<object> lstValues)
    {
        List<object> lstDatos = new List<object>();
        qRun = (IAxaptaObject)axConnector.CallStaticClassMethod(Clase, Metodo, lstValues[0], lstValues[1], lstValues[2], lstValues[3], lstValues[4], lstValues[5]);
        while ((bool)qRun.Call("next", OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler))
        {
            venTableBuffer = (IAxaptaRecord)qRun.Call("getNo", 1, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);
            lstDatos.Add(CargarObjeto(Metodo, venTableBuffer));
        }
        return lstDatos;
    }

    /// <summary>
    /// Se carga los valores a un nuevo objeto
    /// </summary>
    /// <param name="Metodo"></param>
    /// <param name="venTableBuffer"></param>
    /// <returns></returns>
    private object CargarObjeto(string Metodo, IAxaptaRecord venTableBuffer)
    {
        switch (Metodo)
        {
            case "getListPOVend":
                //Facturas
                DateTime fechas;
                clsMELVIFEN_Ax_Factura det_Factura = new clsMELVIFEN_Ax_Factura((string)venTableBuffer.get_field("InvoiceAccount"), "", 0);
                det_Factura.Oc_NuOrdenCompra = (string)venTableBuffer.get_field("PurchId");
                det_Factura.ConsultaDocumentos_OrdenCompra();
                det_Factura.asignaValores();

                // Orden Compra
                det_Factura.Oc_NuOrdenCompra = (string)venTableBuffer.get_field("PurchId");
                det_Factura.Oc_Fecha_Alta = Convert.ToDateTime(venTableBuffer.get_field("CreatedDate").ToString());
                det_Factura.Oc_Fecha_Entrega = Convert.ToDateTime(venTableBuffer.get_field("DeliveryDate").ToString());
                det_Factura.Oc_NumeroProveedor = (string)venTableBuffer.get_field("InvoiceAccount");
                det_Factura.Oc_NombreProveedor = (string)venTableBuffer.get_field("PurchName");

                //Status
                det_Factura.Oc_ID_Estatus = int.Parse(venTableBuffer.get_field("PurchStatus").ToString());
                det_Factura.Oc_EstatusDesc = ValidaTipoEstatus(det_Factura.Oc_ID_Estatus);

                if (det_Factura.Fac_FechaFactura != null)
                {
                    if (DateTime.TryParse(det_Factura.Fac_FechaFactura.Value.ToShortDateString(), out fechas))
                        det_Factura.Oc_FechaFactura = fechas.ToShortDateString();
                }

                det_Factura.Oc_NoFactura = det_Factura.Fac_NoFactura;
                det_Factura.Oc_MontoFactura = det_Factura.Fac_MontoFactura;
                det_Factura.Oc_Empresa = Oc_Empresa;
                return det_Factura;

            default: return null;
        }
    }

    private string ValidaTipoEstatus(int p)
    {
        //Tipo 1=Abierta, 2=Recibida, 3=Facturado
        switch (p)
        {
            case 0: return "Ninguno";
            case 1: return "Orden Abierta";
            case 2: return "Recibido";
            case 3: return "Facturado";
            case 4: return "Cancelado";
            default: return string.Empty;
        }

    }

    /// <summary>
    /// Carga lista que muestra en el reporte  
    /// </summary>
    private List<clsMELVIFEN_Ax_OrdenCompra> Cargar_Lista_OrdenCompra()
    {
        List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenesCompra = new List<clsMELVIFEN_Ax_OrdenCompra>();
        axConnector = Login(new csLogin(Oc_Empresa, false));
        try
        {
            object OptParamHandler = null; //Parametros Opcionales      
            //getListPO
            qRun = (IAxaptaObject)axConnector.CallStaticClassMethod("AXNET_DAO", "getListPOVend", Oc_NumeroProveedor, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);
            while ((bool)qRun.Call("next", OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler))
            {
                venTableBuffer = (IAxaptaRecord)qRun.Call("getNo", 1, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);

                clsMELVIFEN_Ax_OrdenCompra detPOVend = new clsMELVIFEN_Ax_OrdenCompra();
                detPOVend.Oc_NuOrdenCompra = (string)venTableBuffer.get_field("PurchId");
                detPOVend.Oc_Fecha_Alta = Convert.ToDateTime(venTableBuffer.get_field("CreatedDate").ToString());
                detPOVend.Oc_Fecha_Entrega = Convert.ToDateTime(venTableBuffer.get_field("DeliveryDate").ToString());
                detPOVend.Oc_NumeroProveedor = (string)venTableBuffer.get_field("InvoiceAccount");
                detPOVend.Oc_NombreProveedor = (string)venTableBuffer.get_field("PurchName");
                detPOVend.Oc_Empresa = Oc_Empresa;
                detPOVend.Oc_ID_Estatus = int.Parse(venTableBuffer.get_field("PurchStatus").ToString());
                lstOrdenesCompra.Add(detPOVend);
            }
        }
        catch (Exception ex)
        {
            ErrorAx = ex.Message;
        }
        finally
        {
            if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(qRun)) System.Runtime.InteropServices.Marshal.ReleaseComObject(qRun);
            qRun = null;
            if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(venTableBuffer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(venTableBuffer);
            venTableBuffer = null;
            DisposeAXConection(ref axConnector);
        }

        return lstOrdenesCompra;
    }

    public class clsMELVIFEN_Ax_OrdenCompraDetalle : clsMELVIFEN_Ax_OrdenCompra
    {
        public clsMELVIFEN_Ax_OrdenCompraDetalle(string Oc_NuOrdenCompra, string Empresa)
        {
            this.Oc_NuOrdenCompra = Oc_NuOrdenCompra;
            this.Oc_Empresa = Empresa;
        }

        public string Ocd_DescripcionProducto { get; set; }
        public string Ocd_UnidadMedida { get; set; }
        public string Ocd_Moneda { get; set; }
        public int ID_OrdenCompraDet { get; set; }
        public int Ocd_ID_OrdenCompra { get; set; }
        public int Ocd_ID_PersonaUsuario { get; set; }
        public double Ocd_CantidadProductos { get; set; }
        public double Ocd_PrecioUnitario { get; set; }
        public string Ocd_IVA { get; set; }
        public double Ocd_ImporteTotalSinIVA { get; set; }
        public DateTime Ocd_FechaAlta { get; set; }

        /// <summary>
        /// Method used to obtain purchase orders lines from AX.
        /// clsMELVIFEN_Ax_OrdenCompraDetalle is declared as child of OrdenCompra so we can get
        /// values from purchase order
        /// </summary>
        /// <returns></returns>
        public DataSet GetOrdenesCompraAXDetalle()
        {
            axConnector = Login(new csLogin(Oc_Empresa, false));

            try
            {
                List<clsMELVIFEN_Ax_OrdenCompra> lstOrdenesCompra = new List<clsMELVIFEN_Ax_OrdenCompra>();
                object OptParamHandler = null; //Parametros Opcionales
                                               //getListPOLines
                qRun = (IAxaptaObject)axConnector.CallStaticClassMethod("AXNET_DAO", "getListPOLines", Oc_NuOrdenCompra, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);

                while ((bool)qRun.Call("next", OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler))
                {
                    venTableBuffer = (IAxaptaRecord)qRun.Call("getNo", 1, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);

                    clsMELVIFEN_Ax_OrdenCompraDetalle detPOLines = new clsMELVIFEN_Ax_OrdenCompraDetalle(this.Oc_NuOrdenCompra, this.Oc_Empresa);
                    detPOLines.Ocd_DescripcionProducto = (string)venTableBuffer.get_field("Name");
                    detPOLines.Ocd_CantidadProductos = (double)venTableBuffer.get_field("QtyOrdered");
                    detPOLines.Ocd_UnidadMedida = (string)venTableBuffer.get_field("PurchUnit");
                    detPOLines.Ocd_PrecioUnitario = (double)venTableBuffer.get_field("PurchPrice");
                    detPOLines.Ocd_IVA = (string)venTableBuffer.get_field("TaxGroup");
                    detPOLines.Ocd_ImporteTotalSinIVA = (double)venTableBuffer.get_field("LineAmount");
                    detPOLines.Ocd_Moneda = (string)venTableBuffer.get_field("CurrencyCode");                          
                    lstOrdenesCompra.Add(detPOLines);
                }

                Resultado = new DataSet();
                Resultado = clsMELVIFEN_PersistDataUtilies.ToDataSet(lstOrdenesCompra);
            }
            catch (Exception ex)
            {
                ErrorAx = ex.Message;
            }
            finally
            {
                //Liberar memoria    
                if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(qRun)) System.Runtime.InteropServices.Marshal.ReleaseComObject(qRun);
                qRun = null;
                if (qRun != null && System.Runtime.InteropServices.Marshal.IsComObject(venTableBuffer)) System.Runtime.InteropServices.Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;
                DisposeAXConection(ref axConnector);
            }

            return Resultado;
        }
    }


}
