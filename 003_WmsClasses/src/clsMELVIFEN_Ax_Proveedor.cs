/*
 * Reads the vendor list from AX and reads the vendors stored in the WMS Expediente database. It
 * inherits from the purchase-order class, so it reuses the same sequence of AX login, query walk
 * and cleanup, and the WMS procedure call through Sentencia and GeneraSet.
 */
using System;
using Wms_Classes;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI.WebControls;

using AxaptaCOMConnector;

/// <summary>
/// Summary description for clsMELVIFEN_Ax_Proveedor
/// </summary>
public class clsMELVIFEN_Ax_Proveedor: clsMELVIFEN_Ax_OrdenCompra
    {
        /// <summary>
        /// Takes the vendor before the order number and reorders them for the base constructor,
        /// which takes the order number first. The company and vendor end up stored both as Prov_
        /// and as Oc_ properties.
        /// </summary>
        public clsMELVIFEN_Ax_Proveedor(string Empresa, string NuProveedor, string NuOrdenCompra)
            : base(Empresa, NuOrdenCompra, NuProveedor)
        {
            this.Prov_Empresa = Empresa;
            this.Prov_Numero = NuProveedor;
        }

        public string Prov_Nombre { get; set; }
        public string Prov_Empresa { get; set; }
        public string Prov_Numero { get; set; }

        public string Prov_RFC { get; set; }

    public DateTime Prov_FechaAlta { get; set; }
        public int ID_Proveedor { get; set; }
        public int Prov_ID_PersonaUsuario { get; set; }
        public int Prov_Tipo { get; set; }
        public int Prov_TipoArchivos { get; set; }
        public int Prov_ID_Estatus { get; set; }
        public int Prov_ID_Empresa { get; set; }

        /// <summary>
        /// Method used to obtain vendors from AX.
        /// </summary>
        /// <returns></returns>
        public DataSet GetProveedoresAX()
        {
            // Prov_Empresa was set by the constructor to the same value as Oc_Empresa.
            axConnector = Login(new csLogin(Prov_Empresa, false));
            try
            {
                clsMELVIFEN_AxDataAccess.getListVendTable getListVend = new clsMELVIFEN_AxDataAccess.getListVendTable();
                List<clsMELVIFEN_AxDataAccess.getListVendTable> lstVend = new List<clsMELVIFEN_AxDataAccess.getListVendTable>();

                object OptParamHandler = null; //Parametros Opcionales
                // getListVendTable takes no arguments, so all six slots are null and the method
                // reads every vendor the AX method returns.
                qRun = (IAxaptaObject)axConnector.CallStaticClassMethod("AXNET_DAO", "getListVendTable", OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);

                while ((bool)qRun.Call("next", OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler))
                {
                    venTableBuffer = (IAxaptaRecord)qRun.Call("getNo", 1, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler, OptParamHandler);

                    getListVend = new clsMELVIFEN_AxDataAccess.getListVendTable();
                    getListVend.AccountNum = (string)venTableBuffer.get_field("AccountNum");
                    getListVend.Name = (string)venTableBuffer.get_field("Name");
                    // ProvType and Archivos are unboxed with (int), so those AX fields must arrive
                    // as Int32 or the read ends in ErrorAx; RFC is filled from the AX field
                    // VatNum.
                    getListVend.ProvType = (int)venTableBuffer.get_field("ProvType");
                    getListVend.Archivos = (int)venTableBuffer.get_field("Archivos");
                    getListVend.RFC = (string)venTableBuffer.get_field("VatNum");
                    lstVend.Add(getListVend);
                }

                // The result is one table built by ToDataTable from the getListVendTable objects.
                // On an error Resultado keeps its earlier value and ErrorAx holds the message.
                Resultado = new DataSet();
                Resultado.Tables.Add(clsMELVIFEN_PersistDataUtilies.ToDataTable(lstVend));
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


        /// <summary>
        /// Method used to obtain vendors from WMS.
        /// </summary>
        /// <returns></returns>
        public DataSet ConsultaProveedoresWMS()
         {
            // The database name is fixed here, unlike the purchase-order methods, which read it
            // from the session; @Tipo 1 and the company id are the only parameters sent.
            BaseDeDatos = "Expediente";
            Sentencia = clsFHL_ClaseBase.RemoverUltimaComa(
            "exec sp_Ax_Proveedores " +
            clsFHL_ClaseBase.validarParametro("@Tipo", "1", false) +
            clsFHL_ClaseBase.validarParametro("@Prov_ID_Empresa", Prov_ID_Empresa.ToString(), false)
            );
            return GeneraSet();
        }
    }
