/*
 * Master page that guards every content page with a session check and can sign a user in from the
 * query string. Page_Init runs validaSesionActiva, which first calls tryLogInParametrisado. When
 * Per, Log1 and Log2 are present and no user is in session, that method decodes the credentials
 * and runs ValidaUsuario and then CargaRoll. These two fill the account, user and role session
 * keys and redirect to the same page without its query string. Any request still lacking the
 * required keys is sent to the sign-in page, carrying the account stored in wmsCookie. On the
 * first GET, Page_Load refreshes that cookie.
 */
using System;
using System.Configuration;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Wms_Classes;

namespace WMS_m
{
    public partial class MELVIFEN_MasterPageWMS : System.Web.UI.MasterPage
    {
        /// <summary>
        /// Both fields are shared by ValidaUsuario and CargaRoll. Each query replaces ds, and oData
        /// is used only for the language update.
        /// </summary>
        DataSet ds = new DataSet();
        DataAccess oData = new DataAccess();

        /// <summary>
        /// Runs after the content page's Load. On the first GET it writes wmsCookie with Cuenta set
        /// to the current base for one day. The cookie is refreshed when it already has Cuenta,
        /// created when there is no cookie, and left alone when a cookie lacks Cuenta. Errors are
        /// ignored.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            clsFHL_Bitacora_Base.TipoProcesoActual = clsFHL_Bitacora_Base.TipoProceso.pagesLoad;
            // Reading sBase here cannot fail on a missing key, because validaSesionActiva in
            // Page_Init has already redirected such requests.
            clsFHL_Bitacora_Base.BaseDeDatosBitacora = Session["sBase"].ToString().Trim();
            if (!IsPostBack)
            {
                try
                {
                    if (Request.Cookies["wmsCookie"] != null)
                    {
                        if (Request.Cookies["wmsCookie"]["Cuenta"] != null)
                        {
                            // Update the cookie as desired.
                            HttpCookie myCookie = new HttpCookie("wmsCookie");
                            myCookie["Cuenta"] = Session["sBase"].ToString();
                            myCookie.Expires = DateTime.Now.AddDays(1);
                            Response.Cookies.Add(myCookie);
                        }
                    }
                    else
                    {
                        // Update the cookie as desired.
                        HttpCookie myCookie = new HttpCookie("wmsCookie");
                        myCookie["Cuenta"] = Session["sBase"].ToString();
                        myCookie.Expires = DateTime.Now.AddDays(1);
                        Response.Cookies.Add(myCookie);
                    }
                }
                catch { }
            }
        }

        /// <summary>
        /// The master's Init runs before the content page's Load, and Response.Redirect ends the
        /// response. A request without a session therefore never reaches content code that reads
        /// session keys.
        /// </summary>
        protected void Page_Init(object sender, EventArgs e)
        {
            validaSesionActiva();
        }


        /// <summary>
        /// Parameterised sign-in has to run before the check, so a valid Per/Log1/Log2 request
        /// fills the session instead of being sent to sign-in. The || is evaluated after the |, so
        /// a null ID_Persona short-circuits the rest.
        /// </summary>
        private void validaSesionActiva()
        {
            tryLogInParametrisado();

            // A failed sign-in leaves ID_Persona "" (and sServidor set): that is no session either.
            if (Session["ID_Persona"] == null || Session["ID_Persona"].ToString().Trim().Length == 0 | Session["sEntidad"] == null | Session["sBase"] == null | Session["sServidor"] == null)
            {
                // With a cookie whose Cuenta is "X", the URL is
                // "MELVIFEN_InicioSesionEs.aspx?Per=X". Without the cookie, Per is empty.
                string lsURL = "MELVIFEN_InicioSesionEs.aspx?Per=" + (Request.Cookies["wmsCookie"] == null ? "" : Request.Cookies["wmsCookie"]["Cuenta"]);
                Response.Redirect(lsURL);
            }
        }



        /// <summary>
        /// The session is abandoned first, but the cookie survives, so the sign-in page still
        /// receives the last account as Per.
        /// </summary>
        protected void imgCerrarSesion_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Session.Abandon();
            Response.Redirect("MELVIFEN_InicioSesionEs.aspx?Per=" + (Request.Cookies["wmsCookie"] == null ? "" : Request.Cookies["wmsCookie"]["Cuenta"]));
        }

        /// <summary>
        /// For example, an sBase of "FH_ALTA_01" contains "FH_ALTA_" and goes to the TalraNo home.
        /// Any other base goes to MELVIFEN_InicioWMS.aspx.
        /// </summary>
        protected void imgMELVIFEN_InicioWMS_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            // The sign-in sends FH_TALRANO to the TalraNo home too.
            if (Session["sBase"].ToString().Trim().Contains("FH_ALTA_") || Session["sBase"].ToString().Trim() == "FH_TALRANO")
                Response.Redirect("MELVIFEN_InicioWMSTalraNo.aspx");
            else
                Response.Redirect("MELVIFEN_InicioWMS.aspx");        
        }

        protected void imgMELVIFEN_Prc_OrdenSalidaCabEs_Click(object sender, System.Web.UI.ImageClickEventArgs e)
        {
            Response.Redirect("MELVIFEN_Prc_OrdenSalidaCabEs.aspx");
        }

        /// <summary>
        /// Acts only when all three query parameters are present and no user id is in session, so a
        /// signed-in user's later requests with the same URL do nothing.
        /// </summary>
        private void tryLogInParametrisado()
        {

            //Verificamos si se crean sesion
            if ((Request.QueryString["Per"] != null && Request.QueryString["Log1"] != null && Request.QueryString["Log2"] != null)
                && (Session["ID_Persona"] == null || Session["ID_Persona"].ToString().Trim().Length == 0))
            {
                {
                    //Borramos la cookie
                    if (Request.Cookies["wmsCookie"] != null)
                    {
                        // Update the cookie as desired.
                        HttpCookie myCookie = new HttpCookie("wmsCookie");
                        // An already-expired cookie with the same name makes the browser delete
                        // wmsCookie. Page_Load writes a fresh one after the sign-in redirect.
                        myCookie.Expires = DateTime.Now.AddDays(-1);
                        Response.Cookies.Add(myCookie);
                    }

                    if (Session["culture"] == null)
                    {
                        Session.Add("culture", "es-MX");
                    }

                    // Per serves as the working base until ValidaUsuario replaces it with the
                    // account's Pem_RazonSocial.
                    Session["sBase"] = Request.QueryString["Per"];

                    String AUser;
                    String APass;

                    AUser = "";
                    APass = "";
                    try
                    {
                        // Log1 and Log2 are Base64 of UTF-8 text. If decoding throws, the values
                        // not yet decoded stay "", and ValidaUsuario runs with them.
                        AUser = Encoding.UTF8.GetString(Convert.FromBase64String(Request.QueryString["Log1"]));
                        APass = Encoding.UTF8.GetString(Convert.FromBase64String(Request.QueryString["Log2"]));
                    }
                    catch { }


                    ValidaUsuario(AUser, APass, Session["sBase"].ToString().Trim());
                }
            }
        }

        /// <summary>
        /// Loads the account by name, with ID_Cuenta 0, before the user, because the user lookup
        /// and the later role lookup need the entity and base it yields.
        /// </summary>
        private void ValidaUsuario(string AUser, string APass, string fsBase)
        {
            clsMELVIFEN_Prc_InicioSesion oInicioSesion = new clsMELVIFEN_Prc_InicioSesion();

            oInicioSesion.BasedeDatos = fsBase.Trim();
            oInicioSesion.Is_NombreCuenta = fsBase.Trim();
            // "Culture" and "culture" name the same entry, because session keys are
            // case-insensitive. tryLogInParametrisado has already ensured it exists.
            oInicioSesion.Idioma = Session["Culture"].ToString();
            oInicioSesion.ID_Cuenta = 0;
            ds = oInicioSesion.CargaInfoCuenta();

            //Guardamos los datos de la cuenta
            Session["sEntidad"] = ds.Tables[0].Rows[0]["ID_PersonaEntidad"].ToString().Trim();
            Session["sBase"] = ds.Tables[0].Rows[0]["Pem_RazonSocial"].ToString().Trim();
            Session["AliasCuenta"] = ds.Tables[0].Rows[0]["Pem_Alias"].ToString().Trim();
            // The server setting is looked up by "info" plus the base. A base "X" reads
            // appSettings key "infoX", and a missing key stores null, which then fails the session
            // check.
            Session["sServidor"] = ConfigurationManager.AppSettings.Get("info" + Session["sBase"].ToString().Trim());

            oInicioSesion.BasedeDatos = fsBase.Trim();
            oInicioSesion.ID_Persona = 0;
            oInicioSesion.Is_Usuario = AUser.Trim();
            oInicioSesion.Is_Contraseña = APass.Trim();
            ds = oInicioSesion.CargaUsuario();

            if (ds.Tables[0].Rows.Count > 0)
            {
                Session["Per_Nombre"] = ds.Tables[0].Rows[0]["Per_Nombre"].ToString().Trim();
                // "Id_Persona" is the same session entry that validaSesionActiva reads as
                // "ID_Persona", since keys ignore case.
                Session["Id_Persona"] = ds.Tables[0].Rows[0]["Id_Persona"].ToString().Trim();
                Session["Id_Permiso"] = ds.Tables[0].Rows[0]["Id_Permiso"].ToString().Trim();
                Session["sRol"] = ds.Tables[0].Rows[0]["Id_roll"].ToString().Trim();


                // A NULL warehouse is stored as "", not as DBNull.
                if (ds.Tables[0].Rows[0]["Id_Almacen"] == System.DBNull.Value)
                    Session["GlAlmacen"] = "";
                else
                    Session["GlAlmacen"] = ds.Tables[0].Rows[0]["Id_Almacen"].ToString().Trim();

                //Se actualiza el idioma del usuario
                oData.DataBase = Session["sBase"].ToString();
                // Single quotes in the culture are doubled before being placed in the SQL text.
                // The default gives "@Idioma='es-MX'".
                oData.Sentencia = "exec sp_MELVIFEN_GuardaIdiomaUsuario @id_persona=" + Session["Id_Persona"].ToString() + ", @Idioma='" + Session["culture"].ToString().Replace("'", "''") + "'";
                oData.GetData(ref ds);

                CargaRoll(fsBase);
            }
            else
            {
                // fsBase is the original Per value, not the Pem_RazonSocial now held in sBase.
                Response.Redirect("MELVIFEN_InicioSesionEs.aspx?Per=" + fsBase);
            }
        }

        /// <summary>
        /// Needs Id_Persona and sEntidad to be numeric text, because int.Parse throws otherwise. It
        /// overwrites the sRol set by ValidaUsuario with the role from this lookup.
        /// </summary>
        private void CargaRoll(String fsBase)
        {
            clsMELVIFEN_Prc_InicioSesion oInicioSesion = new clsMELVIFEN_Prc_InicioSesion();

            oInicioSesion.BasedeDatos = fsBase.Trim();
            oInicioSesion.ID_Persona = int.Parse(Session["Id_Persona"].ToString().Trim());
            oInicioSesion.ID_Cuenta = int.Parse(Session["sEntidad"].ToString().Trim());
            ds = oInicioSesion.CargaUsuarioRoll();

            if (ds.Tables[0].Rows.Count > 0)
            {
                Session["ID_Roll"] = ds.Tables[0].Rows[0]["ID_Roll"].ToString().Trim();
                Session["sRol"] = ds.Tables[0].Rows[0]["ID_Roll"].ToString().Trim();
                Session["rol_Nombre"] = ds.Tables[0].Rows[0]["Rol_Nombre"].ToString().Trim();

                //Carga información de la Cuenta
                oInicioSesion.BasedeDatos = fsBase.Trim();
                // An empty account name with a numeric ID_Cuenta loads the account by id. A
                // missing row falls back to SinImagen.png.
                oInicioSesion.Is_NombreCuenta = "";
                oInicioSesion.ID_Cuenta = int.Parse(Session["sEntidad"].ToString().Trim());
                ds = oInicioSesion.CargaInfoCuenta();

                if (ds.Tables[0].Rows.Count > 0)
                {
                    Session["Per_Imagen"] = ds.Tables[0].Rows[0]["Pem_Imagen"].ToString();
                }
                else
                {
                    Session["Per_Imagen"] = "SinImagen.png";
                }

                // The URL server variable holds the path without the query string.
                // "/app/MELVIFEN_InicioWMS.aspx" becomes "MELVIFEN_InicioWMS.aspx", so the
                // redirect drops Per, Log1 and Log2.
                string toRedirect = Request.ServerVariables["URL"];
                toRedirect = toRedirect.Substring(toRedirect.LastIndexOf("/") + 1);

                Response.Redirect(toRedirect);
            }
            else
            {
                Response.Redirect("MELVIFEN_InicioSesionEs.aspx?Per=" + fsBase);
            }
        }


    }
}
