/*
 * Fetches period-type rows for a lookup list from the database in BasedeDatos, filtered by
 * peri_Descripcion and shaped by the ParaCombo flag.
 */
using System;
using System.Data;

    public class cls_FHL_Periocidad
    {
        int m_ID_TipoPeriocidad = 0;
        string m_peri_Descripcion = "";
        string m_BasedeDatos = "";
        bool m_Paracombo=false;
        DataAccess loData = new DataAccess();
        DataSet dsPeriocidad = new DataSet();


        public cls_FHL_Periocidad()
        {
        }
        public DataSet CargaCombo()
        {
            loData.DataBase = BasedeDatos;
            // peri_Descripcion must not be null, because it is trimmed, and its quotes are
            // doubled. ParaCombo is written with bool.ToString, so the statement ends with e.g.
            // 'x',False.
            loData.Sentencia = "EXEC sp_FHL_Consulta_Tipo_Periocidad '" + peri_Descripcion.Trim().Replace("'", "''") + "'," 
                + ParaCombo.ToString();
            loData.GetData(ref dsPeriocidad);
            return dsPeriocidad;
        }
        public string BasedeDatos
        {
            get { return m_BasedeDatos; }
            set { m_BasedeDatos = value; }
        }
        public int ID_TipoPeriocidad
        {
            get { return m_ID_TipoPeriocidad; }
            set { m_ID_TipoPeriocidad = value; }
        }
        public string peri_Descripcion
        {
            get { return m_peri_Descripcion; }
            set { m_peri_Descripcion = value; }
        }
        public bool ParaCombo
        {
            get { return m_Paracombo; }
            set { m_Paracombo = value; }
        }
    }
