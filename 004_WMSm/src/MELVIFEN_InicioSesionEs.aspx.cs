/*
 * Runs the login page for one account of the warehouse system. On the first request, Page_Load
 * reads the account name from the "Per" query string, loads that account's data, seeds the session
 * keys with empty values and fills the role dropdown. A click on imgEntrar, or a role change
 * before anyone has logged in, checks the typed alias and password and calls ValidaUsuario.
 * ValidaUsuario loads the user into session, saves the user's language and then hands off to
 * CargaRoll. CargaRoll settles the role and the logo and redirects to one of two start pages, so
 * each step depends on session keys written by the one before.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;

namespace WMS_m
{
    public class MELVIFEN_InicioSesionEs : System.Web.UI.Page
    {
        /// <summary>
        /// A new page instance is built for every request, so this value is read again from the
        /// query string in every Page_Load, postbacks included; Page_Load runs before control
        /// events, so it is set by the time imgEntrar_Click reads it.
        /// </summary>
        string BasedeDatos;

        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.HtmlControls.HtmlInputText txtAlias;
        protected System.Web.UI.HtmlControls.HtmlInputPassword txtPassword;
        protected System.Web.UI.HtmlControls.HtmlGenericControl divRol;
        protected DropDownList ddl_ID_Roll;
        protected ImageButton imgEntrar;

        protected void Page_Load(object sender, EventArgs e)
        {
            // The same "Per" value serves both as the database for every later call and as the
            // account name looked up on first load.
            BasedeDatos = Request.QueryString["Per"];

            #region Valida Cuenta

            if (BasedeDatos == null || BasedeDatos.Trim().Length == 0)
            {
                clsMELVIFEN_Utils.muestraError(this, "No ha indicado una base de datos para conectarse a WMS.");
            }
            else
            {
                #region Validar Sesion

                // The account lookup and role binding run only on the first request; postbacks
                // reuse the session values written here.
                if (IsPostBack == false)
                {
                    if (Session["culture"] == null)
                    {
                        // "es-MX" is the default culture that the message branches below compare
                        // against.
                        Session.Add("culture", "es-MX");
                    }
                    loInicioSesion = new clsMELVIFEN_Prc_InicioSesion();
                    if (BasedeDatos != null)
                    {
                        loInicioSesion.BasedeDatos = BasedeDatos.Trim();
                        loInicioSesion.Is_NombreCuenta = BasedeDatos.Trim();
                        loInicioSesion.Idioma = Session["Culture"].ToString();
                        // The lookup here sets the account name and passes id 0; CargaRoll later
                        // calls CargaInfoCuenta the other way round, with an empty name and the
                        // entity id.
                        loInicioSesion.ID_Cuenta = 0;
                        DataSet loDatosCuenta;

                        try
                        {
                            loDatosCuenta = loInicioSesion.CargaInfoCuenta();
                        }
                        catch
                        {
                            // Only "es-MX", "en-US" and "en" get a message; with any other culture
                            // nothing is shown, but the method still returns.
                            if (Session["Culture"].ToString().Equals("es-MX"))
                            {
                                clsMELVIFEN_Utils.muestraError(this, "No puede iniciar sesion en esta cuenta");
                            }
                            else if (Session["Culture"].ToString().Equals("en-US")
                                    || Session["Culture"].ToString().Equals("en"))
                            {
                                clsMELVIFEN_Utils.muestraError(this, "You can not log into this account");
                            }
                            return;
                        }

                        if (loDatosCuenta.Tables[0].Rows.Count > 0)
                        {
                            // The keys are created up front with empty strings so that later
                            // ToString calls find a value; an empty ID_Persona is what
                            // ddl_ID_Roll_SelectedIndexChanged treats as "not logged in yet".
                            Session.Add("ID_Persona", "");
                            Session.Add("ID_Permiso", "");
                            Session.Add("Per_Nombre", "");
                            Session.Add("sBase", "");
                            Session.Add("sEntidad", "");
                            Session.Add("Per_Imagen", "");
                            Session.Add("sRol", "");
                            Session.Add("Rol_Nombre", "");
                            Session.Add("lang", "es-MX");

                            Session.Add("AliasCuenta", loDatosCuenta.Tables[0].Rows[0]["Pem_Alias"].ToString().Trim());
                            Session["sBase"] = loDatosCuenta.Tables[0].Rows[0]["Pem_RazonSocial"].ToString().Trim();
                            Session["sEntidad"] = loDatosCuenta.Tables[0].Rows[0]["ID_PersonaEntidad"].ToString().Trim();

                            clsMELVIFEN_Cat_Roll loRoll = new clsMELVIFEN_Cat_Roll();
                            loRoll.BasedeDatos = BasedeDatos.Trim();
                            // int.Parse throws FormatException if ID_PersonaEntidad is not a whole
                            // number, and that exception is not caught here.
                            loRoll.ID_PersonaEntidad = int.Parse(Session["sEntidad"].ToString());
                            // The entity's roles fill the dropdown, whose SelectedValue CargaRoll
                            // reads after login.
                            ddl_ID_Roll.DataSource = loRoll.CargaRollGlobal();
                            ddl_ID_Roll.DataBind();
                        }
                        else
                        {
                            if (Session["Culture"].ToString().Equals("es-MX"))
                            {
                                clsMELVIFEN_Utils.muestraError(this, "Error : La cuenta no existe en el sistema.");
                            }
                            else
                            {
                                clsMELVIFEN_Utils.muestraError(this, "Error: The account does not exist in the system.");
                            }

                        }
                    }
                }

                #endregion

            }

            #endregion
        }

        private clsMELVIFEN_Prc_InicioSesion loInicioSesion;

        /// <summary>
        /// Also called from ddl_ID_Roll_SelectedIndexChanged with null event args; e is not read
        /// here.
        /// </summary>
        protected void imgEntrar_Click(object sender, ImageClickEventArgs e)
        {
            #region Revisa Datos

            // Only one message shows at a time: a blank alias is reported before a blank password
            // is checked.
            if (txtAlias.Value.Trim().Length == 0)
            {
                clsMELVIFEN_Utils.muestraError(this, "Debe indicar su nombre de usuario.");
            }
            else
            {
                if (txtPassword.Value.Trim().Length == 0)
                {
                    clsMELVIFEN_Utils.muestraError(this, "Debe indicar su contraseña.");
                }
                else
                {
                    // Any exception from ValidaUsuario, including one raised inside CargaRoll,
                    // becomes an on-page message with its text.
                    try
                    {
                        ValidaUsuario(txtAlias.Value.Trim(), txtPassword.Value.Trim(), BasedeDatos);
                    }
                    catch (Exception ex)
                    {
                        clsMELVIFEN_Utils.muestraError(this, "No se completó el proceso de login debido a: " + ex.Message);
                    }
                }
            }

            #endregion
        }

        private void CargaRoll(string fsBase)
        {
            int i = 0;
            // TryParse leaves i at 0 when nothing is selected or the value is not numeric.
            int.TryParse(ddl_ID_Roll.SelectedValue, out i);

            clsMELVIFEN_Prc_InicioSesion loInicioSesion;
            loInicioSesion = new clsMELVIFEN_Prc_InicioSesion();
            loInicioSesion.BasedeDatos = fsBase.Trim();
            // "Id_Persona" reaches the value stored as "ID_Persona", because ASP.NET session keys
            // ignore case.
            loInicioSesion.ID_Persona = int.Parse(Session["Id_Persona"].ToString().Trim());
            loInicioSesion.ID_Cuenta = int.Parse(Session["sEntidad"].ToString().Trim());

            DataSet loDatosCuenta;
            loDatosCuenta = loInicioSesion.CargaUsuarioRoll();

            if (loDatosCuenta.Tables[0].Rows.Count > 0)
            {
                // Example: the dropdown shows role 3 but the user's rows hold only roles 1 and 2,
                // so i becomes 0 and the role from the first row is used instead.
                if (i > 0 && !RollAsignado(loDatosCuenta.Tables[0], i))
                {
                    i = 0;
                }
                if (loDatosCuenta.Tables[0].Rows.Count > 0 || i > 0)
                {
                    // Si el roll seleccionado es mayor que 0 asigna el roll al query 
                    // Si no asigna el roll de la tabla original (puede ser 0 o 1);
                    if (i > 0)
                    {
                        Session["ID_Roll"] = i.ToString();
                        Session["sRol"] = i.ToString();
                        // "rol_Nombre" is the same session entry that Page_Load created as
                        // "Rol_Nombre".
                        Session["rol_Nombre"] = this.ddl_ID_Roll.SelectedItem.Text;
                    }
                    else
                    {
                        Session["ID_Roll"] = loDatosCuenta.Tables[0].Rows[0]["ID_Roll"].ToString().Trim();
                        Session["sRol"] = loDatosCuenta.Tables[0].Rows[0]["ID_Roll"].ToString().Trim();
                        Session["rol_Nombre"] = loDatosCuenta.Tables[0].Rows[0]["Rol_Nombre"].ToString().Trim();
                    }

                    // The same object is reused to load the account again by entity id, this time
                    // to get its image.
                    loInicioSesion.BasedeDatos = fsBase.Trim();
                    loInicioSesion.Is_NombreCuenta = "";
                    loInicioSesion.ID_Cuenta = int.Parse(Session["sEntidad"].ToString().Trim());

                    loDatosCuenta = loInicioSesion.CargaInfoCuenta();
                    if (loDatosCuenta.Tables[0].Rows.Count > 0)
                    {
                        Session["Per_Imagen"] = loDatosCuenta.Tables[0].Rows[0]["Pem_Imagen"].ToString();
                    }
                    else
                    {
                        // When the account has no row, a default image name is passed as the logo.
                        Session["Per_Imagen"] = "SinImagen.png";
                    }
                    // One specific base name sends the user to a different start page. Both
                    // redirects pass the user name, logo and role in the query string. Passing
                    // false there means Response.End is not called, so the request goes on
                    // running.
                    if (Session["sBase"].ToString().Trim() == "FH_TALRANO")
                    {
                        Response.Redirect("MELVIFEN_InicioWMSTalraNo.aspx?Usuario=" + Session["Per_Nombre"].ToString().Trim()
                        + "&Logo=" + Session["Per_Imagen"].ToString().Trim() + "&perm=" + Session["sRol"].ToString(), false);
                    }
                    else
                    {
                        Response.Redirect("MELVIFEN_InicioWMS.aspx?Usuario=" + Session["Per_Nombre"].ToString().Trim()
                        + "&Logo=" + Session["Per_Imagen"].ToString().Trim() + "&perm=" + Session["sRol"].ToString());
                    }
                }
            }
            else
            {
                if (Session["Culture"].ToString().Equals("es-MX"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Error: Usuario sin Roll.");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "Error: User without Roll.");
                }
            }
        }

        /// <summary>
        /// Scans every row; rows whose ID_Roll does not parse as an int are skipped, and an empty
        /// table returns false.
        /// </summary>
        private static bool RollAsignado(DataTable foRoles, int fiRoll)
        {
            foreach (DataRow loRow in foRoles.Rows)
            {
                int liRoll;
                if (int.TryParse(loRow["ID_Roll"].ToString().Trim(), out liRoll) && liRoll == fiRoll)
                {
                    return true;
                }
            }
            return false;
        }

        private void ValidaUsuario(String AUser, String APass, string fsBase)
        {
            loInicioSesion = new clsMELVIFEN_Prc_InicioSesion();
            // The server entry is read from appSettings under "info" plus the sBase value saved on
            // first load; AppSettings.Get returns null when no such key exists.
            Session["sServidor"] = System.Configuration.ConfigurationManager.AppSettings.Get("info" + Session["sBase"].ToString().Trim());
            loInicioSesion.BasedeDatos = fsBase.Trim();
            loInicioSesion.ID_Persona = 0;
            loInicioSesion.Is_Usuario = AUser.Trim();
            loInicioSesion.Is_Contraseña = APass.Trim();
            DataSet loDatos;
            // A non-empty first table means the alias and password matched a user; only its first
            // row is used.
            loDatos = loInicioSesion.CargaUsuario();

            if (loDatos.Tables[0].Rows.Count > 0)
            {
                Session["Per_Nombre"] = loDatos.Tables[0].Rows[0]["Per_Nombre"].ToString().Trim();
                Session["ID_Persona"] = loDatos.Tables[0].Rows[0]["ID_Persona"].ToString().Trim();
                Session["ID_Permiso"] = loDatos.Tables[0].Rows[0]["ID_Permiso"].ToString().Trim();
                // This role is provisional; CargaRoll overwrites sRol with the chosen or first
                // assigned role.
                Session["sRol"] = loDatos.Tables[0].Rows[0]["ID_roll"].ToString().Trim();
                // A missing warehouse is stored as an empty string, so GlAlmacen always holds a
                // string.
                if (loDatos.Tables[0].Rows[0]["ID_Almacen"] == DBNull.Value)
                {
                    Session["GlAlmacen"] = "";
                }
                else
                {
                    Session["GlAlmacen"] = loDatos.Tables[0].Rows[0]["ID_Almacen"].ToString().Trim();
                }
                DataAccess oData = new DataAccess();
                oData.DataBase = Session["sBase"].ToString();
                // Single quotes are doubled inside the values; ID_Persona is put in without quotes
                // as a number and the culture goes in as a quoted string.
                oData.Sentencia = "exec sp_MELVIFEN_GuardaIdiomaUsuario @ID_persona=" + Session["ID_Persona"].ToString().Replace("'", "''")
                + ", @Idioma='" + Session["culture"].ToString().Replace("'", "''") + "'";
                oData.GetData(ref loDatos);
                // CargaRoll must come after the session writes above, because it parses ID_Persona
                // and sEntidad from session.
                CargaRoll(fsBase);
            }
            else
            {
                if (Session["Culture"].ToString().Equals("es-MX"))
                {
                    clsMELVIFEN_Utils.muestraError(this, "Usuario Incorrecto.");
                }
                else
                {
                    clsMELVIFEN_Utils.muestraError(this, "Wrong user.");
                }
            }
        }

        protected void ddl_ID_Roll_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Sin sesion todavia, elegir el rol inicia la sesion con el usuario capturado y ese rol
            if (Session["ID_Persona"].ToString().Trim().Length == 0)
                imgEntrar_Click(sender, null);
            else
                CargaRoll(Session["sBase"].ToString().Trim());
        }
    }
}
