using System;
using System.Data;

/// <summary>
/// Saves and lists a person's favourite products through two stored procedures. Each method puts
/// the built statement into the inherited Sentencia and hands execution to the base class helpers.
/// </summary>
public class clsMELVIFEN_PersonaProductoFavorito : clsFHL_ClaseBase
{
    public int ID_PersonaProductoFavorito { get; set; }
    public int ID_Estatus { get; set; }
    public int ID_PersonaUsuario { get; set; }
    public int ID_Persona { get; set; }
    public double ID_Producto { get; set; }
    public DateTime Ppf_FechaRegistro { get; set; }

    public clsMELVIFEN_PersonaProductoFavorito()
    {
        
    }

    public bool Guarda()
    {
        // Any id below 1, or a product id of 0 or less, is sent as NULL. For example, ID_Estatus 0
        // becomes "@ID_Estatus = NULL".
        this.Sentencia = "EXEC sp_MELVIFEN_PersonaProductoFavorito " +
                "@ID_Estatus = " + (this.ID_Estatus < 1 ? "NULL" : this.ID_Estatus.ToString()) + "," +
                "@ID_PersonaUsuario = " + (this.ID_PersonaUsuario < 1 ? "NULL" : this.ID_PersonaUsuario.ToString()) + "," +
                "@ID_Persona = " + (this.ID_Persona < 1 ? "NULL" : this.ID_Persona.ToString()) + "," +
                "@ID_Producto = " + (this.ID_Producto <= 0 ? "NULL" : this.ID_Producto.ToString());

        return this.ExecConResultadoStd();
    }

    public DataSet Consulta()
    {
        // An ID_Persona below 1 sends "@ID_Persona = NULL".
        this.Sentencia = "EXEC sp_MELVIFEN_PersonaProductoFavorito_Consulta " +
                "@ID_Persona = " + (this.ID_Persona < 1 ? "NULL" : this.ID_Persona.ToString()) + "";

        return this.GeneraSet();
    }
}
