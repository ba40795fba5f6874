/*
 * Runs billing work through the inherited Sentencia and base execution methods. It saves a sales
 * order header, starts a billing calculation over a date range and reference, and queries report
 * lists. DataBase is a pass-through to the inherited BaseDeDatos. consultaReportes sets that to
 * "FH_ADS", and the value stays for later calls on the same instance. Dates left at
 * DateTime.MinValue are sent as NULL, and all other dates are formatted as yyyyMMdd HH:mm:ss.
 */
using System;
using System.Data;


namespace Wms_Classes
{
    public class clsMELVIFEN_Prc_Facturacion : clsFHL_ClaseBase
    {

        #region Propiedades
        public DateTime FechaInicio { get; set; }
        public DateTime FechaTermino { get; set; }

        public String Referencia { get; set; }

        /// <summary>
        /// Reads and writes the inherited BaseDeDatos directly, so both names always hold the same
        /// value.
        /// </summary>
        public string DataBase
        {
            get
            {
                return BaseDeDatos;
            }
            set
            {
                BaseDeDatos = value;
            }
        }

        public string ErrorFacturacion { get; set; }

        public string ConsecutivoPV
        {
            get; set;
        }
        public string NoInventario
        {
            get; set;
        }
        public string ID_Moneda
        {
            get; set;
        }
        public Int32 ID_Departamento
        {
            get; set;
        }
        public Int32 ID_PersonaEntidad
        {
            get; set;
        }
        public Int32 ID_PersonaUsuario
        {
            get; set;
        }
        public Int32 ID_RecID
        {
            get; set;
        }
        public string ID_Incidencia
        {
            get; set;
        }

        private string Pem_Servidor { get; set; }

        private string StringConnection { get; set; }

        #endregion
        #region METODOS


        public clsMELVIFEN_Prc_Facturacion() : base()
        {

        }

        public bool GuardaPedidoVenta()
        {
            // Positional call; ConsecutivoPV, NoInventario and Referencia fall back to '' when
            // null, ID_Departamento is sent quoted, and ID_RecID is sent unquoted. ID_Moneda has
            // no null fallback, so a null value throws at ToString.
            Sentencia = "exec sp_MELVIFEN_PedidoVentaCab '" + (this.ConsecutivoPV ?? "").Replace("'", "''") + "','" + (this.NoInventario ?? "").Replace("'", "''") + "','" + ID_Departamento.ToString() + "','" + ID_Moneda.ToString().Replace("'", "''") + "','" + (Referencia ?? "").Replace("'", "''") + "'," + ID_RecID.ToString();

            return ExecConResultadoStd();


        }

        public bool GeneraCalculo()
        {
            // Builds SQL text from Referencia without changing the property: "null" for blank, or
            // the quoted and escaped value. A null Referencia throws here.
            string referenciaSql;
            if (Referencia.Trim().Length == 0) referenciaSql = "null"; else referenciaSql = "'" + Referencia.Replace("'", "''") + "'";


            // Report 1 is always requested with ID_Incidencia and ID_Estatus set to NULL; only the
            // user, the two dates and the reference vary.
            Sentencia = "EXEC sp_MELVIFEN_FacturacionEnvioCuentas @ID_Reporte = 1," +
                "@ID_Incidencia = NULL," +
                "@ID_PersonaRegistra = " + this.ID_PersonaUsuario.ToString() +
                ",@FechaInicio = " + (this.FechaInicio == DateTime.MinValue ? "NULL" : "'" + this.FechaInicio.ToString("yyyyMMdd HH:mm:ss") + "'") +
                ",@FechaTermino = " + (this.FechaTermino == DateTime.MinValue ? "NULL" : "'" + this.FechaTermino.ToString("yyyyMMdd HH:mm:ss") + "'") +
                ",@ID_Estatus = NULL,@Referencia = " + referenciaSql.Trim();


            return this.ExecConResultadoStd();
        }

        public DataSet consultaReportes()
        {
            // Overwrites the instance's database, so calls made afterwards on this object also run
            // against FH_ADS unless DataBase is set again.
            this.DataBase = "FH_ADS";
            // A zero or negative ID_PersonaEntidad is sent as NULL.
            this.Sentencia = "EXEC [sp_MELVIFEN_PersonaEntidadOpcionConfiguracionConsultaReportes] @ID_PersonaEntidad = " + (this.ID_PersonaEntidad <= 0 ? "NULL" : this.ID_PersonaEntidad.ToString());
            return this.GeneraSet();
        }

        public DataSet consultaFacturacionDestinos()
        {
            // Runs on whatever DataBase currently holds; each date that is left unset is sent as
            // NULL.
            this.Sentencia = "EXEC [sp_MELVIFEN_RPT_FacturacionDestinos] @FechaInicio = " + (this.FechaInicio == DateTime.MinValue ? "NULL" : "'" + this.FechaInicio.ToString("yyyyMMdd HH:mm:ss") + "'") +
                                                                    ",@FechaTermino = " + (this.FechaTermino == DateTime.MinValue ? "NULL" : "'" + this.FechaTermino.ToString("yyyyMMdd HH:mm:ss") + "'");
            return this.GeneraSet();
        }

        #endregion
    }
}
