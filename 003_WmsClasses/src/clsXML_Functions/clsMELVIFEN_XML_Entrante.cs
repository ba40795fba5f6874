/*
 * Stores the incoming transaction and its Wst_03 response through stored procedures, reusing the
 * parsing and response building of clsMELVIFEN_XML. Xen_XML_ArchivoNombre and Xen_XML are aliases
 * for XML_ArchivoNombre and strXML, and their names match the @Xen_ parameters added in
 * XML_Entrante_Guarda.
 */
using System;

namespace clsXML_Functions
{
    public  class clsMELVIFEN_XML_Entrante :clsMELVIFEN_XML
    {
        public int ID_XML_Entrante {get;set;}
        
        public clsMELVIFEN_XML_Entrante():
            this("")
        {
                
        }
        public clsMELVIFEN_XML_Entrante(string _BaseDeDatos):
            base(_BaseDeDatos)
        {

        }
        public bool XML_Entrante_Guarda()
        {
            Sentencia = "EXEC sp_MELVIFEN_XML_Entrante ";
            ParamAdd("@ID_XML_Tipo");
            ParamAdd("@ID_PersonaUsuario");
            ParamAdd("@ID_Estatus");
            ParamAdd("@Xen_XML_ArchivoNombre");
            ParamAdd("@Xen_XML");
            // On success asignaValores runs before code 0 is reported with the procedure's
            // message; on failure the same message is reported with code 1.
            bool result = ExecConResultadoStd();
            if (result)
            {
                asignaValores();
                return generaResultado(0, MensajeDeResultado);
            }
            return generaResultado(1, MensajeDeResultado);
        }

        public bool XML_Saliente_Guarda()
        {
            // When no database is set, for example because BaseDeDatos_set never ran, the outgoing
            // record falls back to a fixed database name.
            if(BaseDeDatos == null || BaseDeDatos.Trim().Length == 0)
            {
                BaseDeDatos = "FH_BOSTON";
            }
            Sentencia = "EXEC sp_MELVIFEN_XML_Saliente ";
            ParamAdd("@ID_XML_Entrante");
            ParamAdd("@ID_PersonaUsuario");
            // ID_XML_Entrante must come from an earlier XML_Entrante_Guarda, and
            // MELVIFEN_Wst_03_Resp from GeneraWst03.
            ParamAdd("@Xsa_XML",MELVIFEN_Wst_03_Resp_ToString());
            bool result = ExecConResultadoStd();
            if (result)
            {
                asignaValores();
                return generaResultado(0, MensajeDeResultado);
            }
            return generaResultado(1, MensajeDeResultado);
 
        }
        /// <summary>
        /// Reading or writing this property reads or writes XML_ArchivoNombre in the base class, so
        /// both names always hold the same value.
        /// </summary>
        public string Xen_XML_ArchivoNombre
        {
            get { return XML_ArchivoNombre; }
            set { XML_ArchivoNombre = value; }
        }
        public string Xen_XML
        {
            get { return strXML; }
            set { strXML = value; }
        }

        public void test()
        {

        }

        
    }
}
