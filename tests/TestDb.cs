using System;
using System.Data;
using MySqlConnector;

[assembly: Xunit.TestFramework("KeepsTestConfiguration", "Tests")]

/// <summary>Test data: runs SQL straight on the started MariaDB (./run.sh db), values as parameters @p0, @p1, ...</summary>
static class TestDb
{
    public static string Web = Environment.GetEnvironmentVariable("WMS_WEB_URL") ?? "http://127.0.0.1:8080";

    public static DataTable Query(string db, string sql, params object[] values)
    {
        using (var cn = new MySqlConnection("Server=127.0.0.1;Port=" + (Environment.GetEnvironmentVariable("WMS_MARIADB_PORT") ?? "3306") + ";User ID=wms;Password=wms;Database=" + db))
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

    /// <summary>The web session a page's classes read, as the sign-in leaves it (Session["sBase"] = the account database),
    /// on the given request or a new one, which becomes HttpContext.Current.</summary>
    public static System.Web.SessionState.HttpSessionState Session(string sBase, System.Web.HttpContext ctx = null)
    {
        ctx = ctx ?? new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/wms/", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
        System.Web.SessionState.SessionStateUtility.AddHttpSessionStateToContext(ctx, new System.Web.SessionState.HttpSessionStateContainer("t",
            new System.Web.SessionState.SessionStateItemCollection(), new System.Web.HttpStaticObjectsCollection(), 20, true,
            System.Web.HttpCookieMode.UseCookies, System.Web.SessionState.SessionStateMode.InProc, false));
        System.Web.HttpContext.Current = ctx;
        ctx.Session["sBase"] = sBase;
        return ctx.Session;
    }

    /// <summary>A stand-in's folder (run.sh starts them in .run/ of this checkout), or the one the variable names.</summary>
    public static string RunDir(string name, string variable)
    {
        string dir = Environment.GetEnvironmentVariable(variable);
        if (!string.IsNullOrEmpty(dir)) return dir;
        var d = new System.IO.DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
        while (d != null && !System.IO.File.Exists(System.IO.Path.Combine(d.FullName, "run.sh"))) d = d.Parent;
        return System.IO.Path.Combine(d.FullName, ".run", name);
    }
}

/// <summary>
/// Mono's System.Web puts its web configuration in place of the program's the first time a request is made, and
/// outside a web host that one has no appSettings (the connection settings). Tests that run a job inside a
/// session make such a request: let it happen once, before any test runs, and keep the test's own configuration.
/// </summary>
public class KeepsTestConfiguration : Xunit.Sdk.XunitTestFramework
{
    public KeepsTestConfiguration(Xunit.Abstractions.IMessageSink sink) : base(sink)
    {
        var cfg = typeof(System.Configuration.ConfigurationManager).GetField("configSystem",
            System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic);
        object own = cfg.GetValue(null);
        new System.Web.HttpContext(new System.Web.HttpRequest("", "http://127.0.0.1/", ""), new System.Web.HttpResponse(new System.IO.StringWriter()));
        cfg.SetValue(null, own);
    }
}
