/*
 * Handles supplier invoices tied to a purchase order, extending clsMELVIFEN_Ax_OrdenCompra and
 * using its Oc_ fields, Ax login and COM handles. ValidaFactura asks Ax for the invoice number
 * through AXNET_DAO. GuardaDocumentos_OrdenCompra and ConsultaDocumentos_OrdenCompra save and read
 * records through sp_MELVIFEN_Ax_OrdenCompra in the session database, with @Tipo 1 and 2.
 * CopiarDocumentos_Enservidor copies the invoice file into a per-supplier folder under a
 * configured root. CargaDataSetconXML loads the XML at Fac_RutaXML into a DataSet.
 */
using System;
using Wms_Classes;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Web;
using System.Data;
using System.IO;
using System.Xml;

public class clsMELVIFEN_Ax_Factura : clsMELVIFEN_Ax_OrdenCompra
{
    public clsMELVIFEN_Ax_Factura() { }
    public clsMELVIFEN_Ax_Factura(string NumProv, string NumFac, int ID_OrdenCompra)
    {
        this.Oc_NumeroProveedor = NumProv;
        this.Fac_Numero = NumFac;
        this.ID_OrdenCompra = ID_OrdenCompra;
    }

    #region Propiedades
    public string Fac_Numero { get; set; }
    public string ID_Incidencia { get; set; }
    public string Fac_Referencia { get; set; }
    public string Fac_Documento_Temporal { get; set; }
    public string Fac_NoFactura { get; set; }
    public string Fac_RutaPDF { get; set; }
    public string Fac_RutaXML { get; set; }
    public string Fac_Documento { get; set; }
    public string Fac_NombreDocumento { get; set; }
    public string Fac_Folio { get; set; }
    public Nullable<DateTime> Fac_FechaFactura { get; set; }
    public DateTime Fac_FechaRegistro { get; set; }
    public DateTime Fac_PedimentoFecha { get; set; }
    public Int32 ID_OrdenCompra_Factura { get; set; }
    public Int32 ID_OrdenCompra { get; set; }
    public Int32 ID_PersonaUsuario { get; set; }
    public Int32 ID_Estatus { get; set; }
    public Int32 ID_EntidadNegocioCliente { get; set; }
    public Int32 ID_EntidadNegocioProveedor { get; set; }
    public Decimal Fac_MontoFactura { get; set; }
    #endregion

    #region Metodos

    /// <summary>
    /// Logs in with Oc_Empresa and returns a new object in which only Fac_Numero is set from Ax. On
    /// an exception Fac_Numero stays null, and the message goes to ErrorAx on this instance, not on
    /// the returned one.
    /// </summary>
    public clsMELVIFEN_Ax_Factura ValidaFactura()
    {
        clsMELVIFEN_Ax_Factura factNumero = new clsMELVIFEN_Ax_Factura();
        this.axConnector = Login(new clsMELVIFEN_AxDataAccess.csLogin(this.Oc_Empresa, false));

        try
        {
            List<clsMELVIFEN_Ax_Factura> lfacts = new List<clsMELVIFEN_Ax_Factura>();
            // null is passed for the four trailing arguments of the Ax static method.
            object omissing = null;

            factNumero.Fac_Numero = (string)axConnector.CallStaticClassMethod("AXNET_DAO", "ValidaFactura", this.Fac_NoFactura, this.Oc_NumeroProveedor, omissing, omissing, omissing, omissing);


        }
        catch (Exception ex)
        {
            this.ErrorAx = ex.Message;
        }
        finally
        {
            // liberacion de la memoria del servidor AX
            if (qRun != null && Marshal.IsComObject(qRun))
                Marshal.ReleaseComObject(qRun);

            // The field is cleared after release so that later code does not reuse the released
            // wrapper.
            qRun = null;

            // liberacion de la memoria del servidor AX
            if (venTableBuffer != null && Marshal.IsComObject(venTableBuffer))
                Marshal.ReleaseComObject(venTableBuffer);

            venTableBuffer = null;

            // This runs in the finally block, so the connection is disposed whether or not the Ax
            // call threw.
            DisposeAXConection(ref axConnector);
        }
        return factNumero;
    }

    /// <summary>
    /// Tipo 1 saves the record. The session must hold sBase and Id_Persona. Dates are sent in the
    /// current culture's short format, or as null when they have no value, and the returned text is
    /// MensajeDeResultado after ExecConResultadoStd runs.
    /// </summary>
    public string GuardaDocumentos_OrdenCompra()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia = RemoverUltimaComa(
                        "exec sp_MELVIFEN_Ax_OrdenCompra " +
                        validarParametro("@Tipo", "1") +
                        validarParametro("@ID_Incidencia", this.ID_Incidencia, true) +
                        validarParametro("@ID_OrdenCompra", this.ID_OrdenCompra.ToString()) +
                        validarParametro("@ID_OrdenCompra_Factura", this.ID_OrdenCompra_Factura.ToString()) +
                        validarParametro("@ID_PersonaUsuario", HttpContext.Current.Session["Id_Persona"].ToString().Trim()) +
                        validarParametro("@ID_Estatus", this.ID_Estatus.ToString()) +
                        validarParametro("@Fac_NoFactura", this.Fac_NoFactura, true) +
                        validarParametro("@Fac_MontoFactura", this.Fac_MontoFactura.ToString()) +
                        validarParametro("@Fac_RutaPDF", this.Fac_RutaPDF, true) +
                        validarParametro("@Fac_RutaXML", this.Fac_RutaXML, true) +
                        validarParametro("@Fac_FechaFactura", (this.Fac_FechaFactura.HasValue) ? this.Fac_FechaFactura.Value.ToShortDateString() : null, true) +
                        validarParametro("@Fac_NuOrdenCompra", this.Oc_NuOrdenCompra, true) +
                        validarParametro("@Fac_NombreProveedor", this.Oc_NombreProveedor, true) +
                        validarParametro("@Fac_FechaRegistroOrdenCompra", (this.Oc_FechaRegistro.HasValue) ? this.Oc_FechaRegistro.Value.ToShortDateString() : null, true) +
                        validarParametro("@Fac_FechaEntregaOrdenCompra", (this.Oc_FechaEntrega.HasValue) ? this.Oc_FechaEntrega.Value.ToShortDateString() : null, true) +
                        validarParametro("@Fac_Folio", this.Fac_Folio, true)
                    );

        ExecConResultadoStd();
        return MensajeDeResultado;
    }

    /// <summary>
    /// Tipo 2 uses the same parameters as the save, minus the two order dates, and returns the rows
    /// from GeneraSet.
    /// </summary>
    public DataSet ConsultaDocumentos_OrdenCompra()
    {
        BaseDeDatos = HttpContext.Current.Session["sBase"].ToString().Trim();
        Sentencia = RemoverUltimaComa(
                        "exec sp_MELVIFEN_Ax_OrdenCompra " +
                        validarParametro("@Tipo", "2") +
                        validarParametro("@ID_Incidencia", this.ID_Incidencia, true) +
                        validarParametro("@ID_OrdenCompra", this.ID_OrdenCompra.ToString()) +
                        validarParametro("@ID_OrdenCompra_Factura", this.ID_OrdenCompra_Factura.ToString()) +
                        validarParametro("@ID_PersonaUsuario", HttpContext.Current.Session["Id_Persona"].ToString().Trim()) +
                        validarParametro("@ID_Estatus", this.ID_Estatus.ToString()) +
                        validarParametro("@Fac_NoFactura", this.Fac_NoFactura, true) +
                        validarParametro("@Fac_MontoFactura", this.Fac_MontoFactura.ToString()) +
                        validarParametro("@Fac_RutaPDF", this.Fac_RutaPDF, true) +
                        validarParametro("@Fac_RutaXML", this.Fac_RutaXML, true) +
                        validarParametro("@Fac_FechaFactura", (this.Fac_FechaFactura.HasValue) ? this.Fac_FechaFactura.Value.ToShortDateString() : null, true) +
                        validarParametro("@Fac_NuOrdenCompra", this.Oc_NuOrdenCompra, true) +
                        validarParametro("@Fac_NombreProveedor", this.Oc_NombreProveedor, true) +
                        validarParametro("@Fac_Folio", this.Fac_Folio, true)
                    );

        return GeneraSet();
    }

    /// <summary>
    /// Returns the supplier folder on success, not the file path. Any failure returns text starting
    /// with "Error / ", so callers must check for that prefix. Because File.Copy is called with
    /// overwrite false, a file that already exists also ends up there.
    /// </summary>
    public string CopiarDocumentos_Enservidor()
    {
        string pathProveedor = string.Empty;
        try
        {

            BaseDeDatos = HttpContext.Current.Session["sBase"].ToString();
            Sentencia = "SELECT  Pag_Valor FROM melvifen_gestionParametro WITH (NOLOCK) WHERE Pag_Parametro = 'UbicacionDocumentosFacturacionProveedores'";
            GeneraSet();

            // Resultado is read after GeneraSet; if no parameter row exists, the indexer throws
            // and the catch returns an error text.
            string pathBase = Resultado.Tables[0].Rows[0]["Pag_Valor"].ToString().Trim();
           // Path.Combine returns its second argument when that argument is rooted, and ".." parts
           // are resolved later. Either can place the folder outside pathBase, which is why the
           // check below follows.
           pathProveedor = Path.Combine(pathBase, this.Oc_NombreProveedor);

            if (!EstaDentroDe(pathBase, pathProveedor))
                throw new ArgumentException("La carpeta del proveedor queda fuera de la ubicación configurada.");

            string pathDestino = Path.Combine(pathProveedor, this.Fac_NombreDocumento);

            if (!EstaDentroDe(pathProveedor, pathDestino))
                throw new ArgumentException("El nombre del documento queda fuera de la carpeta del proveedor.");

            if (!Directory.Exists(pathProveedor))
                Directory.CreateDirectory(pathProveedor);

            File.Copy(this.Fac_Documento, pathDestino, false);

            return pathProveedor;
        }
        catch (Exception ex)
        {

            return pathProveedor = "Error / " + ex.Message;
        }


    }

    /// <summary>
    /// Both paths are normalized with GetFullPath, trailing separators are trimmed and one is added
    /// back, and then the prefix is compared ignoring case. Example: base C:\Docs and path
    /// C:\Docs2\a give "C:\Docs\" and "C:\Docs2\a\", which do not match, so the added separator
    /// rules out sibling folders. A path equal to the base matches, and an empty argument resolves
    /// to the current directory.
    /// </summary>
    private static bool EstaDentroDe(string carpetaBase, string ruta)
    {
        char[] separadores = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
        string raiz = Path.GetFullPath(string.IsNullOrEmpty(carpetaBase) ? "." : carpetaBase).TrimEnd(separadores) + Path.DirectorySeparatorChar;
        string completa = Path.GetFullPath(string.IsNullOrEmpty(ruta) ? "." : ruta).TrimEnd(separadores) + Path.DirectorySeparatorChar;
        return completa.StartsWith(raiz, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// DTDs are rejected with an XmlException and no external resources are resolved. The
    /// FileStream is closed explicitly because an XmlReader made from a stream does not close that
    /// stream by default.
    /// </summary>
    public DataSet CargaDataSetconXML()
    {
        DataSet ds = new DataSet();

        var fileStream = new FileStream(Fac_RutaXML, FileMode.Open);
        XmlReaderSettings settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
        using (XmlReader reader = XmlReader.Create(fileStream, settings))
            ds.ReadXml(reader);
        fileStream.Close();

        return ds;
    }

    #endregion

}
