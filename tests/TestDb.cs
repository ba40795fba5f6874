using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;

/// <summary>Test data: runs SQL against the started stand-in (./run.sh db) with the configured login.</summary>
static class TestDb
{
    public static string Web = Environment.GetEnvironmentVariable("WMS_WEB_URL") ?? "http://127.0.0.1:8080";

    public static DataTable Query(string db, string sql, params object[] values)
    {
        var cs = "server='" + ConfigurationManager.AppSettings["FH.Seguridad.Servidor"] + "'; user id='" +
                 ConfigurationManager.AppSettings["FH.Seguridad.Usuario"] + "'; password='" +
                 ConfigurationManager.AppSettings["FH.Seguridad.Password"] + "'; database='" + db + "'";
        for (int i = 0; i < values.Length; i++)
            sql = sql.Replace("{" + i + "}", values[i] == null ? "NULL" : "'" + values[i].ToString().Replace("'", "''") + "'");
        using (var cn = new SqlConnection(cs))
        using (var da = new SqlDataAdapter(sql, cn))
        {
            var dt = new DataTable();
            da.Fill(dt);
            return dt;
        }
    }

    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
}
