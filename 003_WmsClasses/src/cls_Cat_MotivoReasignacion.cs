/*
 * Loads a catalog for one type through a stored procedure in BasedeDatos, which starts as a fixed
 * database name. The caller's combo flag and ID_Tipo are passed straight through.
 */
using System.Data;

public class cls_Cat_MotivoReasignacion
    {
        /// <summary>
        /// Ids start at -1, so a catalog query made without setting ID_Tipo sends -1 as the type.
        /// </summary>
        int m_ID_MotivoReasignacion = -1;
        int m_ID_Tipo = -1;
        string m_moRe_Descripcion = "";
        string m_BasedeDatos = "FH_DISTRIBUCION";
        public int ID_MotivoReasignacion
        {
            get { return m_ID_MotivoReasignacion; }
            set { m_ID_MotivoReasignacion = value; }
        } 
        public string moRe_Descripcion
        {
            get { return m_moRe_Descripcion; }
            set { m_moRe_Descripcion = value; }
        }
        public string BasedeDatos
        {
            get { return m_BasedeDatos; }
            set { m_BasedeDatos = value; }
        }
         public int ID_Tipo
        {
            get { return m_ID_Tipo; }
            set { m_ID_Tipo = value; }
        }

       private DataAccess oData = new DataAccess();

        public DataSet MuestraCatalogo(int ParaCombo)
        {
            oData.DataBase = BasedeDatos;
            DataSet dsCatalogo = new DataSet();
            // Both integers go into the statement as plain numbers; e.g. ParaCombo 1 with the
            // default ID_Tipo ends the statement with 1,-1.
            oData.Sentencia = "exec sp_FHL_MuestraCat_MotivoReasignacion " + ParaCombo.ToString() + "," + ID_Tipo.ToString();
            oData.GetData(ref dsCatalogo);
            return dsCatalogo;
        }



    }
