/*
 * Reads and saves EntidadNegocio groups through stored procedures. Each method writes an execute
 * text from the properties into one DataAccess whose database comes from BasedeDatos, so
 * BasedeDatos must be set before any call. The class has no base class and keeps its own database
 * name. CargaEntidadNegocioGrupo fills and returns dsEntidadNegG, while every other method fills
 * and returns ldsEntidadNegocioGrupo. Integer values are written unquoted, and strings are escaped
 * with EscapaSql and quoted.
 */
using System; 
using System.Data; 
using System.Web; 

/// <summary>
/// Summary description for clsMELVIFEN_Cat_EntidadNegocioGrupo
/// </summary>
    public class clsMELVIFEN_Cat_EntidadNegocioGrupo
    {
        #region variables
        private int lI_ID_EntidadNegocioGrupo;
        private int lI_ID_EntidadNegocio;
        private int lI_ID_PersonaUsuario;
        private string lSt_Eng_Descripcion;
        private System.DateTime lDt_Eng_FechaRegistro;
        private int lI_TipoBusqueda; 
        private string lSt_BasedeDatos;
        private string lSt_Eng_Nombre;  
        DataAccess loData = new DataAccess();
        /// <summary>
        /// Two result fields exist, so the DataSet returned by CargaEntidadNegocioGrupo is a
        /// different object from the one the other four methods return.
        /// </summary>
        DataSet dsEntidadNegG = new DataSet();  
        private DataSet ldsEntidadNegocioGrupo = new DataSet();
        #endregion 
        #region constructores
        public clsMELVIFEN_Cat_EntidadNegocioGrupo()
        {
        }
        #endregion

        #region metodos
        private static string EscapaSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        public DataSet CargaGrid(string Busqueda)
        {
            loData.DataBase = BasedeDatos;
            // Busqueda must be non-null because it is trimmed before escaping. An empty search is
            // sent as ''.
            loData.Sentencia = "execute sp_MELVIFEN_CargaGridEntidadNegocioGrupo '" + EscapaSql(Busqueda.Trim()) + "'";
            loData.GetData(ref ldsEntidadNegocioGrupo);
            return ldsEntidadNegocioGrupo;
        }
        /// <summary>
        /// Despite its name, this saves a partner group through
        /// sp_MELVIFEN_GuardaEntidadNegocioGrupo with id, user and name. A null Eng_Nombre is
        /// concatenated as an empty string, so it is sent as ''.
        /// </summary>
        public DataSet GuardaMaterialPeligroso()
        {
            loData.DataBase = BasedeDatos;
            // The two IDs go unquoted, so zero is sent as 0. Eng_Nombre is escaped but not
            // trimmed.
            loData.Sentencia = "execute sp_MELVIFEN_GuardaEntidadNegocioGrupo " + ID_EntidadNegocioGrupo.ToString() + "," + ID_PersonaUsuario.ToString() + ",'" + EscapaSql(Eng_Nombre) + "'";
            loData.GetData(ref ldsEntidadNegocioGrupo);
            return ldsEntidadNegocioGrupo;
        }
        public DataSet CargaDatos()
        {
            loData.DataBase = BasedeDatos;
            // Only the group ID is sent, unquoted, so zero is passed as 0.
            loData.Sentencia = "execute sp_MELVIFEN_EntidadNegocioGrupoCargaDatos " + ID_EntidadNegocioGrupo.ToString();
            loData.GetData(ref ldsEntidadNegocioGrupo);
            return ldsEntidadNegocioGrupo;
        }
        public DataSet CargaCombo()
        {
            loData.DataBase = BasedeDatos;
            // Fixed filters are sent (zero IDs, an empty description and TipoBusqueda 1), and only
            // the user ID comes from the object. With ID_PersonaUsuario 4, the call ends
            // @ID_PersonaUsuario = 4.
            loData.Sentencia = "execute sp_MELVIFEN_ConsultaCatEntidadNegocioGrupo @ID_EntidadNegocioGrupo = 0,@ID_EntidadNegocio = 0,@Eng_Descripcion = '',@TipoBusqueda = 1,@ID_PersonaUsuario = " + ID_PersonaUsuario.ToString();
            loData.GetData(ref ldsEntidadNegocioGrupo);
            return ldsEntidadNegocioGrupo;
        } 
        public DataSet CargaEntidadNegocioGrupo()
        { 
            loData.DataBase = BasedeDatos;
            // Sends the same five arguments as CargaCombo but by position: group, entidad,
            // description, TipoBusqueda, user. Eng_Descripcion must be non-null because it is
            // trimmed.
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioGrupo " + ID_EntidadNegocioGrupo.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim();
            loData.Sentencia = loData.Sentencia + ",'" + EscapaSql(Eng_Descripcion.ToString().Trim()) + "'," + TipoBusqueda.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim();
            loData.GetData(ref dsEntidadNegG);
            return dsEntidadNegG;

        }
        #endregion

        #region get y set
        public int ID_EntidadNegocioGrupo
        { 
            get { return lI_ID_EntidadNegocioGrupo; }
            set { lI_ID_EntidadNegocioGrupo = value; }
        }
        public int ID_EntidadNegocio
        { 
            get { return lI_ID_EntidadNegocio; }
            set { lI_ID_EntidadNegocio = value; }
        }
        public int ID_PersonaUsuario
        {
            get { return lI_ID_PersonaUsuario; }
            set { lI_ID_PersonaUsuario = value; }
        }
        public string Eng_Descripcion
        {
            get { return lSt_Eng_Descripcion; }
            set { lSt_Eng_Descripcion = value; }
        }
        public System.DateTime Eng_FechaRegistro
        {
            get { return lDt_Eng_FechaRegistro; }
            set { lDt_Eng_FechaRegistro = value; }
        }
        public int TipoBusqueda
        {
            get { return lI_TipoBusqueda; }
            set { lI_TipoBusqueda = value; }
        }
        public string BasedeDatos
        {
            get { return lSt_BasedeDatos; }
            set { lSt_BasedeDatos = value; }
        }
        public string Eng_Nombre
        {
            get { return lSt_Eng_Nombre; }
            set { lSt_Eng_Nombre = value; }
        }
        #endregion
    }
