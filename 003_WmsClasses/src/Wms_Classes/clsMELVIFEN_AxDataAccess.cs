/*
 * Connects to an AX server through the Axapta COM connector to read and write accounting data such
 * as suppliers, expense concepts, tax groups, sales orders, expenses and guide records. Each
 * public operation opens its own session with Login, calls one static class or record method on
 * the server, and then logs off through DisposeAXConection in a finally block, so no session is
 * kept between calls. List readers iterate the query object the server returns, copy a few fields
 * per record into small nested row classes, and turn the list into a single DataTable inside a new
 * DataSet. Writers either fill a server record from parallel field-name and value arrays or pass
 * arguments directly, and return the server's reply as a string, an int or a bool text. Most
 * failures are caught and their message is left in ErrorAx, and progress is traced to a daily text
 * log through the static bitacora.
 */
namespace Wms_Classes
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using AxaptaCOMConnector;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Talks to the AX server over COM and inherits generaResultado, Resultado and
    /// MensajeDeResultado from clsFHL_ClaseBase. Login reports failures through generaResultado,
    /// and BuscaControles and GeneraPedidoVentaCab read Resultado and MensajeDeResultado back.
    /// </summary>
    public class clsMELVIFEN_AxDataAccess : clsFHL_ClaseBase
    {
        
        /// <summary>
        /// Last error text, exposed through ErrorAx. Most methods only write it on failure and
        /// never clear it, so after a successful call it can still hold an earlier message.
        /// BuscaControles is the one method that resets it to an empty string when it succeeds.
        /// </summary>
        private string m_ErroraxDataAccess = "";
        /// <summary>
        /// Password that every operation passes to the two-argument Login. That overload replaces
        /// it with a fixed value before logging on.
        /// </summary>
        private string m_Contraseña = "";
        /// <summary>
        /// User name that every operation passes to the two-argument Login. That overload replaces
        /// it with a fixed value before logging on.
        /// </summary>
        private string m_Usuario = "";

        /// <summary>
        /// Starts as true, but each call of the two-argument Login sets it to false through the
        /// Pruebas property.
        /// </summary>
        private bool m_Pruebas = true;

        public AxaptaCOMConnector.Axapta2Class axConnector;
        public AxaptaCOMConnector.IAxaptaObject qRun = null;
        public AxaptaCOMConnector.IAxaptaRecord venTableBuffer = null;

        /// <summary/>
        public string ErrorAx
        {
            get
            {
                return m_ErroraxDataAccess;
            }
            set
            {
                m_ErroraxDataAccess = value;
            }
        }

        # region metodos

        /**************************************************************************
        ************* Metodos **********************************************
        **************************************************************************/

        #region Login
        /// <summary>
        /// Login
        /// </summary>
        /// <param name="userName">Usuario</param>
        /// <param name="passwd">Password </param>
        /// <returns>Axapta2Class</returns>
        private AxaptaCOMConnector.Axapta2Class Login(string userName, string passwd)
        {
            // Always passes false for the server flag. Every operation that logs on through this
            // overload therefore takes the production branch, and as a side effect it leaves
            // Pruebas set to false.
            return this.Login(userName, passwd, false);
        }

        /// <summary>
        /// Creates a COM connector and logs on. It returns the connected object, or null if Logon2
        /// throws. The caller owns the returned object and has to hand it to DisposeAXConection.
        /// </summary>
        private AxaptaCOMConnector.Axapta2Class Login(string userName, string passwd, bool usarServidorPruebas)
        {
            bitacora("Login Inicializa COM");
            // The COM object is created before the try block. If the class cannot be instantiated,
            // that exception goes straight to the caller and is not turned into a null result.
            Axapta2Class axConn = new Axapta2Class();
            bitacora("Login axConn.ToString() : " + axConn.ToString());
            string Compañia = "MELVIFEN";
            // Stores the flag in the public Pruebas property, so the property shows the server
            // chosen by the most recent login.
            this.Pruebas = usarServidorPruebas;
            try
            {
                // The userName argument is overwritten here, and passwd is overwritten inside each
                // branch. The values the caller passed in never reach Logon2.
                userName = "web";
                
                // The two branches pass different culture, server, instance and configuration
                // arguments to Logon2. Only the flag chooses between them.
                if (Pruebas)
                {
                    bitacora("Login Pruebas");
                    passwd = "<AX_TEST_PASSWORD>";
                    axConn.Logon2((object)userName, (object)passwd, (object)Compañia, (object)"en-us", (object)"10.10.1.10", (object)"axoracle", (object)"Pruebas", (object)true, (object)null, (object)null);
                }
                else
                {
                    bitacora("Login Produccion");
                    passwd = "<AX_PROD_PASSWORD>";
                    axConn.Logon2((object)userName, (object)passwd, (object)Compañia, (object)"es-mx", (object)"AOS", (object)"axoraprod", (object)"produccion", (object)true, (object)null, (object)null);
                }
            }
            catch (System.Exception ex)
            {
                // On any logon exception, the method sets the result to null, stores a Spanish
                // message with the exception text in ErrorAx, passes code 1 and that message to
                // the inherited generaResultado, and returns. Callers test the result for null to
                // detect this case.
                axConn = null;
                ErrorAx = "Ocurrió un error al conectar al servidor AX. " + ex.Message;
                this.generaResultado(1, this.ErrorAx);
                bitacora("Login catch : " + ex.Message);
                return axConn;
            }
            finally
            {
            }
            // Reached only when Logon2 did not throw.
            bitacora("Login OK");
            return axConn;
        }

        /// <summary>
        /// Public overload that takes all logon values from a csLogin. Unlike the two-argument path
        /// it does not change the user name or password and does not touch Pruebas. Error handling
        /// and the null result on failure are the same.
        /// </summary>
        public AxaptaCOMConnector.Axapta2Class Login(csLogin p)
        {
            bitacora("Login Inicializa COM");
            Axapta2Class axConn = new Axapta2Class();
            bitacora("Login axConn.ToString() : " + axConn.ToString());

            try
            {
                if (p.usarServidorPruebas)
                {
                    bitacora("Login Pruebas");
                    axConn.Logon2((object)p.userName, (object)p.passwd, (object)p.company, (object)"en-us", (object)"10.10.1.10", (object)"axoracle", (object)"Pruebas", (object)true, (object)null, (object)null);
                }
                else
                {
                    bitacora("Login Produccion");
                    axConn.Logon2((object)p.userName, (object)p.passwd, (object)p.company, (object)"es-mx", (object)"AOS", (object)"axoraprod", (object)"produccion", (object)true, (object)null, (object)null);
                }
            }
            catch (System.Exception ex)
            {
                axConn = null;
                ErrorAx = "Ocurrió un error al conectar al servidor AX. " + ex.Message;
                this.generaResultado(1, this.ErrorAx);
                bitacora("Login catch : " + ex.Message);
                return axConn;
            }
            finally
            {
            }
            bitacora("Login OK");
            return axConn;
        }

        /// <summary>
        /// Appends one time-stamped line to today's log file. It opens and closes the file on every
        /// call. An IO failure here is not caught, so it goes to whoever called bitacora, which is
        /// often inside that caller's own try block.
        /// </summary>
        public static void bitacora(string strBitacora)
        {
            // Builds the folder from today's year, month and day as three nested folders under a
            // fixed local directory, each ending in a backslash, so every day gets its own folder.
            string strDirectorio = "c:\\tmp\\Bitacora\\SistemaContable\\" + System.DateTime.Today.ToString("yyyy") + "\\" + System.DateTime.Today.ToString("MM") + "\\" + System.DateTime.Today.ToString("dd") + "\\";
            // The folder is created on the first write of the day. Without this step the
            // StreamWriter constructor would fail because the directory does not exist.
            if (!System.IO.Directory.Exists(strDirectorio))
            {
                System.IO.Directory.CreateDirectory(strDirectorio);
            }
            // The second argument true opens the file in append mode. The file name is the date as
            // yyyyMMdd plus .txt, so all calls on one day write to the same file.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(strDirectorio + System.DateTime.Today.ToString("yyyyMMdd") + ".txt", true);
            // Each line is the local time as HH:mm:ss, then a vertical bar and a space, then the
            // message.
            sw.WriteLine(System.DateTime.Now.ToString("HH:mm:ss") + "| " + strBitacora);
            sw.Close();
            sw = null;

        }


        #endregion

        #region Proveedores
        /// <summary>
        /// ObtieneRegistro
        /// </summary>
        /// <param name="Tabla">Tabla</param>
        /// <param name="Metodo">Metodo</param>
        /// <returns>IAxaptaRecord</returns>
        public AxaptaCOMConnector.IAxaptaRecord ObtieneRegistro(string Tabla, string Metodo, string tsvIdProv)
        {
            // Logs on and calls the static record method Metodo of table Tabla, passing the
            // trimmed id and five null arguments. A null tsvIdProv throws on Trim inside the try,
            // which leaves null as the result and the message in ErrorAx. On success the record is
            // returned to the caller while the session is logged off in finally.
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            IAxaptaRecord venTableBuffer = null;
            object noValue = null;
            try
            {

                if (axConn != null)
                {

                    // The cast to IAxaptaRecord assumes the server method returns a record. Any
                    // other type throws and ends in the catch block.
                    venTableBuffer = (IAxaptaRecord)axConn.CallStaticRecordMethod(Tabla, Metodo, tsvIdProv.Trim(), noValue, noValue, noValue, noValue, noValue);

                    if ((bool)venTableBuffer.Found)
                    {

                    }
                }
                else
                    venTableBuffer = null;
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                // On failure the record is released here so that the COM reference is dropped;
                // on success it is returned to the caller.
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;
            }
            finally
            {
                // Runs on every path, including success, so the connection is always logged off
                // before the method returns.
                DisposeAXConection(ref axConn);
            }
            return venTableBuffer;
        }
        #endregion
        #region "Metodos genericos"
        /// <summary>
        /// Creates an empty record of table Registro and copies Valores[i] into field Campos[i]. It
        /// then passes the record to the static method Clase.Metodo, which must return a bool, and
        /// returns that bool as the text "True" or "False". If the connection is null, the method
        /// returns "False" without calling the server.
        /// </summary>
        public string Escribe(string Clase, string Metodo, string Registro, string[] Campos, string[] Valores)
        {
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            IAxaptaRecord venTableBuffer = null;
            bool blnInserta = false;

            try
            {
                if (axConn != null)
                {
                    venTableBuffer = axConn.CreateRecord(Registro);

                    // The loop is driven by Campos.Length. Valores must therefore have at least as
                    // many entries, otherwise an IndexOutOfRangeException is thrown. Extra values
                    // are ignored.
                    for (int i = 0; i < Campos.Length; i++)
                    {
                        venTableBuffer.set_field(Campos[i].ToString(), Valores[i].ToString());
                    }

                    // The five trailing nulls fill the remaining argument slots of
                    // CallStaticClassMethod.
                    blnInserta = (bool)axConn.CallStaticClassMethod(Clase, Metodo, venTableBuffer, noValue, noValue, noValue, noValue, noValue);
                }
                return blnInserta.ToString();
            }
            catch (Exception ex)
            {
                // Unlike the other writers, this method rethrows instead of storing the error in
                // ErrorAx. The new exception carries the class, the method and the original
                // message, and the inner exception is not attached.
                throw new Exception("Clase " + Clase + ", Mtodo: " + Metodo + "(), Error: " + ex.Message);
            }
            finally
            {
                // The record is released in finally on both success and failure, before the
                // connection is logged off.
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;

                DisposeAXConection(ref axConn);
            }
        }

        /// <summary>
        /// Calls Clase.Metodo with no arguments and walks the query object it returns. For each row
        /// it copies AccountNum and Name into a getListVendTable. On success it returns a DataSet
        /// with one table. On any failure it returns a DataSet with no tables and ErrorAx set.
        /// </summary>
        public DataSet GetData(string Clase, string Metodo)
        {
            DataSet dsData = new DataSet();
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            IAxaptaObject xQRun = null;
            IAxaptaRecord venTableBuffer = null;

            try
            {

                getListVendTable getListVendTable = new getListVendTable();
                List<getListVendTable> getsVen = new List<getListVendTable>();

                object NULL = null;

                // axConn is not checked for null. If Login failed, this line throws a
                // NullReferenceException, which the catch block turns into an empty DataSet.
                xQRun = (IAxaptaObject)axConn.CallStaticClassMethod(Clase, Metodo, NULL, NULL, NULL, NULL, NULL, NULL);



                // Calls next on the query object until it returns false. Each true result moves to
                // the next row, and the reply has to unbox to bool.
                while ((bool)xQRun.Call("next", NULL, NULL, NULL, NULL, NULL, NULL))
                {
                    // Reads the record of data source 1 for the current row.
                    venTableBuffer = (IAxaptaRecord)xQRun.Call("getNo", 1, NULL, NULL, NULL, NULL, NULL);


                    // A new instance is created for each row, so the list does not end up holding
                    // several references to one object.
                    getListVendTable = new getListVendTable();
                    getListVendTable.AccountNum = (string)venTableBuffer.get_field("AccountNum");
                    getListVendTable.Name = (string)venTableBuffer.get_field("Name");

                    getsVen.Add(getListVendTable);
                }

                // The table is added only after the loop has finished. An exception part-way
                // through the rows discards everything read so far.
                dsData.Tables.Add(clsMELVIFEN_PersistDataUtilies.ToDataTable<getListVendTable>(getsVen));
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
            }
            finally
            {
                // The query object is released before the session is logged off.
                if ((xQRun != null) && Marshal.IsComObject(xQRun))
                    Marshal.ReleaseComObject(xQRun);
                xQRun = null;
                if ((xQRun != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;
                DisposeAXConection(ref axConn);
            }
            return dsData;
        }



        #endregion

        #region "Metodo para obtener Proveedores"

        /// <summary>
        /// Same read pattern as GetData, but with the fixed server method DMS2AX.getListProv. Each
        /// supplier's Name and AccountNum is also written to the log. On failure it returns a
        /// DataSet with no tables, and the log line includes the inner exception's message when
        /// there is one.
        /// </summary>
        public DataSet obtieneProveedores()
        {
            System.Data.DataSet dsData = new System.Data.DataSet();
            bitacora("Inicia obtieneProveedores");

            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            IAxaptaObject xQRun = null;
            IAxaptaRecord venTableBuffer = null;

            try
            {

                getListVendTable getListVendTable = new getListVendTable();
                List<getListVendTable> getsVen = new List<getListVendTable>();

                object NULL = null;

                // As in GetData, a null connection makes this call throw, and the catch block
                // handles it.
                xQRun = (AxaptaCOMConnector.IAxaptaObject)axConn.CallStaticClassMethod("DMS2AX", "getListProv", NULL, NULL, NULL, NULL, NULL, NULL);

                while ((bool)xQRun.Call("next", NULL, NULL, NULL, NULL, NULL, NULL))
                {
                    venTableBuffer = (IAxaptaRecord)xQRun.Call("getNo", 1, NULL, NULL, NULL, NULL, NULL);

                    getListVendTable = new getListVendTable();
                    getListVendTable.AccountNum = (string)venTableBuffer.get_field("AccountNum");
                    getListVendTable.Name = (string)venTableBuffer.get_field("Name");
                    bitacora("Name "+ getListVendTable.Name);
                    bitacora("AccountNum "+ getListVendTable.AccountNum);
                    getsVen.Add(getListVendTable);
                }

                dsData.Tables.Add(clsMELVIFEN_PersistDataUtilies.ToDataTable<getListVendTable>(getsVen));
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                bitacora("Error en obtieneProveedores : " + ex.Message + ". " + (ex.InnerException == null? "": ex.InnerException.Message));
            }
            finally
            {
                if ((xQRun != null) && Marshal.IsComObject(xQRun))
                    Marshal.ReleaseComObject(xQRun);
                xQRun = null;
                if ((xQRun != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;
                DisposeAXConection(ref axConn);
            }
            return dsData;
        }


        #endregion 

        #region Se añaden métodos para las cifra de control.

        /// <summary>
        /// Obtener el catalogo de conceptos para gastos locales
        /// </summary>
        /// <returns></returns>
        public DataSet obtieneConceptos()
        {
            // Reads the expense-concept list from DMS2AX.getListConcepGtos with the same next and
            // getNo loop, copying ItemId and AccountNum into clsConceptGtos rows. It returns one
            // table on success or a DataSet with no tables on any failure, including a failed
            // login.
            System.Data.DataSet dsData = new System.Data.DataSet();
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            IAxaptaObject xQRun = null;
            IAxaptaRecord venTableBuffer = null;

            try
            {

                clsConceptGtos clsConceptGtosRet = new clsConceptGtos();
                List<clsConceptGtos> clsConceptGtos = new List<clsConceptGtos>();

                object NULL = null;

                xQRun = (AxaptaCOMConnector.IAxaptaObject)axConn.CallStaticClassMethod("DMS2AX", "getListConcepGtos", NULL, NULL, NULL, NULL, NULL, NULL);

                while ((bool)xQRun.Call("next", NULL, NULL, NULL, NULL, NULL, NULL))
                {
                    venTableBuffer = (IAxaptaRecord)xQRun.Call("getNo", 1, NULL, NULL, NULL, NULL, NULL);

                    clsConceptGtosRet = new clsConceptGtos();
                    clsConceptGtosRet.ItemId = (string)venTableBuffer.get_field("ItemId");
                    clsConceptGtosRet.AccountNum = (string)venTableBuffer.get_field("AccountNum");

                    clsConceptGtos.Add(clsConceptGtosRet);
                }

                dsData.Tables.Add(clsMELVIFEN_PersistDataUtilies.ToDataTable<clsConceptGtos>(clsConceptGtos));
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
            }
            finally
            {
                if ((xQRun != null) && Marshal.IsComObject(xQRun))
                    Marshal.ReleaseComObject(xQRun);
                xQRun = null;
                if ((xQRun != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;
                DisposeAXConection(ref axConn);
            }
            return dsData;
        }

        /// <summary>
        /// Only USD and MXP have a mapping in GeneraPedidoVentaCab. Any other value cast to this
        /// enum, for example 1, leaves the currency text empty.
        /// </summary>
        public enum Moneda
        {
            USD = 0,
            MXP = 2
        }

        /// <summary>
        /// Passes an empty guide, which the main overload turns into a null argument for the
        /// server.
        /// </summary>
        public string GeneraPedidoVentaCab(string ClienteContable, string Referencia, string Departamento, Moneda Divisa)
        {
            return GeneraPedidoVentaCab(ClienteContable, Referencia, Departamento, Divisa, "");
        }

        /// <summary>
        /// First checks Referencia with BuscaControles when it is not blank, then opens a second
        /// session and calls DMS2AX.InsertPV with customer, reference, department, currency text
        /// and guide. It returns the server's string reply, a not-found or base-class message, an
        /// empty string on an inner failure, or the exception message on an outer failure.
        /// </summary>
        public string GeneraPedidoVentaCab(string ClienteContable, string Referencia, string Departamento, Moneda Divisa, string Guia)
        {
            string sResp = "";
            string strDivisa = "";

            object noValue = null;
            object strGuia = null;
            Axapta2Class axConn;
            // A guide that is null or only whitespace leaves strGuia null. Any other guide is
            // passed untrimmed, so " G1 " reaches the server with its spaces.
            if (Guia != null && Guia.Trim().Length > 0)
            {
                strGuia = Guia;
            }
            try
            {
                bitacora("Inicia método GeneraPedidoVentaCab");
                // Turns the enum into the currency text sent to the server. With no default case,
                // an unmapped value leaves strDivisa empty.
                switch (Divisa)
                {
                    case Moneda.USD: strDivisa = "USD"; break;
                    case Moneda.MXP: strDivisa = "MXP"; break;
                }

                // ID_Incidencia is only written to the log and is never sent to the server.
                bitacora("ID_Incidencia " + ID_Incidencia);
                bitacora("ClienteContable " + ClienteContable);
                bitacora("Referencia " + Referencia);
                bitacora("Departamento " + Departamento);
                bitacora("Divisa " + strDivisa);
                bitacora("Guia " + Guia);
                // A blank or null reference skips the lookup entirely and goes straight to the
                // insert. BuscaControles opens and closes its own session before this method logs
                // on.
                if (Referencia != null && Referencia.Trim().Length > 0)
                {
                    DataSet dsBusquedaControles = BuscaControles(Referencia);
                    // BuscaControles adds one table with zero or one row. An empty last table, a
                    // DataSet with no tables (its catch path) or a null result all count as not
                    // found, and the method returns the message without inserting.
                    if (dsBusquedaControles == null || dsBusquedaControles.Tables.Count == 0 || dsBusquedaControles.Tables[dsBusquedaControles.Tables.Count - 1].Rows.Count == 0)
                    {
                        bitacora("No se ha encontrado el número de control '" + Referencia.Trim() + "' en el sistema contable.");
                        return "No se ha encontrado el número de control '" + Referencia.Trim() + "' en el sistema contable.";
                    }
                    else if (dsBusquedaControles == Resultado)
                    {
                        bitacora(MensajeDeResultado);
                        return MensajeDeResultado;
                    }
                    else
                    {
                        bitacora("Número de control '" + Referencia.Trim() + "' sí existe en el sistema contable.");
                    }
                }
                // Logs on only after the reference has been validated, so a not-found reference
                // never opens this second session.
                axConn = Login(Usuario, Contraseña);
                try
                {
                    if (axConn != null)
                    {
                        // The six arguments fill all argument slots. A reply that is not a string
                        // throws InvalidCastException, which the inner catch turns into an empty
                        // string.
                        sResp = (string)axConn.CallStaticClassMethod("DMS2AX", "InsertPV", ClienteContable, Referencia, Departamento, strDivisa, strGuia, noValue);
                        bitacora("Resp: " + sResp);
                    }
                    else
                    {
                        // With no connection, the method returns the inherited MensajeDeResultado
                        // in place of a server reply.
                        sResp = MensajeDeResultado;
                    }
                }
                catch (System.Exception ex)
                {
                    // Inner failures return an empty string and keep the detail in ErrorAx and the
                    // log.
                    sResp = "";
                    ErrorAx = ex.Message;
                    bitacora("Error: " + ex.Message + ". " + (ex.InnerException == null ? "" : ex.InnerException.Message));
                }
                finally
                {
                    DisposeAXConection(ref axConn);
                }
            }
            catch (System.Exception ex)
            {
                // Failures outside the inner try, such as an exception from BuscaControles, return
                // the exception text itself as the method's result.
                sResp = ex.Message;
                bitacora("Error: " + sResp);
            }

            return sResp;
        }

        /// <summary>
        /// Sends the six line values as strings to DMS2AX.GetInfoSL and returns its string reply. A
        /// null connection returns an empty string. Any failure returns the exception message,
        /// which is also stored in ErrorAx.
        /// </summary>
        public string GeneraDetallePedidoVenta(string NumerodeLinea, string ConsecutivoPV, string NumerodeInventario, string Referencia, string IddelArticulo, string Importe)
        {
            bitacora("Entra GeneraDetallePedidoVenta");
            string sResp = "";
            try
            {
                bitacora("NumerodeLinea " + NumerodeLinea);
                bitacora("ConsecutivoPV " + ConsecutivoPV);
                bitacora("NumerodeInventario " + NumerodeInventario);
                bitacora("Referencia " + Referencia);
                bitacora("IddelArticulo " + IddelArticulo);
                bitacora("Importe " + Importe);
                Axapta2Class axConn;
                // Login runs inside the outer try, so an exception it lets through, such as a COM
                // creation failure, is caught by the outer block and its message is returned.
                axConn = Login(Usuario, Contraseña);
                try
                {
                    if (axConn != null)
                    {
                        // The reply is cast to string. A reply of another type throws, and its
                        // message becomes the return value.
                        sResp = (string)axConn.CallStaticClassMethod("DMS2AX", "GetInfoSL", NumerodeLinea, ConsecutivoPV, NumerodeInventario, Referencia, IddelArticulo, Importe);
                        bitacora(sResp);
                    }
                }
                catch (System.Exception ex1)
                {
                    sResp = ex1.Message;
                    ErrorAx = ex1.Message;
                    bitacora("Entra catch GeneraDetallePedidoVenta : " + ex1.Message);
                }
                finally //Siempre se ejecuta
                {
                    DisposeAXConection(ref axConn);
                }
            }
            catch (System.Exception ex)
            {
                sResp = ex.Message;
                bitacora("Entra catch GeneraDetallePedidoVenta : " + ex.Message);
            }
            bitacora("Entra return GeneraDetallePedidoVenta : " + sResp);
            return sResp;
        }

        /// <summary>
        /// Deletes a sales line by passing RecID as a string to DMS2AX.DeleteSL. It returns the
        /// server's string reply, an empty string when the connection is null, or the exception
        /// message on failure.
        /// </summary>
        public string BorraDetallePedidoVenta(string RecID)
        {
            bitacora("Entra BorraDetallePedidoVenta");
            string sResp = "";
            Axapta2Class axConn;
            object noValue = null;
            bitacora("RecID " + RecID);
            // Login is called outside the try, so an exception it lets through goes to the caller
            // instead of being returned as text.
            axConn = Login(Usuario, Contraseña);
            try
            {
                if (axConn != null)
                {
                    sResp = (string)axConn.CallStaticClassMethod("DMS2AX", "DeleteSL", RecID, noValue, noValue, noValue, noValue, noValue);
                }
                bitacora(sResp);
            }
            catch (System.Exception ex)
            {
                sResp = ex.Message;
                ErrorAx = ex.Message;
                bitacora("Entra catch BorraDetallePedidoVenta: " + ex.Message);
            }
            finally
            {
                DisposeAXConection(ref axConn);
            }
            bitacora("Entra Return BorraDetallePedidoVenta : " + sResp);
            return sResp;
        }

        /// <summary>
        /// Sends the line's RecId and new amount to DMS2AX.UpdateSL as a boxed int and float. It
        /// returns the string reply, or an empty string when the connection is null or the call
        /// fails.
        /// </summary>
        public string ActualizaDetallePedidoVenta(int RecId, float Importe)
        {
            string sResp = "";
            bitacora("Inicia ActualizaDetallePedidoVenta");
            Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            try
            {
                if (axConn != null)
                {
                    sResp = (string)axConn.CallStaticClassMethod("DMS2AX", "UpdateSL", RecId, Importe, noValue, noValue, noValue, noValue);
                    bitacora(sResp);
                }
            }
            catch (System.Exception ex)
            {
                sResp = "";
                ErrorAx = ex.Message;
                bitacora("Error en ActualizaDetallePedidoVenta : " + ex.Message);
            }
            finally
            {
                DisposeAXConection(ref axConn);
            }
            bitacora("Termina ActualizaDetallePedidoVenta");
            return sResp;
        }

        /// <summary>
        /// Calls DMS2AX.Metodo with the trimmed id and returns the reply as a string. It returns
        /// null when the connection is null or any step fails.
        /// </summary>
        public string ConsultaFactura(string Tabla, string Metodo, string tsvIdProv)
        {
            object oResp = "";
            bitacora("Inicia ConsultaFactura");
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;

            try
            {

                if (axConn != null)
                {

                    // The class is fixed to DMS2AX, and Metodo chooses the server method. A null
                    // tsvIdProv throws on Trim and ends in the catch block.
                    oResp = axConn.CallStaticClassMethod("DMS2AX", Metodo, tsvIdProv.Trim(), noValue, noValue, noValue, noValue, noValue);

                    // This cast throws if the reply is not a string. The catch then sets the
                    // result to null, so a non-string reply is never returned.
                    bitacora((string)oResp);
                }
                else
                    oResp = null;
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                bitacora("Error en ConsultaFactura " + ex.Message);
                oResp = null;
            }
            finally
            {
                DisposeAXConection(ref axConn);
            }
            bitacora("Termina ConsultaFactura");
            return (string)oResp;
        }

        /// <summary>
        /// Calls Clase.Metodo with the customer id and walks the returned query object, copying
        /// codigo_Direccion and Name into EntregaDireccion rows. It returns one table on success or
        /// a DataSet with no tables on any failure. This reader builds its table with
        /// clsMELVIFEN_Utils.ToDataTable, while GetData, obtieneProveedores and obtieneConceptos
        /// use clsMELVIFEN_PersistDataUtilies.
        /// </summary>
        public DataSet BuscaLugarEntregaxCliente(string Clase, string Metodo, string Cliente)
        {
            DataSet dsData = new DataSet();
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            IAxaptaRecord venTableBuffer = null;
            IAxaptaObject xQRun = null;
            EntregaDireccion LstProveedor = new EntregaDireccion();
            List<EntregaDireccion> LstProveedores = new List<EntregaDireccion>();
            try
            {
                object NULL = null;

                // There is no null check on axConn, so a failed login throws here and leaves the
                // DataSet without tables.
                xQRun = (IAxaptaObject)axConn.CallStaticClassMethod(Clase, Metodo, Cliente, NULL, NULL, NULL, NULL, NULL);

                while ((bool)xQRun.Call("next", NULL, NULL, NULL, NULL, NULL, NULL))
                {
                    venTableBuffer = (IAxaptaRecord)xQRun.Call("getNo", 1, NULL, NULL, NULL, NULL, NULL);
                    LstProveedor = new EntregaDireccion();
                    LstProveedor.Codigo_Direccion = (string)venTableBuffer.get_field("codigo_Direccion");
                    LstProveedor.Name = (string)venTableBuffer.get_field("Name");

                    LstProveedores.Add(LstProveedor);
                }

                // The table is built only after every row has been read without error.
                dsData.Tables.Add(clsMELVIFEN_Utils.ToDataTable<EntregaDireccion>(LstProveedores));

            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
            }

            finally
            {
                // Clearing the two lists only drops local references and does not affect the
                // DataSet already built.
                LstProveedor = null;
                LstProveedores = null;

                // Releases the last record buffer and then the query object before logging off.
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;

                if ((xQRun != null) && Marshal.IsComObject(xQRun))
                    Marshal.ReleaseComObject(xQRun);
                xQRun = null;

                DisposeAXConection(ref axConn);
            }
            return dsData;
        }

        /// <summary>
        /// Looks up a control number first with Traficos.findRefNL and, if nothing is found, with
        /// facturas_traficos.findByRefN. It returns a DataSet whose one table holds zero or one
        /// GuiaDet row with Aduana, Bultos and Pedimento. If the login failed it returns the
        /// inherited Resultado instead, and if an exception occurs it returns a DataSet with no
        /// tables.
        /// </summary>
        public DataSet BuscaControles(string Control)
        {
            #region validaciones y variables locales
            // A null control becomes an empty string, so the server lookup still receives a string
            // argument.
            if (Control == null)
            {
                Control = "";
            }
            bitacora("Inicia BuscaControles");
            bitacora("Control buscado : " + Control);

            DataSet dsData = new DataSet();
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);

            IAxaptaRecord venTableBuffer = null;

            GuiaDet LstGuiaDet = new GuiaDet();
            List<GuiaDet> LstGuiaDets = new List<GuiaDet>();

            object NULL = null;
            #endregion

            try
            {
                if (axConn != null)
                {
                    // Assumes the server returns a record. Found tells whether the lookup matched
                    // a row.
                    venTableBuffer = (IAxaptaRecord)axConn.CallStaticRecordMethod("Traficos", "findRefNL", Control, NULL, NULL, NULL, NULL, NULL);
                    if (venTableBuffer.Found)
                    {
                        bitacora("Control encontrado en la tabla Traficoa, método findRefNL");
                        LstGuiaDet.Aduana = (string)venTableBuffer.get_field("Aduana");
                        // NoBultos is converted with ToString, so any field type is accepted. A
                        // null field value throws here and the catch block handles it.
                        LstGuiaDet.Bultos = venTableBuffer.get_field("NoBultos").ToString();
                        LstGuiaDet.Pedimento = (string)venTableBuffer.get_field("No_pedimento");
                        bitacora("Aduana : " + LstGuiaDet.Aduana);
                        bitacora("Bultos : " + LstGuiaDet.Bultos);
                        bitacora("Pedimento : " + LstGuiaDet.Pedimento);
                        LstGuiaDets.Add(LstGuiaDet);
                    }
                    else
                    {
                        // The second table names its fields differently: Bultos and pedimento
                        // instead of NoBultos and No_pedimento.
                        venTableBuffer = (IAxaptaRecord)axConn.CallStaticRecordMethod("facturas_traficos", "findByRefN", Control, NULL, NULL, NULL, NULL, NULL);
                        if (venTableBuffer.Found)
                        {
                            bitacora("Control encontrado en la tabla facturas_traficos, método findByRefN");
                            LstGuiaDet.Aduana = (string)venTableBuffer.get_field("Aduana");
                            LstGuiaDet.Bultos = venTableBuffer.get_field("Bultos").ToString();
                            LstGuiaDet.Pedimento = (string)venTableBuffer.get_field("pedimento");
                            bitacora("Aduana : " + LstGuiaDet.Aduana);
                            bitacora("Bultos : " + LstGuiaDet.Bultos);
                            bitacora("Pedimento : " + LstGuiaDet.Pedimento);
                            LstGuiaDets.Add(LstGuiaDet);
                        }
                        else
                        {
                            bitacora("No se encontró el control : " + Control);
                        }
                    }

                    // The table is added whether or not a row was found. An empty table is what
                    // GeneraPedidoVentaCab reads as a reference that does not exist.
                    dsData.Tables.Add(clsMELVIFEN_Utils.ToDataTable<GuiaDet>(LstGuiaDets));
                    // Only a successful lookup with a live connection clears the previous error
                    // text.
                    ErrorAx = "";
                }
                else {
                    venTableBuffer = null;
                    bitacora("No se logró conectar al servidor del sistema contable. " + MensajeDeResultado);
                    // Hands back the inherited Resultado object itself, which lets
                    // GeneraPedidoVentaCab recognize this case by comparing references.
                    dsData = Resultado;
                }
            }
            catch (System.Exception ex)
            {
                // If this happens before the table is added, the returned DataSet has no tables.
                ErrorAx = ex.Message;
                bitacora("Error en BuscaControles : " + ex.Message + ". " + (ex.InnerException == null? "" : ex.InnerException.Message));
                venTableBuffer = null;
            }

            finally
            {
                LstGuiaDet = null;
                LstGuiaDets = null;

                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;

                DisposeAXConection(ref axConn);
            }
            return dsData;
        }

        /// <summary>
        /// Win32 import of ole32's CoFreeUnusedLibraries, which unloads COM DLLs that no longer
        /// have objects in use. DisposeAXConection calls it after each release.
        /// </summary>
        public class ApiWin32
        {
            [DllImport("ole32.dll", EntryPoint = "CoFreeUnusedLibraries")]
            public static extern void CoFreeUnusedLibraries();
        }
#endregion

        /// <summary/>
        public void DisposeAXConection(ref AxaptaCOMConnector.Axapta2Class axCOM)
        {
            // A null connection is ignored, which is the state Login leaves after a failed logon.
            // Otherwise the method logs off, releases the COM object, sets the caller's variable
            // to null through ref, and asks COM to unload unused DLLs. Logoff runs before the
            // release because after ReleaseComObject the object can no longer be called.
            if (axCOM != null)
            {
                axCOM.Logoff();
                if (Marshal.IsComObject(axCOM))
                    Marshal.ReleaseComObject(axCOM);
                // Because the parameter is passed by ref, this clears the caller's own variable
                // rather than just a copy.
                axCOM = null;
                ApiWin32.CoFreeUnusedLibraries();
            }

        }

        /// <summary>
        /// ObtieneTaxGroup 
        /// </summary>
        /// <returns>Dataset</returns> 
        public DataSet ObtieneTaxGroup()
        {
            // Reads tax groups from DMS2AX.getListTaxGroup with the next and getNo loop and copies
            // taxItemGroup and Name into TaxGroup rows. It returns one table on success or a
            // DataSet with no tables on any failure.
            DataSet dsData = new DataSet();
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);

            TaxGroup getTaxGroup = new TaxGroup();
            List<TaxGroup> getsTaxGroup = new List<TaxGroup>();

            object NULL = null;
            IAxaptaRecord venTableBuffer = null;
            IAxaptaObject xQRun = null;
            try
            {
                // There is no null check on axConn, so a failed login throws here and ends in the
                // catch block.
                xQRun = (IAxaptaObject)axConn.CallStaticClassMethod("DMS2AX", "getListTaxGroup", NULL, NULL, NULL, NULL, NULL, NULL);

                while ((bool)xQRun.Call("next", NULL, NULL, NULL, NULL, NULL, NULL))
                {

                    venTableBuffer = (IAxaptaRecord)xQRun.Call("getNo", 1, NULL, NULL, NULL, NULL, NULL);

                    getTaxGroup = new TaxGroup();
                    getTaxGroup.taxItemGroup = (string)venTableBuffer.get_field("taxItemGroup");
                    getTaxGroup.Name = (string)venTableBuffer.get_field("Name");

                    getsTaxGroup.Add(getTaxGroup);
                }

                dsData.Tables.Add(clsMELVIFEN_Utils.ToDataTable<TaxGroup>(getsTaxGroup));
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
            }
            finally
            {
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;

                if ((xQRun != null) && Marshal.IsComObject(xQRun))
                    Marshal.ReleaseComObject(xQRun);
                xQRun = null;
                getTaxGroup = null;
                getsTaxGroup = null;

                DisposeAXConection(ref axConn);
            }

            return dsData;
        }

        /// <summary>
        /// Método para eliminar los detalles de Gastos
        /// </summary>
        /// <param name="RecID"></param>
        /// <returns></returns>
        public string EliminaDetalleGastos(int RecID)
        {
            // Sends RecID as an int to DMS2AX.DeleteCompGtosLines and returns its string reply. It
            // returns an empty string when the connection is null or the call fails, with the
            // error in ErrorAx.
            string sResp = "";
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            IAxaptaRecord venTableBuffer = null;


            try
            {
                if (axConn != null)
                {
                    sResp = (string)axConn.CallStaticClassMethod("DMS2AX", "DeleteCompGtosLines", RecID, noValue, noValue, noValue, noValue, noValue);
                }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                sResp = "";
            }
            finally
            {

                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;
                DisposeAXConection(ref axConn);
            }
            return sResp;
        }

        /// <summary>
        /// Método para actualizar o insertar los detalles de Gastos
        /// </summary>
        /// <param name="Folio"></param>
        /// <param name="Fecha"></param>
        /// <param name="Importe"></param>
        /// <param name="Articulo"></param>
        /// <param name="GrupoIVA"></param>
        /// <param name="RecID"></param>
        /// <returns></returns>
        public int ActualizaDetalleGasto(string Folio, DateTime Fecha, string Importe, string Articulo, string GrupoIVA, int RecID)
        {
            // Passes folio, date, amount, item, tax group and RecID to DMS2AX.InsertCompGtosLines
            // and casts the reply to int. It returns 0 when the connection is null, when the call
            // fails, or when the reply is not a boxed int.
            int sResp = 0;
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);

            try
            {
                if (axConn != null)
                {
                    // The date goes to the server as a boxed DateTime, and the amount stays a
                    // string.
                    sResp = (int)axConn.CallStaticClassMethod("DMS2AX", "InsertCompGtosLines", Folio, Fecha, Importe, Articulo, GrupoIVA, RecID);
                }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                sResp = 0;
            }
            finally
            {                
                DisposeAXConection(ref axConn);
            }
            return sResp;
        }

        /// <summary>
        /// Método para guardar los Gastos
        /// </summary>
        /// <param name="Clase"></param>
        /// <param name="Metodo"></param>
        /// <param name="Registro"></param>
        /// <param name="Campos"></param>
        /// <param name="Valores"></param>
        /// <param name="HoraSalida"></param>
        /// <param name="HoraLlegada"></param>
        /// <returns></returns>
        public int GuardaGasto(string Clase, string Metodo, string Registro, string[] Campos, string[] Valores, string HoraSalida, string HoraLlegada)
        {
            // Writes the field names, values and the two times to the log before anything else.
            // Because string.Join throws on a null array outside the try, a null Campos or Valores
            // goes to the caller as an exception.
            bitacora("Inicia método GuardaGasto");
            bitacora(string.Join("|", Campos));
            bitacora(string.Join("|", Valores));
            bitacora(HoraSalida);
            bitacora(HoraLlegada);
            // Stays 0 unless the server reply parses as an integer.
            int sResp = 0;
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            IAxaptaRecord venTableBuffer = null;

            try
            {
                if (axConn != null)
                {
                    // Builds an empty record of table Registro and fills it pairwise from Campos
                    // and Valores. Valores needs at least Campos.Length entries.
                    venTableBuffer = axConn.CreateRecord(Registro);

                    for (int i = 0; i < Campos.Length; i++)
                    {
                        venTableBuffer.set_field(Campos[i].ToString(), Valores[i].ToString());
                    }

                    // Passes the filled record together with the departure and arrival times to
                    // Clase.Metodo.
                    object banInsert = axConn.CallStaticClassMethod(Clase, Metodo, venTableBuffer, HoraSalida, HoraLlegada, noValue, noValue, noValue);
                    bitacora(banInsert.ToString());
                    // Converts the reply through its text, so "15" gives 15 while "True" or any
                    // other non-numeric text leaves 0. A null reply throws on ToString, which the
                    // catch handles, and the result stays 0.
                    int.TryParse(banInsert.ToString(), out sResp);                    
                }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                bitacora("Error método GuardaGasto : " + ex.Message + ". " + (ex.InnerException == null? "" : ex.InnerException.Message));
            }
            finally
            {
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;

                DisposeAXConection(ref axConn);
            }

            bitacora("Termina método GuardaGasto");
            return sResp;
        }


        /// <summary/>
        public int guardaSolicitudDeposito(string Clase, string Metodo, string Registro, string[] Campos, string[] Valores)
        {
            // Same as GuardaGasto without the two time arguments. It returns the reply parsed as
            // an integer, or 0 when parsing fails, the connection is null, or any step throws.
            bitacora("guardaSolicitudDeposito");
            bitacora(string.Join("|", Campos));
            bitacora(string.Join("|", Valores));
            int sResp = 0;
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            IAxaptaRecord venTableBuffer = null;

            try
            {
                if (axConn != null)
                {
                    venTableBuffer = axConn.CreateRecord(Registro);

                    for (int i = 0; i < Campos.Length; i++)
                    {
                        venTableBuffer.set_field(Campos[i].ToString(), Valores[i].ToString());
                    }

                    object banInsert = axConn.CallStaticClassMethod(Clase, Metodo, venTableBuffer, noValue, noValue, noValue, noValue, noValue);
                    bitacora(banInsert.ToString());
                    int.TryParse(banInsert.ToString(), out sResp);
                }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                bitacora(ex.Message);
            }
            finally
            {
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;

                DisposeAXConection(ref axConn);
            }
            return sResp;
        }

        /// <summary>
        /// Fills a Registro record from the parallel arrays, calls Clase.Metodo with it and returns
        /// the reply as a string. It returns an empty string when the connection is null or any
        /// step fails.
        /// </summary>
        public string InsertarProveedor(string Clase, string Metodo, string Registro, string[] Campos, string[] Valores)
        {
            bitacora("InsertarProveedor ");
            bitacora(string.Join("|", Campos));
            bitacora(string.Join("|", Valores));
            string sResp = "";
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            IAxaptaRecord venTableBuffer = null;

            try
            {
                if (axConn != null)
                {
                    venTableBuffer = axConn.CreateRecord(Registro);

                    for (int i = 0; i < Campos.Length; i++)
                    {
                        venTableBuffer.set_field(Campos[i].ToString(), Valores[i].ToString());
                    }

                    object banInsert = axConn.CallStaticClassMethod(Clase, Metodo, venTableBuffer, noValue, noValue, noValue, noValue, noValue);
                    bitacora(banInsert.ToString());
                    // A direct cast instead of ToString: a reply that is not a string throws
                    // InvalidCastException, so it is logged but an empty string is returned.
                    sResp = (string)banInsert;                    
                }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                bitacora(ex.Message);
            }
            finally
            {
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;

                DisposeAXConection(ref axConn);
            }
            return sResp;
        }

        /// <summary>
        /// Inserta el cabecero del registro
        /// </summary>
        /// <param name="Guia"></param>
        /// <param name="Factura"></param>
        /// <param name="Cliente"></param>
        /// <param name="Destino"></param>
        /// <param name="Fecha"></param>
        /// <param name="Hora"></param>
        /// <returns></returns>
        public int RegistraGuiaCab(string Metodo,string Guia, string Factura, string Cliente, string Destino, string Fecha, string Hora)
        {
            // Parses Fecha into a DateTime and passes guide, invoice, customer, destination, date
            // and time to DMS2AX.Metodo. It returns the reply parsed as an int, or 0 when the
            // connection is null, the reply is null or not numeric, or any step throws.
            object oResp = null;
            int iResp = 0;
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            try
            {
                if (axConn != null)
                {
                    bitacora("DMS2AX");
                    bitacora("Metodo : "+Metodo);
                    bitacora("Guia : " + Guia);
                    bitacora("Factura : " + Factura);
                    bitacora("Cliente : " + Cliente);
                    bitacora("Destino : " + Destino);
                    // DateTime.Parse uses the current culture. A date it cannot read throws
                    // FormatException here, before the server call, and the method returns 0.
                    bitacora("Fecha : " + DateTime.Parse(Fecha).ToString());
                    bitacora("Hora : " + Hora);
                    oResp = axConn.CallStaticClassMethod("DMS2AX", Metodo, Guia, Factura, Cliente, Destino, DateTime.Parse(Fecha), Hora);
                    if (oResp != null)
                    {
                        bitacora("Respuesta de la llamada al método : " + (oResp != null ? oResp.ToString() : null));
                        try
                        {
                            // The empty catch keeps a non-numeric reply from replacing the value:
                            // for example "42" gives 42 and "OK" leaves 0.
                            iResp = int.Parse(oResp.ToString());
                        }
                        catch { }
                    }
                }
            }
            catch (System.Exception ex)
            {
                iResp = 0;
                ErrorAx = ex.Message;
            }
            finally
            {
                DisposeAXConection(ref axConn);
            }
            return iResp;
        }

        /// <summary>
        /// Actualiza la fecha de llegada, destino y hora de llegada para el cabecero de la guía.
        /// </summary>
        /// <param name="RecID"></param>
        /// <param name="Destino"></param>
        /// <param name="Fecha"></param>
        /// <param name="Hora"></param>
        /// <returns></returns>
        public int ActualizaGuiaCab(string Metodo,string RecID, string Destino, string Fecha, string Hora)
        {        
            // Parses Fecha and passes RecID, destination, date and time to DMS2AX.Metodo, with two
            // null arguments. It returns the reply parsed as an int, or 0 on any failure, a null
            // reply or a non-numeric reply.
            object oResp = null;
            int iResp = 0;
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            try
            {
                if (axConn != null)
                {
                    bitacora("DMS2AX");
                    bitacora("Metodo : " + Metodo);
                    bitacora("RecID : " + RecID);
                    bitacora("Destino : " + Destino);
                    bitacora("Fecha : " + DateTime.Parse(Fecha).ToString());
                    bitacora("Hora : " + Hora);
                    // RecID is passed to the server as a string, not as an int.
                    oResp = axConn.CallStaticClassMethod("DMS2AX", Metodo, RecID, Destino, DateTime.Parse(Fecha), Hora, noValue, noValue);
                    if (oResp != null)
                    {
                        bitacora("Respuesta de la llamada al método : " + (oResp != null ? oResp.ToString() : null));
                        try
                        {
                            iResp = int.Parse(oResp.ToString());
                        }
                        catch { }
                    }
                }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
            }
            finally
            {
                DisposeAXConection(ref axConn);
            }
            return iResp;
        }
        
        /// <summary>
        /// Guarda los detalles de la guía tabla Guia Det
        /// </summary>
        /// <param name="Clase"></param>
        /// <param name="Metodo"></param>
        /// <param name="Registro"></param>
        /// <param name="Campos"></param>
        /// <param name="Valores"></param>
        /// <param name="RecID"></param>
        /// <returns>int(0 error,1 exito)</returns>
        public int GuardaGuiaDet(string Clase, string Metodo, string Registro, string[] Campos, string[] Valores, string RecID)
        {
            // Fills a Registro record from the parallel arrays and passes it with RecID to
            // Clase.Metodo. It returns the reply parsed as an int, or 0 when the connection is
            // null, the reply cannot be parsed, or any step throws.
            int sResp = 0;
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            IAxaptaRecord venTableBuffer = null;
            object oResp = null;

            try
            {
                if (axConn != null)
                {
                    bitacora("DMS2AX");
                    bitacora("Metodo : " + Metodo);
                    bitacora("RecID : " + RecID);
                    venTableBuffer = axConn.CreateRecord(Registro);

                    for (int i = 0; i < Campos.Length; i++)
                    {
                        venTableBuffer.set_field(Campos[i].ToString(), Valores[i].ToString());
                        bitacora(Campos[i].ToString() + " : " + Valores[i].ToString());
                    }
                    oResp = axConn.CallStaticClassMethod(Clase, Metodo, venTableBuffer, RecID, noValue, noValue, noValue, noValue);
                    // Calling ToString on a null reply throws here, and the outer catch logs it
                    // and leaves 0.
                    bitacora("Respuesta método " + Metodo + " : " + oResp.ToString());
                }
                // This parse sits outside the connection check. With a null connection oResp is
                // still null, the empty catch swallows the resulting exception, and 0 is returned.
                try
                {
                    sResp = int.Parse(oResp.ToString());
                }
                catch { }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                bitacora("Respuesta método " + ex.Message);
            }
            finally
            {
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;

                DisposeAXConection(ref axConn);
            }
            return sResp;
        }
        
        /// <summary>
        /// Método para actualizar un detalle de guía
        /// </summary>
        /// <param name="RecID"></param>
        /// <param name="Campos"></param>
        /// <param name="Valores"></param>
        /// <returns></returns>
        public int ActualizaDetalleGuia(int RecID, string[] Campos, string[] Valores)
        {
            // Always builds a Guias_Detalle record, fills it from the parallel arrays, and sends
            // it with RecID to DMS2AX.InsertGDetalle. It returns the reply cast to int, or 0 when
            // the connection is null or any step fails.
            int iResp = 0;
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;
            IAxaptaRecord venTableBuffer = null;            

            try
            {
                if (axConn != null)
                {
                    bitacora("DMS2AX");
                    bitacora("Metodo : InsertGDetalle");
                    bitacora("RecID : " + RecID.ToString());
                    venTableBuffer = axConn.CreateRecord("Guias_Detalle");
                    for (int i = 0; i < Campos.Length; i++)
                        venTableBuffer.set_field(Campos[i].ToString(), Valores[i].ToString());
                    // A direct int cast: a reply of any other type, for example a numeric string,
                    // throws InvalidCastException and the method returns 0.
                    iResp = (int)axConn.CallStaticClassMethod("DMS2AX", "InsertGDetalle", venTableBuffer, RecID, noValue, noValue, noValue, noValue);
                    bitacora("Respuesta método InsertGDetalle : " + iResp.ToString());
                }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                bitacora(ex.Message);
                iResp = 0;
            }
            finally
            {
                if ((venTableBuffer != null) && Marshal.IsComObject(venTableBuffer))
                    Marshal.ReleaseComObject(venTableBuffer);
                venTableBuffer = null;
                DisposeAXConection(ref axConn);
            }
            return iResp;
        }
        
        /// <summary>
        /// Elimina los registros del detalle de la guía
        /// </summary>
        /// <param name="RecID"></param>
        /// <returns></returns>
        public string EliminaDetalleGuia(int RecID)
        {
            // Sends RecID as an int to DMS2AX.DeleteGDetalle and returns its string reply. It
            // returns an empty string when the connection is null or the call fails, with the
            // error in ErrorAx.
            string sResp = "";
            AxaptaCOMConnector.Axapta2Class axConn = Login(Usuario, Contraseña);
            object noValue = null;

            try
            {
                if (axConn != null)
                {
                    sResp = (string)axConn.CallStaticClassMethod("DMS2AX", "DeleteGDetalle", RecID, noValue, noValue, noValue, noValue, noValue);
                }
            }
            catch (System.Exception ex)
            {
                ErrorAx = ex.Message;
                sResp = "";
            }
            finally
            {
                DisposeAXConection(ref axConn);
            }
            return sResp;
        }

        #endregion

        #region  embedded classes

       

        /// <summary>
        /// Row type for the supplier readers, which fill only AccountNum and Name. ProvType,
        /// Archivos and RFC keep their defaults of 0, 0 and null.
        /// </summary>
        internal class getListVendTable
        {
            private string m_AccountNum;
            private string m_Name;


            /// <summary/>
            public string AccountNum
            {
                get
                {
                    return m_AccountNum;
                }
                set
                {
                    m_AccountNum = value;
                }
            }

            /// <summary/>
            public string Name
            {
                get
                {
                    return m_Name;
                }
                set
                {
                    m_Name = value;
                }
            }

            /// <summary/>
            public int ProvType { get; set; }

            /// <summary/>
            public int Archivos { get; set; }

            /// <summary/>
            public string RFC { get; set; }
        }

        /// <summary>
        /// Row type filled by obtieneConceptos with ItemId and AccountNum.
        /// </summary>
        internal class clsConceptGtos
        {
            public string ItemId { get; set; }
            public string AccountNum { get; set; }
        }

        /// <summary>
        /// Row type filled by BuscaLugarEntregaxCliente. Name starts as an empty string and
        /// Codigo_Direccion as null until the reader sets them.
        /// </summary>
        internal class EntregaDireccion
        {
            private string m_codigo_Direccion;
            /// <summary/>
            public string Codigo_Direccion
            {
                get { return m_codigo_Direccion; }
                set { m_codigo_Direccion = value; }
            }
            /// <summary/>
            public string Name
            {
                get { return m_Name; }
                set { m_Name = value; }
            }
            //member vars

            private string m_Name = "";
        }

        /// <summary>
        /// Row type filled by ObtieneTaxGroup. Both values start as empty strings.
        /// </summary>
        internal class TaxGroup
        {
            private string m_taxItemGroup = "";

            /// <summary/>
            public string taxItemGroup
            {
                get { return m_taxItemGroup; }
                set { m_taxItemGroup = value; }
            }

            /// <summary/>
            public string Name
            {
                get { return m_Name; }
                set { m_Name = value; }
            }
            private string m_Name = "";
        }

        /// <summary>
        /// Holds guide header values as strings. Fecha and Hora start empty, and every other field
        /// starts null.
        /// </summary>
        public class Guia
        {
            private string m_InvoiceId;
            private string m_OrderAccount;
            private string m_Pedimento;
            private string m_Patente;
            private string m_Aduana;
            private string m_Dimension_3_;
            private string m_Direccion;
            private string m_Fecha = "";
            private string m_Hora = "";

            /// <summary/>
            public string InvoiceId
            {
                get
                {
                    return m_InvoiceId;
                }
                set
                {
                    m_InvoiceId = value;
                }
            }

            /// <summary/>
            public string OrderAccount
            {
                get
                {
                    return m_OrderAccount;
                }
                set
                {
                    m_OrderAccount = value;
                }
            }

            /// <summary/>
            public string Pedimento
            {
                get
                {
                    return m_Pedimento;
                }
                set
                {
                    m_Pedimento = value;
                }
            }

            /// <summary/>
            public string Patente
            {
                get
                {
                    return m_Patente;
                }
                set
                {
                    m_Patente = value;
                }
            }

            /// <summary/>
            public string Aduana
            {
                get
                {
                    return m_Aduana;
                }
                set
                {
                    m_Aduana = value;
                }
            }

            /// <summary/>
            public string Dimension_3_
            {
                get
                {
                    return m_Dimension_3_;
                }
                set
                {
                    m_Dimension_3_ = value;
                }
            }

            /// <summary/>
            public string Direccion
            {
                get
                {
                    return m_Direccion;
                }
                set
                {
                    m_Direccion = value;
                }
            }

            /// <summary/>
            public string Fecha
            {
                get
                {
                    return m_Fecha;
                }
                set
                {
                    m_Fecha = value;
                }
            }

            /// <summary/>
            public string Hora
            {
                get
                {
                    return m_Hora;
                }
                set
                {
                    m_Hora = value;
                }
            }
        }

        /// <summary>
        /// Row type filled by BuscaControles, which sets only Aduana, Bultos and Pedimento. The
        /// other fields stay null.
        /// </summary>
        internal class GuiaDet
        {
            private string m_No_Guia;
            private string m_Pedimento;
            private string m_Aduana;
            private string m_Peso;
            private string m_Bultos;
            private string m_Alto;
            private string m_Largo;
            private string m_Ancho;

            /// <summary/>
            public string No_Guia
            {
                get
                {
                    return m_No_Guia;
                }
                set
                {
                    m_No_Guia = value;
                }
            }

            /// <summary/>
            public string Pedimento
            {
                get
                {
                    return m_Pedimento;
                }
                set
                {
                    m_Pedimento = value;
                }
            }

            /// <summary/>
            public string Aduana
            {
                get
                {
                    return m_Aduana;
                }
                set
                {
                    m_Aduana = value;
                }
            }

            /// <summary/>
            public string Peso
            {
                get
                {
                    return m_Peso;
                }
                set
                {
                    m_Peso = value;
                }
            }

            /// <summary/>
            public string Bultos
            {
                get
                {
                    return m_Bultos;
                }
                set
                {
                    m_Bultos = value;
                }
            }

            /// <summary/>
            public string Alto
            {
                get
                {
                    return m_Alto;
                }
                set
                {
                    m_Alto = value;
                }
            }

            /// <summary/>
            public string Largo
            {
                get
                {
                    return m_Largo;
                }
                set
                {
                    m_Largo = value;
                }
            }

            /// <summary/>
            public string Ancho
            {
                get
                {
                    return m_Ancho;
                }
                set
                {
                    m_Ancho = value;
                }
            }
        }

        /// <summary/>
        public string Usuario
        {
            // User name handed to the two-argument Login by every operation, which then replaces
            // it with a fixed one.
            get { return m_Usuario; }
            set { m_Usuario = value; }
        }

        /// <summary/>
        public string Contraseña
        {
            // Password handed to the two-argument Login by every operation, which then replaces it
            // with a fixed one.
            get { return m_Contraseña; }
            set { m_Contraseña = value; }
        }

        /// <summary/>
        public bool Pruebas
        {
            // Reflects the server chosen by the last two-argument login and is overwritten by each
            // such login.
            get { return m_Pruebas; }
            set { m_Pruebas = value; }
        }

        /// <summary>
        /// Logon settings for the public Login overload, which uses its fields as they are.
        /// </summary>
        public class csLogin
        {
            public string company;
            public string userName;
            public string passwd;
            public bool usarServidorPruebas { get; set; }
            /// <summary>
            /// Trims the company, so a null empresa throws NullReferenceException. It sets a fixed
            /// user name and picks one of two fixed passwords from the test flag.
            /// </summary>
            public csLogin(string empresa, bool conPruebas)
            {
                company = empresa.Trim();
                userName = "web";
                usarServidorPruebas = conPruebas;

                // The same flag later tells Login which server branch to use, so the password and
                // the server always match.
                if (conPruebas) passwd = "<AX_TEST_PASSWORD>";
                else passwd = "<AX_PROD_PASSWORD>";

            }
        }
        #endregion
        /// <summary/>
        public string ID_Incidencia { get; set; }

    }
}
