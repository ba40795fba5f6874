// Stand-in for the Dynamics AX 3.x COM Business Connector interop (AxaptaCOMConnector):
// Axapta2Class, IAxaptaObject and IAxaptaRecord with only the members the code calls.
// No AX server is reached: each static class/record method answers in memory with a value of
// the type its caller casts to (see README.md), and every call is kept in Axapta2Class.Recibidos
// so a test can read what the code sent.
using System;
using System.Collections.Generic;

namespace AxaptaCOMConnector
{
    public interface IAxaptaObject
    {
        object Call(string method, object p1, object p2, object p3, object p4, object p5, object p6);
    }

    public interface IAxaptaRecord
    {
        object get_field(string name);
        void set_field(string name, object value);
        bool Found { get; }
    }

    /// <summary>An AX table buffer: its fields by name (case-insensitive, like AX).</summary>
    public class AxaptaRecord : IAxaptaRecord
    {
        public string Tabla;
        public Dictionary<string, object> Campos = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public bool Encontrado = true;
        public AxaptaRecord(string tabla) { Tabla = tabla; }
        public AxaptaRecord(string tabla, IDictionary<string, object> campos) : this(tabla)
        {
            foreach (var c in campos) Campos[c.Key] = c.Value;
        }
        public object get_field(string name) { object v; return Campos.TryGetValue(name, out v) ? v : ""; }
        public void set_field(string name, object value) { Campos[name] = value; }
        public bool Found { get { return Encontrado; } }
    }

    /// <summary>A QueryRun over records: "next" moves on (bool), "getNo" gives the current record.</summary>
    public class AxaptaQueryRun : IAxaptaObject
    {
        List<AxaptaRecord> registros; int pos = -1;
        public AxaptaQueryRun(List<AxaptaRecord> r) { registros = r; }
        public object Call(string method, object p1, object p2, object p3, object p4, object p5, object p6)
        {
            if (method == "next") return ++pos < registros.Count;
            if (method == "getNo") return registros[pos];
            throw new NotSupportedException("QueryRun." + method);
        }
    }

    /// <summary>One call the code made: class/table, method and the arguments (records copied).</summary>
    public class AxaptaLlamada
    {
        public string Clase, Metodo; public object[] Args; public object Respuesta;
        public override string ToString() { return Clase + "." + Metodo + "(" + string.Join(", ", Args) + ") = " + Respuesta; }
    }

    public class Axapta2Class
    {
        static readonly object bloqueo = new object();
        static int siguienteRecId = 5000;
        /// <summary>Every logon and call received, oldest first.</summary>
        public static readonly List<AxaptaLlamada> Recibidos = new List<AxaptaLlamada>();
        /// <summary>Rows answered by the QueryRun/record-find methods, by "Clase.Metodo"; a test may replace them.</summary>
        public static readonly Dictionary<string, List<Dictionary<string, object>>> Datos = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase)
        {
            { "DMS2AX.getListProv", Filas(new[] { "AccountNum", "Name" }, new object[] { "PRV001", "Transportes Uno" }, new object[] { "PRV002", "Transportes Dos" }) },
            { "DMS2AX.getListConcepGtos", Filas(new[] { "ItemId", "AccountNum" }, new object[] { "CASETAS", "601-001" }, new object[] { "COMBUSTIBLE", "601-002" }) },
            { "DMS2AX.getListTaxGroup", Filas(new[] { "taxItemGroup", "Name" }, new object[] { "IVA16", "IVA 16%" }, new object[] { "IVA0", "IVA 0%" }) },
            { "DMS2AX.lookupDestinos", Filas(new[] { "codigo_Direccion", "Name" }, new object[] { "DIR01", "Bodega Norte" }, new object[] { "DIR02", "Bodega Sur" }) },
            { "AXNET_DAO.getListPOVend", Filas(new[] { "PurchId", "CreatedDate", "DeliveryDate", "InvoiceAccount", "PurchName", "PurchStatus" }, new object[] { "OC-0001", new DateTime(2026, 2, 1), new DateTime(2026, 2, 15), "PRV001", "Transportes Uno", 1 }, new object[] { "OC-0002", new DateTime(2026, 2, 3), new DateTime(2026, 2, 20), "PRV002", "Transportes Dos", 3 }) },
            { "AXNET_DAO.getListPOLines", Filas(new[] { "Name", "QtyOrdered", "PurchUnit", "PurchPrice", "TaxGroup", "LineAmount", "CurrencyCode" }, new object[] { "Flete", 2.0, "SRV", 500.0, "IVA16", 1000.0, "MXN" }, new object[] { "Maniobras", 1.0, "SRV", 250.0, "IVA16", 250.0, "MXN" }) },
            { "AXNET_DAO.getListVendTable", Filas(new[] { "AccountNum", "Name", "ProvType", "Archivos", "VatNum" }, new object[] { "PRV001", "Transportes Uno", 1, 1, "TUN010101AAA" }, new object[] { "PRV002", "Transportes Dos", 2, 0, "TDO020202BBB" }) },
            { "Traficos.findRefNL", Filas(new[] { "Aduana", "NoBultos", "No_pedimento" }, new object[] { "240", 3, "1234567" }) },
            { "facturas_traficos.findByRefN", Filas(new[] { "Aduana", "Bultos", "pedimento" }, new object[] { "240", 3, "1234567" }) },
        };
        /// <summary>Fixed answers by "Clase.Metodo" that a test may set; they win over the defaults.</summary>
        public static readonly Dictionary<string, object> Respuestas = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        static List<Dictionary<string, object>> Filas(string[] campos, params object[][] filas)
        {
            var l = new List<Dictionary<string, object>>();
            foreach (var f in filas)
            {
                var d = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                for (int i = 0; i < campos.Length; i++) d[campos[i]] = f[i];
                l.Add(d);
            }
            return l;
        }

        object Registra(string clase, string metodo, object respuesta, params object[] args)
        {
            var copia = new object[args.Length];
            for (int i = 0; i < args.Length; i++)
                copia[i] = args[i] is AxaptaRecord r ? new AxaptaRecord(r.Tabla, r.Campos) : args[i];
            lock (bloqueo) Recibidos.Add(new AxaptaLlamada { Clase = clase, Metodo = metodo, Args = copia, Respuesta = respuesta });
            return respuesta;
        }

        static int NuevoRecId() { lock (bloqueo) return ++siguienteRecId; }

        static List<AxaptaRecord> Registros(string clave, string tabla)
        {
            var l = new List<AxaptaRecord>();
            List<Dictionary<string, object>> filas;
            lock (bloqueo) if (Datos.TryGetValue(clave, out filas)) foreach (var f in filas) l.Add(new AxaptaRecord(tabla, f));
            return l;
        }

        public void Logon2(object user, object password, object company, object language, object serverManager, object objectServer, object configuration, object p8, object p9, object p10)
        {
            Registra("Axapta2Class", "Logon2", null, user, company, language, serverManager, objectServer, configuration);
        }

        public void Logoff() { Registra("Axapta2Class", "Logoff", null); }

        public IAxaptaRecord CreateRecord(string table) { return new AxaptaRecord(table); }

        /// <summary>A table's static find: the first row of Datos["Tabla.Metodo"], or a record with Found false.</summary>
        public object CallStaticRecordMethod(string table, string method, object p1, object p2, object p3, object p4, object p5, object p6)
        {
            var l = Registros(table + "." + method, table);
            var r = l.Count > 0 ? l[0] : new AxaptaRecord(table) { Encontrado = false };
            return Registra(table, method, r, p1, p2, p3, p4, p5, p6);
        }

        public object CallStaticClassMethod(string className, string method, object p1, object p2, object p3, object p4, object p5, object p6)
        {
            string clave = className + "." + method.Trim();
            object resp;
            lock (bloqueo) if (!Respuestas.TryGetValue(clave, out resp)) resp = null;
            if (resp == null) resp = Contesta(className, method.Trim(), p1);
            return Registra(className, method, resp, p1, p2, p3, p4, p5, p6);
        }

        // Default answers, typed as each caller casts them.
        object Contesta(string clase, string metodo, object p1)
        {
            if (Datos.ContainsKey(clase + "." + metodo)) return new AxaptaQueryRun(Registros(clase + "." + metodo, metodo));
            if (metodo.StartsWith("getList") || metodo.StartsWith("lookup")) return new AxaptaQueryRun(new List<AxaptaRecord>());
            switch (metodo)
            {
                case "InsertPV": return "PV-" + NuevoRecId();                  // new sales order number
                case "GetInfoSL": return NuevoRecId().ToString();              // new sales line RecId
                case "InsertCompGtos":                                          // header RecId as text
                case "InsertSolicitud": return NuevoRecId().ToString();
                case "InsertCompGtosLines":
                case "InsertGDetalle":
                case "InsertGuia": return NuevoRecId();                         // RecId (int)
                case "InsertarProveedor": return NuevoRecId().ToString();      // new vendor AccountNum (numeric: the caller parses it)
                case "GetAmountPO": return 1250.0;
                case "GetSolicitantePO": return "Solicitante AX";
                case "GetItemGroupPO": return "601-001 Fletes";
                case "ValidaFactura": return p1 == null ? "" : p1.ToString();  // the invoice number, found
                case "DeleteSL":
                case "UpdateSL":
                case "DeleteGDetalle":
                case "DeleteCompGtosLines": return "OK";
            }
            if (p1 is AxaptaRecord) return true;                            // generic "write this record" → bool
            return "OK";
        }
    }
}
