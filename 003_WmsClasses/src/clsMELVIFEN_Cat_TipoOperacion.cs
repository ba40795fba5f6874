/*
 * Reads the operation-type catalog, filtered by a description, for a list or a combo. Callers set
 * BasedeDatos and top_Descripcion, then pass the mode to MuestraCatalogo.
 */
using System;
using System.Data;


public class clsMELVIFEN_Cat_TipoOperacion
{
	//Propiedades
    private DataAccess oData = new DataAccess();
    private DataSet dsTipoOperacion = new DataSet();

    private int m_ID_TipoOperacion = 0;
    private int m_Id_PersonaOperador = 0;
    private string m_top_Descripcion = "";

    private string m_BasedeDatos = "";
    public string BasedeDatos
    {
        set { m_BasedeDatos = value; }
        get { return m_BasedeDatos; }
    }

    public int ID_TipoOperacion{
        set { m_ID_TipoOperacion = value; }
        get { return m_ID_TipoOperacion; }
    }
    public int Id_PersonaOperador
    {
        set { m_Id_PersonaOperador = value; }
        get { return m_Id_PersonaOperador; }
    }
    public string top_Descripcion
    {
        set { m_top_Descripcion = value; }
        get { return m_top_Descripcion; }
    }

    public DataSet MuestraCatalogo(int ParaCombo){
			oData.DataBase = BasedeDatos; 
			// A null description takes the first branch. Concatenating null yields nothing, so the
			// procedure receives ''. The ParaCombo integer follows unquoted as the second
			// argument.
			oData.Sentencia = "exec sp_TipoOperacionConsulta '" + (top_Descripcion == null ? top_Descripcion : top_Descripcion.Replace("'", "''")) + "'," + ParaCombo.ToString();
			oData.GetData(ref dsTipoOperacion);

		    return dsTipoOperacion;
    }

}
