// Stands in for the online shop's REST API (a Magento-2-style store) that the web service's
// FHL_Wst_43 / FHL_Wst_44 (001_clsXMLFunctions/src/clsMELVIFEN_Wst_43.cs, _44.cs) push stock to.
// Its address and login are the rows of sp_MELVIFEN_Wst_Consulta_Credenciales (db/accounts/200_wst.sql).
//   POST /rest/V1/integration/admin/token   {"username","password"}  -> "<token>" (a JSON string)
//   PUT  /rest/V1/products/<sku>            {"product":{"extension_attributes":{"stock_item":{"qty":n,"is_in_stock":b}}}}
//   PUT  /rest/async/bulk/V1/products       [{"product":{"sku":"..","extension_attributes":{"stock_item":{"qty":n}}}}, ...]
//   GET  /received[?sku=<sku>]              what it has received, newest last (JSON array)
// The PUTs need "Authorization: Bearer <token>" from the token POST. Everything is kept in memory.
// Usage: dotnet Shop.dll [--port 8095] [--user wms] [--password wms]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ShopStandIn
{
    static class Program
    {
        static readonly object Lock = new object();
        static readonly HashSet<string> Tokens = new HashSet<string>();
        static readonly List<JsonObject> Received = new List<JsonObject>();
        static string User = "wms", Password = "wms";

        static int Main(string[] args)
        {
            int port = 8095;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--user") User = args[i + 1];
                else if (args[i] == "--password") Password = args[i + 1];
            }
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("shop stand-in on http://127.0.0.1:" + port + "/");
            while (true)
            {
                var ctx = listener.GetContext();
                try { Handle(ctx); }
                catch (Exception ex) { Reply(ctx, 500, JsonSerializer.Serialize(new { message = ex.Message })); }
            }
        }

        static void Handle(HttpListenerContext ctx)
        {
            string method = ctx.Request.HttpMethod, path = ctx.Request.Url.AbsolutePath;
            string body;
            using (var rd = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = rd.ReadToEnd();
            Console.WriteLine(method + " " + path + " " + body);

            if (method == "GET" && path == "/received")
            {
                string sku = ctx.Request.QueryString["sku"];
                lock (Lock)
                    Reply(ctx, 200, new JsonArray(Received.Where(r => sku == null || (string)r["sku"] == sku)
                        .Select(r => (JsonNode)r.DeepClone()).ToArray()).ToJsonString());
                return;
            }
            if (method == "POST" && path == "/rest/V1/integration/admin/token")
            {
                var login = JsonNode.Parse(body);
                if ((string)login?["username"] != User || (string)login?["password"] != Password)
                { Reply(ctx, 401, "{\"message\":\"The account sign-in was incorrect.\"}"); return; }
                // Tokens are kept until the process ends and never expire, whereas Magento's admin
                // tokens expire after a configured lifetime.
                string token = Guid.NewGuid().ToString("N");
                lock (Lock) Tokens.Add(token);
                Reply(ctx, 200, JsonSerializer.Serialize(token));
                return;
            }
            string auth = ctx.Request.Headers["Authorization"] ?? "";
            bool known;
            lock (Lock) known = auth.StartsWith("Bearer ") && Tokens.Contains(auth.Substring(7));
            if (method != "PUT" || !path.StartsWith("/rest/")) { Reply(ctx, 404, "{\"message\":\"Request does not match any route.\"}"); return; }
            if (!known) { Reply(ctx, 401, "{\"message\":\"The consumer isn't authorized to access %resources.\"}"); return; }

            if (path.StartsWith("/rest/V1/products/"))
            {
                string sku = Uri.UnescapeDataString(path.Substring("/rest/V1/products/".Length));
                var item = JsonNode.Parse(body)["product"]["extension_attributes"]["stock_item"];
                Keep(sku, item, "product");
                // Only the SKU and the stock item are stored and echoed back, and any SKU is
                // accepted; Magento answers with the whole product record.
                Reply(ctx, 200, new JsonObject { ["sku"] = sku, ["extension_attributes"] = new JsonObject { ["stock_item"] = item.DeepClone() } }.ToJsonString());
                return;
            }
            if (path == "/rest/async/bulk/V1/products")
            {
                var items = new JsonArray();
                int n = 0;
                foreach (var p in JsonNode.Parse(body).AsArray())
                {
                    // Each item is recorded at once, while the request is still being answered; in
                    // Magento a bulk request is only queued and applied later by its consumers.
                    Keep((string)p["product"]["sku"], p["product"]["extension_attributes"]["stock_item"], "bulk");
                    items.Add(new JsonObject { ["id"] = n++, ["status"] = "accepted" });
                }
                Reply(ctx, 202, new JsonObject { ["bulk_uuid"] = Guid.NewGuid().ToString(), ["request_items"] = items, ["errors"] = false }.ToJsonString());
                return;
            }
            Reply(ctx, 404, "{\"message\":\"Request does not match any route.\"}");
        }

        static void Keep(string sku, JsonNode stockItem, string via)
        {
            var r = new JsonObject { ["sku"] = sku, ["qty"] = stockItem["qty"]?.DeepClone(), ["via"] = via, ["at"] = DateTime.Now.ToString("s") };
            if (stockItem["is_in_stock"] != null) r["is_in_stock"] = stockItem["is_in_stock"].DeepClone();
            lock (Lock) Received.Add(r);
        }

        static void Reply(HttpListenerContext ctx, int status, string json)
        {
            byte[] b = Encoding.UTF8.GetBytes(json);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = b.Length;
            ctx.Response.OutputStream.Write(b, 0, b.Length);
            ctx.Response.Close();
        }
    }
}
