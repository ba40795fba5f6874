/*
 * Loads two combo lists for inventory counts against BaseDatos; both share one DataSet that each
 * call refills and returns.
 */
using System.Data;

  public class clsMELVIFEN_Cat_RegConteo
  {
      int lSt_Estatus;
      string lSt_DataBase;
      DataAccess loData = new DataAccess();
      DataSet ldsCatRegConteo = new DataSet();

      public clsMELVIFEN_Cat_RegConteo()
      {
          
      }
      public DataSet CargaCombo()
      {

          loData.DataBase = BaseDatos;
          // Id_Estatus is the only argument, passed by position, and it defaults to 0.
          loData.Sentencia = "sp_MELVIFEN_ConsultaCatInventarioConteo " + Id_Estatus.ToString();

          loData.GetData(ref ldsCatRegConteo);
          return ldsCatRegConteo;
      }

      public DataSet CargaComboUsuario()
      {

          loData.DataBase = BaseDatos;
          // Runs with no arguments, so Id_Estatus has no effect here.
          loData.Sentencia = "sp_MELVIFEN_ConsultaPersonaConteo";

          loData.GetData(ref ldsCatRegConteo);
          return ldsCatRegConteo;
      }
      public string BaseDatos
      {
          get { return lSt_DataBase; }
          set { lSt_DataBase = value; }
      }
      public int Id_Estatus
      {
          get { return lSt_Estatus; }
          set { lSt_Estatus = value; }
      }
}
