/*
 * Home page for one group of accounts. It lists outbound order headers through the
 * clsFHL_Prc_OrdenSalida_Mobil_TalraNo class and offers a ticket report. The grid is loaded from
 * session values and the search box, and its header is decorated only when rows come back. The
 * edit button always writes Session["ID_Incidencia"], clearing it when no ticket is chosen. The
 * report button leaves a user-specific query and a template name in session and opens the shared
 * Excel popup page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Wms_Classes;

namespace WMS_m
{
    public partial class MELVIFEN_InicioWMSTalraNo : System.Web.UI.Page
    {

        /// <summary>
        /// Fills the grid only on the first GET. Later postbacks reload it only when
        /// cargaGridOrdenSalida is called again.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {

            if (!IsPostBack)
            {
                cargaGridOrdenSalida();
            }
        }

        /// <summary>
        /// Writing "" when the field is blank means the edit page finds an empty ticket id, not one
        /// left over from an earlier visit.
        /// </summary>
        protected void imgMELVIFEN_Prc_OrdenSalidaCabEditEs_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            if (txtID_Incidencia.Value.Trim() != "")
            {
                Session["ID_Incidencia"] = txtID_Incidencia.Value.Trim();
            }
            else
            {
                Session["ID_Incidencia"] = "";
            }
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEditEsTalraNo.aspx");
        }

        /// <summary>
        /// The header row is touched only when the first table has rows, so it exists by then. An
        /// empty result shows a message instead. Any exception, including a missing session key or
        /// a missing table, is reported through muestraError.
        /// </summary>
        private void cargaGridOrdenSalida()
        {
            try
            {
                int _i;

                clsFHL_Prc_OrdenSalida_Mobil_TalraNo oData = new clsFHL_Prc_OrdenSalida_Mobil_TalraNo(Session["sBase"].ToString().Trim());
                // A failed TryParse leaves _i at 0, so a non-numeric ID_Persona or sRol becomes 0.
                oData.ID_PersonaUsuario = int.TryParse(Session["ID_Persona"].ToString(), out _i) ? _i : _i;
                oData.ID_Roll = int.TryParse(Session["sRol"].ToString(), out _i) ? _i : _i;
                oData.busquedaBus = txtBuscaOrdenSalida.Value.Trim();

                DataSet ds = oData.ConsultaOrdenesSalidaCab();

                if (ds.Tables[0].Rows.Count > 0)
                {
                    grdOrdenSalida.DataSource = ds;
                    grdOrdenSalida.DataBind();

                    grdOrdenSalida.HeaderRow.TableSection = TableRowSection.TableHeader;
                    TableCellCollection cel = grdOrdenSalida.HeaderRow.Cells;

                    cel[0].Attributes.Add("data-toggle", "true");
                    cel[0].Attributes.Add("data-class", "expand");

                    cel[1].Attributes.Add("data-class", "expand");
                    cel[2].Attributes.Add("data-hide", "phone");
                    cel[3].Attributes.Add("data-class", "expand");
                    cel[4].Attributes.Add("data-hide", "phone,tablet");
                    cel[5].Attributes.Add("data-hide", "phone");
                    cel[6].Attributes.Add("data-class", "expand");
                    cel[7].Attributes.Add("data-hide", "phone,tablet");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "No se ha encontrado informacion.");
                }
            }
            catch(Exception err)
            {
                clsMELVIFEN_Utils.muestraError(this, err.Message);
            }
        }

        protected void imgMELVIFEN_PrcSeguimiento_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            try
            {
                clsMELVIFEN_Prc_OrdenSalida_Mobil Cls = new clsMELVIFEN_Prc_OrdenSalida_Mobil(HttpContext.Current.Session["sBase"].ToString());
                DataAccess oData = new DataAccess();

                int liPersonaUsuario;
                int.TryParse(Session["ID_Persona"].ToString(), out liPersonaUsuario);
                string lsSentencia = "EXEC sp_MELVIFEN_ReporteTicketsMobil @ID_PersonaUsuario = " + liPersonaUsuario.ToString();

                //Se asigna la base de datos de la cuuenta que se está utilizando. (Se utiliza la misma clase que WMS)
                oData.DataBase = "FH_TALRANO";

                //Obtiene ruta del archivo
                string lsRutaArchivo = Server.MapPath("") + "\\informes\\" + Session["sBase"].ToString();
                string lsPlantilla = "TicketsGenerados.xls";

                // Opening TicketsGenerados.xls under informes\<sBase> comes first. If it fails,
                // the exception skips GeneraRptExcel and its message is shown.
                FlexCel.XlsAdapter.XlsFile oFile = new FlexCel.XlsAdapter.XlsFile(true);
                oFile.Open(lsRutaArchivo + "\\" + lsPlantilla);

                // The template name is passed without .xls, and OSDM becomes the output file name.
                GeneraRptExcel(lsSentencia, "TicketsGenerados", "OSDM");
            }
            catch(Exception err)
            {
                clsMELVIFEN_Utils.muestraError(this, err.Message);
            }
        }

        /// <summary>
        /// Session.Add overwrites existing keys, so only the latest report request is kept. The
        /// keys are set before the script that opens MELVIFEN_Prc_GeneraExcel.aspx is registered,
        /// and registering again under the same type and key "ajax" emits the script only once.
        /// </summary>
        private void GeneraRptExcel(string lsSentencia, string lsPlantilla, string NombreArchivo)
        {
            HttpContext.Current.Session.Add("XlsSentencia", lsSentencia);
            HttpContext.Current.Session.Add("XlsPlantilla", lsPlantilla);
            HttpContext.Current.Session.Add("XlsNomArchivo", NombreArchivo);
            HttpContext.Current.Session.Add("XlsBase", "");

            System.Text.StringBuilder SB = new System.Text.StringBuilder();

            SB.Append("<script language='javascript'>");
            SB.Append("window.open('MELVIFEN_Prc_GeneraExcel.aspx','Impresion','width=10,height=10,scrollbars=NO,left=250,top=350,Location=NO,Menubar=NO,Status=NO,Toolbar=NO')");
            SB.Append("</script>");

            ScriptManager.RegisterStartupScript(this, GetType(), "ajax", SB.ToString(), false);
        }

    }
}
