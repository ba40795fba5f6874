/*
 * Runs the sign-in stored procedures (account lookup, user and password check, user roles and
 * password changes) through its own DataAccess instance. Each method first points that instance at
 * BasedeDatos, then builds a call from the properties and fills the shared ldsInicioSesion through
 * GetData. Callers must set BasedeDatos and the properties that method reads before calling it.
 */
using System;
using System.Data;

	public class clsMELVIFEN_Prc_InicioSesion
	{
        private int lI_ID_Cuenta;
        private int lI_ID_Persona;
        private string lSt_Is_NombreCuenta;
        private string lSt_Is_Usuario;
        private string lSt_Is_Contraseña;
        private string lSt_Is_ContraseñaNueva;
        private string lSt_DataBase;
        /// <summary>
        /// One DataAccess and one DataSet are shared by every call on this instance; the results of
        /// all methods are written into this same DataSet field.
        /// </summary>
        DataAccess loData = new DataAccess();
        DataSet ldsInicioSesion = new DataSet();

        public int ID_Cuenta
        {
            get
            {
                return lI_ID_Cuenta;
            }

            set
            {
                lI_ID_Cuenta = value;
            }
        }

        public int ID_Persona
        {
            get
            {
                return lI_ID_Persona;
            }

            set
            {
                lI_ID_Persona = value;
            }
        }

        public string Is_NombreCuenta
        {
            get
            {
                return lSt_Is_NombreCuenta;
            }

            set
            {
                lSt_Is_NombreCuenta = value;
            }
        }

        public string Is_Usuario
        {
            get
            {
                return lSt_Is_Usuario;
            }

            set
            {
                lSt_Is_Usuario = value;
            }
        }

        public string Is_Contraseña
        {
            get
            {
                return lSt_Is_Contraseña;
            }

            set
            {
                lSt_Is_Contraseña = value;
            }
        }

        public string Is_ContraseñaNueva
        {
            get
            {
                return lSt_Is_ContraseñaNueva;
            }

            set
            {
                lSt_Is_ContraseñaNueva = value;
            }
        }

        public string BasedeDatos
        {
            get { return lSt_DataBase; }
            set { lSt_DataBase = value; }
        }

        public string Idioma { get; set; }

        public clsMELVIFEN_Prc_InicioSesion()
        {

        }

        /// <summary>
        /// Doubles single quotes so user names and passwords stay inside their SQL literals; for
        /// example, "a'b" becomes "a''b".
        /// </summary>
        private static string SqlTexto(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// The statement starts with the procedure name and no EXEC keyword. Is_NombreCuenta must
        /// not be null, because ToString and Trim are called on it.
        /// </summary>
        public DataSet CargaInfoCuenta()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_InicioSesionCuenta " + ID_Cuenta.ToString().Trim() + ",'" + SqlTexto(Is_NombreCuenta.ToString().Trim()) + "'";
            // The field is passed by ref, so whatever GetData leaves in it is what this method
            // returns.
            loData.GetData(ref ldsInicioSesion);
            return ldsInicioSesion;
        }

        public DataSet CargaUsuario()
        {
            loData.DataBase =BasedeDatos;
            // Sends the person ID, user name and password as positional arguments, all trimmed;
            // leading or trailing spaces in the password are therefore not sent.
            loData.Sentencia = "sp_MELVIFEN_InicioSesionUsuario " + ID_Persona.ToString().Trim() + ",'" + SqlTexto(Is_Usuario.ToString().Trim()) + "','" + SqlTexto(Is_Contraseña.ToString().Trim()) + "'";
            loData.GetData(ref ldsInicioSesion);
            return ldsInicioSesion;
        }

        public DataSet CargaUsuarioRoll()
        {
            loData.DataBase = BasedeDatos;
            // Both IDs are numbers and are written without quotes, so this call needs no escaping.
            loData.Sentencia = "sp_MELVIFEN_InicioSesionUsuarioRoll " + ID_Persona.ToString().Trim() + "," + ID_Cuenta.ToString().Trim();
            loData.GetData(ref ldsInicioSesion);
            return ldsInicioSesion;
        }

        public DataSet ActualizaContraseña()
        {
            loData.DataBase = BasedeDatos;
            // Is_ContraseñaNueva must be set first; this call and ActualizaContraseñaGlobal send
            // the same arguments to different procedures.
            loData.Sentencia = "sp_MELVIFEN_InicioSesionUsuarioContraseña " + ID_Persona.ToString().Trim() + ",'" + SqlTexto(Is_ContraseñaNueva.ToString().Trim()) + "'";
            loData.GetData(ref ldsInicioSesion);
            return ldsInicioSesion;
        }
        public DataSet ActualizaContraseñaGlobal()
        {
            loData.DataBase = BasedeDatos;
            loData.Sentencia = "sp_MELVIFEN_InicioSesionUsuarioContraseñaGlobal " + ID_Persona.ToString().Trim() + ",'" + SqlTexto(Is_ContraseñaNueva.ToString().Trim()) + "'";
            loData.GetData(ref ldsInicioSesion);
            return ldsInicioSesion;
        }
    }
