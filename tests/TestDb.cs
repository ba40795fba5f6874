using System;
using System.Data;
using MySqlConnector;

/// <summary>Test data: runs SQL straight on the started MariaDB (./run.sh db), values as parameters @p0, @p1, ...</summary>
static class TestDb
{
    public static string Web = Environment.GetEnvironmentVariable("WMS_WEB_URL") ?? "http://127.0.0.1:8080";

    public static DataTable Query(string db, string sql, params object[] values)
    {
        using (var cn = new MySqlConnection("Server=127.0.0.1;Port=3306;User ID=wms;Password=wms;Database=" + db))
        using (var cmd = new MySqlCommand(sql, cn))
        {
            for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("@p" + i, values[i]);
            cn.Open();
            var dt = new DataTable();
            using (var rd = cmd.ExecuteReader()) dt.Load(rd);
            return dt;
        }
    }

    public static string Unique(string prefix) => prefix + Guid.NewGuid().ToString("N").Substring(0, 8);
}
