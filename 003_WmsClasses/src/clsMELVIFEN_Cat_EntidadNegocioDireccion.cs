/*
 * Sends an address record of an EntidadNegocio to stored procedures by building the call text from
 * its properties. A caller fills the properties and BasedeDatos, then calls one method.
 * EntidadNegocioDireccion passes every field by position with the OptWeb the caller chose. Guarda
 * passes named parameters with @OptWeb fixed at 1 through the base class's Sentencia and
 * ExecConResultadoStd. The three query methods pass only search keys, and they share one
 * DataAccess and one DataSet field. Every string value goes through EscapaSql before it is put
 * between quotes.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security; 

/// <summary>
/// Entidad de Catalogos la cual maneja la informacion de EntidadNegocio
/// </summary>
    public class clsMELVIFEN_Cat_EntidadNegocioDireccion:clsFHL_ClaseBase
    {
        #region Variables
        private int lI_OptWeb;
        private int lI_ID_EntidadNegocio;
        private int lI_ID_EntidadNegocioDireccion;
        /// <summary>
        /// The partner IDs are written as bare numbers by EntidadNegocioDireccion, even when zero.
        /// Guarda turns zero or below into NULL.
        /// </summary>
        private int lI_ID_EntidadNegocioPartner;
        private int lI_ID_EntidadNegocioPartnerDireccion;
        private int lI_ID_Estatus;
        private int lI_ID_Zona; 
        /// <summary>
        /// Unlike the other ID fields, this one is a string, so both save methods trim, escape and
        /// quote it rather than writing it as a number.
        /// </summary>
        private string lSt_ID_Pais;
        private int  lI_ID_Estado;
        private int  lI_ID_DelegacionMunicipio;
        private int  lI_ID_Colonia;
        private int  lI_ID_PersonaUsuario;
        /// <summary>
        /// No method here sends this date. It is only carried through its property.
        /// </summary>
        private System.DateTime lDt_End_FechaRegistro;
        private int lI_End_Confirmado;
        private string lSt_End_Pais;
        private string lSt_End_Estado; 
        private string lSt_End_Ciudad;
        private string lSt_End_Colonia; 
        private string lSt_End_Calle; 
        private string lSt_End_Numero;
        private string lSt_End_CP;
        private string lSt_End_Telefono;
        private string lSt_End_Telefono2;
        private string lSt_End_Telefono3;
        private string lSt_End_NoCelular;
        private string lSt_End_Fax;
        private string lSt_End_Contacto;
        private string lSt_End_Contacto2;
        private string lSt_End_Contacto3;
        private string lSt_End_ContactoTerciado;
        private string lSt_End_Email;
        /// <summary>
        /// Sent unquoted by EntidadNegocioDireccion. Guarda does not send it, nor
        /// End_InstruccionesEntrega or End_ClaveAx.
        /// </summary>
        private int lI_End_ForaneoLocal;
        private string lSt_End_Referencia; 
        private string lSt_End_Area; 
        private string lSt_End_ZonaCliente;
        private string lSt_End_InstruccionesEntrega;
         /// <summary>
         /// Read only by ConsultaEntidadNegocioDireccion, where it is the last positional argument.
         /// </summary>
         private int lI_TipoBusqueda;
        private string lSt_DataBase;
        /// <summary>
        /// Every query method overwrites DataBase and Sentencia on this one DataAccess and hands
        /// this one DataSet to GetData. As a result, all of them return the same DataSet field.
        /// </summary>
        DataAccess loData = new DataAccess();
        DataSet ldsCatEN = new DataSet();

        /// <summary>
        /// These start as empty strings so the Trim calls on them need no null check. If either is
        /// set to null through its property, the methods that trim it throw.
        /// </summary>
        private string vEnd_ClaveAx = "";
        private string vEne_RazonSocial = "";

        #endregion

        #region Constructores
        public clsMELVIFEN_Cat_EntidadNegocioDireccion()
        {
        }
        #endregion

        #region Metodos

        /// <summary>
        /// Doubles every single quote so the value can sit inside a '...' literal; for example,
        /// O'Neil becomes O''Neil. A null input comes back as null, which string concatenation then
        /// writes as nothing.
        /// </summary>
        private static string EscapaSql(string valor)
        {
            return valor == null ? null : valor.Replace("'", "''");
        }

        /// <summary>
        /// Builds one positional call, so the appended values must follow the procedure's parameter
        /// order exactly. Inserting a value anywhere shifts every later argument.
        /// </summary>
        public DataSet EntidadNegocioDireccion()
        {
            // Only this field is defaulted. Every other string property read below must already be
            // non-null, because each is dereferenced with ToString().Trim() before EscapaSql sees
            // it.
            if (End_InstruccionesEntrega == null){
                End_InstruccionesEntrega = "";
            }

                loData.DataBase = BasedeDatos; 
                // Integers are written bare and strings are quoted after trimming and escaping,
                // and zero IDs stay 0 rather than NULL. With OptWeb 2, ID_EntidadNegocio 15,
                // ID_EntidadNegocioDireccion 0, ID_Estatus 1 and ID_Pais "MX", the text begins
                // sp_MELVIFEN_EntidadNegocioDireccion 2,15,0,1,'MX',.
                loData.Sentencia = "sp_MELVIFEN_EntidadNegocioDireccion " + OptWeb.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + "," + ID_EntidadNegocioDireccion.ToString().Trim() + "," + ID_Estatus.ToString().Trim() + ",'" + EscapaSql(ID_Pais.ToString().Trim()) + "',";
                loData.Sentencia = loData.Sentencia + ID_Estado.ToString().Trim() + "," + ID_PersonaUsuario.ToString().Trim() + ",'" + EscapaSql(End_Calle.ToString().Trim()) + "','" + EscapaSql(End_CP.ToString().Trim()) + "','" + EscapaSql(End_Telefono.ToString().Trim()) + "','" + EscapaSql(End_Telefono2.ToString().Trim()) + "',";
                loData.Sentencia = loData.Sentencia + "'" + EscapaSql(End_Telefono3.ToString().Trim()) + "','" + EscapaSql(End_NoCelular.ToString().Trim()) + "','" + EscapaSql(End_Fax.ToString().Trim()) + "','" + EscapaSql(End_Contacto.ToString().Trim()) + "','" + EscapaSql(End_Contacto2.ToString().Trim()) + "','" + EscapaSql(End_Contacto3.ToString().Trim()) + "',";
                loData.Sentencia = loData.Sentencia + "'" + EscapaSql(End_Email.ToString().Trim()) + "','" + EscapaSql(End_Referencia.ToString().Trim()) + "'," + ID_EntidadNegocioPartner.ToString().Trim() + "," + ID_EntidadNegocioPartnerDireccion.ToString().Trim() +"," + ID_Zona.ToString().Trim() + ",";
                loData.Sentencia = loData.Sentencia + ID_DelegacionMunicipio.ToString().Trim() + "," + ID_Colonia.ToString().Trim() + "," + End_Confirmado.ToString().Trim() + ",'" + EscapaSql(End_Pais.ToString().Trim()) + "','" + EscapaSql(End_Estado.ToString().Trim()) + "','" + EscapaSql(End_Ciudad.ToString().Trim()) + "',";
                loData.Sentencia = loData.Sentencia + "'" + EscapaSql(End_Colonia.ToString().Trim()) + "','" + EscapaSql(End_Numero.ToString().Trim()) + "','" + EscapaSql(End_ContactoTerciado.ToString().Trim()) + "'," + End_ForaneoLocal.ToString().Trim() + ",'" + EscapaSql(End_Area.ToString().Trim()) + "','" + EscapaSql(End_ZonaCliente.ToString().Trim()) + "'";
                loData.Sentencia = loData.Sentencia + ",'" + EscapaSql(End_InstruccionesEntrega.ToString().Trim()) + "'";
                // The ClaveAx argument is appended only when it is not blank, which gives the call
                // one extra trailing argument. With End_ClaveAx " A1 ", the text ends ,'A1'.
                loData.Sentencia += vEnd_ClaveAx.Trim().Length == 0 ? "" : ",'" + EscapaSql(vEnd_ClaveAx.Trim()) + "'";

                // GetData receives ldsCatEN by reference, so the method returns whatever GetData
                // leaves in that field.
                loData.GetData(ref ldsCatEN);
            
            return ldsCatEN;
        }
        public bool Guarda()
        {
            // Named parameters make order irrelevant here, and null strings are accepted. Each
            // integer of zero or less and each null or blank string is sent as NULL. With
            // ID_EntidadNegocio 7 and ID_EntidadNegocioDireccion 0, the text starts @OptWeb =
            // 1,@ID_EntidadNegocio = 7,@ID_EntidadNegocioDireccion = NULL.
            Sentencia = "sp_MELVIFEN_EntidadNegocioDireccion @OptWeb = 1,"
                + "@ID_EntidadNegocio = "+(ID_EntidadNegocio <= 0?"NULL":ID_EntidadNegocio.ToString())
                + ",@ID_EntidadNegocioDireccion = "+(ID_EntidadNegocioDireccion <= 0?"NULL" : ID_EntidadNegocioDireccion.ToString())
                + ",@ID_Estatus = "+(ID_Estatus <= 0 ?"NULL":ID_Estatus.ToString())
                + ",@ID_Pais = "+(ID_Pais==null || ID_Pais.Trim().Length==0?"NULL":"'"+EscapaSql(ID_Pais.Trim())+"'")
                + ",@ID_Estado = "+(ID_Estado<=0?"NULL":ID_Estado.ToString())
                + ",@ID_PersonaUsuario = "+(ID_PersonaUsuario <= 0?"NULL":ID_PersonaUsuario.ToString())
                + ",@End_Calle = "+(End_Calle==null || End_Calle.Trim().Length==0?"NULL":"'"+EscapaSql(End_Calle.Trim())+"'")
                + ",@End_CP = "+(End_CP==null || End_CP.Trim().Length==0?"NULL":"'"+EscapaSql(End_CP.Trim())+"'")
                + ",@End_Telefono = "+(End_Telefono==null || End_Telefono.Trim().Length==0?"NULL":"'"+EscapaSql(End_Telefono.Trim())+"'")
                + ",@End_Telefono2 = "+(End_Telefono2==null || End_Telefono2.Trim().Length==0?"NULL":"'"+EscapaSql(End_Telefono2.Trim())+"'")
                + ",@End_Telefono3 = "+(End_Telefono3==null || End_Telefono3.Trim().Length==0?"NULL":"'"+EscapaSql(End_Telefono3.Trim())+"'")
                + ",@End_NoCelular = "+(End_NoCelular==null || End_NoCelular.Trim().Length==0?"NULL":"'"+EscapaSql(End_NoCelular.Trim())+"'")
                + ",@End_Fax = "+(End_Fax==null || End_Fax.Trim().Length==0?"NULL":"'"+EscapaSql(End_Fax.Trim())+"'")
                + ",@End_Contacto = "+(End_Contacto==null || End_Contacto.Trim().Length==0?"NULL":"'"+EscapaSql(End_Contacto.Trim())+"'")
                + ",@End_Contacto2 = "+(End_Contacto2==null || End_Contacto2.Trim().Length==0?"NULL":"'"+EscapaSql(End_Contacto2.Trim())+"'")
                + ",@End_Contacto3 = "+(End_Contacto3==null || End_Contacto3.Trim().Length==0?"NULL":"'"+EscapaSql(End_Contacto3.Trim())+"'")
                + ",@End_Email = "+(End_Email==null || End_Email.Trim().Length==0?"NULL":"'"+EscapaSql(End_Email.Trim())+"'")
                + ",@End_Referencia = "+(End_Referencia==null || End_Referencia.Trim().Length==0?"NULL":"'"+EscapaSql(End_Referencia.Trim())+"'")
                + ",@ID_EntidadNegocioPartner = "+(ID_EntidadNegocioPartner<=0?"NULL":ID_EntidadNegocioPartner.ToString())
                + ",@ID_EntidadNegocioPartnerDireccion = "+(ID_EntidadNegocioPartnerDireccion <= 0?"NULL":ID_EntidadNegocioPartnerDireccion.ToString())
                + ",@ID_Zona = "+(ID_Zona <= 0?"NULL":ID_Zona.ToString())
                + ",@ID_DelegacionMunicipio = "+(ID_DelegacionMunicipio<=0?"NULL":ID_DelegacionMunicipio.ToString())
                + ",@ID_Colonia = "+(ID_Colonia <= 0?"NULL":ID_Colonia.ToString())
                + ",@End_Confirmado = "+(End_Confirmado<=0?"NULL":End_Confirmado.ToString())
                + ",@End_Pais = "+(End_Pais==null || End_Pais.Trim().Length==0?"NULL":"'"+EscapaSql(End_Pais.Trim())+"'")
                + ",@End_Estado = "+(End_Estado==null || End_Estado.Trim().Length==0?"NULL":"'"+EscapaSql(End_Estado.Trim())+"'")
                + ",@End_Ciudad = "+(End_Ciudad==null || End_Ciudad.Trim().Length==0?"NULL":"'"+EscapaSql(End_Ciudad.Trim())+"'")
                + ",@End_Colonia = "+(End_Colonia==null || End_Colonia.Trim().Length==0?"NULL":"'"+EscapaSql(End_Colonia.Trim())+"'")
                + ",@End_Numero = "+(End_Numero==null || End_Numero.Trim().Length==0?"NULL":"'"+EscapaSql(End_Numero.Trim())+"'")
                + ",@End_ContactoTerciado = "+(End_ContactoTerciado==null || End_ContactoTerciado.Trim().Length==0?"NULL":"'"+EscapaSql(End_ContactoTerciado.Trim())+"'")
                + ",@End_Area = "+(End_Area==null || End_Area.Trim().Length==0?"NULL":"'"+EscapaSql(End_Area.Trim())+"'")
                + ",@End_ZonaCliente = "+(End_ZonaCliente==null || End_ZonaCliente.Trim().Length == 0?"NULL":"'"+EscapaSql(End_ZonaCliente.Trim())+"'")
                + (Ene_Referencia == null || Ene_Referencia.Trim().Length == 0? "" : ",@Ene_Referencia = '" + EscapaSql(Ene_Referencia.Trim()) + "'");
            // Sentencia here is the base class property, not loData.Sentencia, so this method does
            // not touch loData or ldsCatEN. It returns the result of ExecConResultadoStd
            // unchanged.
            return ExecConResultadoStd();

        }

        public DataSet ConsultaEntidadNegocioDireccion()
        {
            loData.DataBase = BasedeDatos;
            // Sends four positional arguments: direccion ID, entidad ID, quoted street and
            // TipoBusqueda. End_Calle must be non-null, and zero IDs are sent as 0.
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioDireccion " + ID_EntidadNegocioDireccion.ToString().Trim() + "," + ID_EntidadNegocio.ToString().Trim() + ",'" + EscapaSql(End_Calle.ToString().Trim()) + "'," + TipoBusqueda.ToString().Trim(); ;
            loData.GetData(ref ldsCatEN);
            return ldsCatEN;
        }

        public DataSet ConsultaEntidadNegocioDireccionClaveAx()
        {
            loData.DataBase = BasedeDatos;
            // Ene_RazonSocial is always quoted, so an empty one is sent as '' rather than NULL,
            // while a blank End_ClaveAx becomes NULL. For example, Ene_RazonSocial "Norte" with no
            // clave gives ...Ax 'Norte',NULL.
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioDireccionAx '"+EscapaSql(Ene_RazonSocial.Trim())+"'," + (End_ClaveAx.Trim().Length == 0 ? "NULL":"'"+EscapaSql(End_ClaveAx.Trim())+"'");
            loData.GetData(ref ldsCatEN);
            return ldsCatEN;
        }
        public DataSet buscaPorReferencia()
        {
            loData.DataBase = BasedeDatos;
            // Calls the same procedure as ConsultaEntidadNegocioDireccion, but by name and with
            // only two parameters. Each becomes NULL when its ID is zero or less or its text is
            // null or blank, and End_Calle and TipoBusqueda are not read.
            loData.Sentencia = "sp_MELVIFEN_ConsultaCatEntidadNegocioDireccion @ID_EntidadNegocio = " + (ID_EntidadNegocio <= 0 ? "NULL" : ID_EntidadNegocio.ToString()) 
                +",@End_Referencia = "+(End_Referencia == null || End_Referencia.Trim().Length == 0 ?"NULL":"'"+EscapaSql(End_Referencia.Trim())+"'") ;
            loData.GetData(ref ldsCatEN);
            return ldsCatEN;
        }

        #endregion

        #region Get_Set
        public int OptWeb
        {
            set { lI_OptWeb = value; }
            get { return lI_OptWeb; }
        }
        public int ID_EntidadNegocio
        {
            set { lI_ID_EntidadNegocio = value; }
            get { return lI_ID_EntidadNegocio; }
        }
        public int ID_EntidadNegocioDireccion
        {
            set { lI_ID_EntidadNegocioDireccion = value; }
            get { return lI_ID_EntidadNegocioDireccion; }
        }
        public int ID_EntidadNegocioPartner
        {
            set { lI_ID_EntidadNegocioPartner = value; }
            get { return lI_ID_EntidadNegocioPartner; }
        }
        public int ID_EntidadNegocioPartnerDireccion
        {
            get { return lI_ID_EntidadNegocioPartnerDireccion; }
            set { lI_ID_EntidadNegocioPartnerDireccion = value; }
        }
        public int ID_Estatus
        {
            set { lI_ID_Estatus = value; }
            get { return lI_ID_Estatus; }
        }
        public int ID_Zona
        {
            set { lI_ID_Zona = value; }
            get { return lI_ID_Zona; }
        }
        public string ID_Pais
        {
            set { lSt_ID_Pais = value; }
            get { return lSt_ID_Pais; }
        }
        public int ID_Estado
        {
            set { lI_ID_Estado = value; }
            get { return lI_ID_Estado; }
        }
        public int ID_DelegacionMunicipio
        {
            set { lI_ID_DelegacionMunicipio = value; }
            get { return lI_ID_DelegacionMunicipio; }
        }
        public int ID_Colonia
        {
            set { lI_ID_Colonia = value; }
            get { return lI_ID_Colonia; }
        }
        public int ID_PersonaUsuario
        {
            set { lI_ID_PersonaUsuario = value; }
            get { return lI_ID_PersonaUsuario; }
        }
        public System.DateTime End_FechaRegistro
        {
            get { return lDt_End_FechaRegistro; }
            set { lDt_End_FechaRegistro = value; }
        }
        /// <summary>
        /// An int flag. Guarda sends zero or below as NULL, while EntidadNegocioDireccion writes it
        /// as a bare number.
        /// </summary>
        public int End_Confirmado
        {
            get { return lI_End_Confirmado; }
            set { lI_End_Confirmado = value; }
        }
        public string End_Pais
        {
            get { return lSt_End_Pais; }
            set { lSt_End_Pais = value; }
        }
        public string End_Estado
        {
            get { return lSt_End_Estado; }
            set { lSt_End_Estado = value; }
        }
        public string End_Ciudad
        {
            set { lSt_End_Ciudad = value; }
            get { return lSt_End_Ciudad; }
        }
        public string End_Colonia
        {
            get { return lSt_End_Colonia; }
            set { lSt_End_Colonia = value; }
        }
        public string End_Calle
        {
            set { lSt_End_Calle = value; }
            get { return lSt_End_Calle; }
        }
        public string End_Numero
        {
            set { lSt_End_Numero = value; }
            get { return lSt_End_Numero; }
        }
        public string End_CP
        {
            set { lSt_End_CP = value; }
            get { return lSt_End_CP; }
        }
        public string End_Telefono
        {
            set { lSt_End_Telefono = value; }
            get { return lSt_End_Telefono; }
        }
        public string End_Telefono2
        {
            set { lSt_End_Telefono2 = value; }
            get { return lSt_End_Telefono2; }
        }
        public string End_Telefono3
        {
            set { lSt_End_Telefono3 = value; }
            get { return lSt_End_Telefono3; }
        }
        public string End_NoCelular
        {
            set { lSt_End_NoCelular = value; }
            get { return lSt_End_NoCelular; }
        }
        public string End_Fax
        {
            set { lSt_End_Fax = value; }
            get { return lSt_End_Fax; }
        }
        public string End_Contacto
        {
            set { lSt_End_Contacto = value; }
            get { return lSt_End_Contacto; }
        }
        public string End_Contacto2
        {
            get { return lSt_End_Contacto2; }
            set { lSt_End_Contacto2 = value; }
        }
        public string End_Contacto3
        {
            set { lSt_End_Contacto3 = value; }
            get { return lSt_End_Contacto3; }
        }
        public string End_ContactoTerciado
        {
            set { lSt_End_ContactoTerciado = value; }
            get { return lSt_End_ContactoTerciado; }
        }
        public string End_Email
        {
            set { lSt_End_Email = value; }
            get { return lSt_End_Email; }
        }
        public int End_ForaneoLocal
        {
            set { lI_End_ForaneoLocal = value; }
            get { return lI_End_ForaneoLocal; }
        }
        public string End_Referencia
        {
            set { lSt_End_Referencia = value; }
            get { return lSt_End_Referencia; }
        }
        public string End_Area
        {
            set { lSt_End_Area = value; }
            get { return lSt_End_Area; }
        }
        public string End_ZonaCliente
        {
            set { lSt_End_ZonaCliente = value; }
            get { return lSt_End_ZonaCliente; }
        }
        public string End_InstruccionesEntrega
        {
            set { lSt_End_InstruccionesEntrega = value; }
            get { return lSt_End_InstruccionesEntrega; }
        }
         public string End_ClaveAx
        {
            set { vEnd_ClaveAx = value; }
            get { return vEnd_ClaveAx; }
        }
         public string Ene_RazonSocial
        {
            set { vEne_RazonSocial = value; }
            get { return vEne_RazonSocial; }
        }
         public int TipoBusqueda
         {
             set { lI_TipoBusqueda = value; }
             get { return lI_TipoBusqueda; }
         }
         /// <summary>
         /// Reads and writes the base class's BaseDeDatos rather than a field of this class, so the
         /// base class holds the same value the query methods copy into loData.DataBase.
         /// </summary>
         public string BasedeDatos
         {
             set { BaseDeDatos = value; }
             get { return this.BaseDeDatos; }
         }
         /// <summary>
         /// Appended to Guarda's call as the last named parameter, and only when it is not blank.
         /// No other method sends it.
         /// </summary>
         public string Ene_Referencia { get; set; }

        #endregion
    }
