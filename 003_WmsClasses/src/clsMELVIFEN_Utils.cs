using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.UI;

/// <summary>
/// Helpers shared by the pages and the classes: messages and scripts for a page, the last table
/// of a result and a list turned into a DataTable.
/// </summary>
public static class clsMELVIFEN_Utils
{
    public static void muestraError(Page page, string mensaje)
    {
        registraScript(page, "alert('" + HttpUtility.JavaScriptStringEncode(mensaje) + "');");
    }

    public static void muestraExito(Page page, string mensaje)
    {
        registraScript(page, "alert('" + HttpUtility.JavaScriptStringEncode(mensaje) + "');");
    }

    public static void registraScript(Page page, string script)
    {
        page.ClientScript.RegisterStartupScript(page.GetType(), Guid.NewGuid().ToString(), script, true);
    }

    public static DataTable LastTable(this DataSet ds)
    {
        return ds.Tables[ds.Tables.Count - 1];
    }

    public static DataTable ToDataTable<T>(this IEnumerable<T> collection)
    {
        return clsMELVIFEN_PersistDataUtilies.ToDataTable(collection);
    }
}
