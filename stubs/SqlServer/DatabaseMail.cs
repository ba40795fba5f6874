// Stand-in for SQL Server (stubs/SqlServer): Database Mail's mailer (SQL Server's DatabaseMail.exe). The
// procedure msdb.sp_send_dbmail (db/msdb) queues a mail in msdb.sysmail_mailitems; after each client request
// the session wakes this mailer, which sends the unsent mail through its profile's SMTP server, with the files
// of file_attachments (';'-separated paths, read from the stand-in's working folder), and marks each sent (1) or
// failed (2, the reason in description). It logs in as the last client that woke it.
using System;
using System.Collections.Generic;
using System.Net.Mail;
using System.Threading;
using MySqlConnector;

namespace SqlServerStandIn;

static class DatabaseMail
{
    static readonly AutoResetEvent wake = new(false);
    static string connection;
    static Thread mailer;

    /// <summary>Asks the mailer to send what the queue holds, logging in with this session's connection string.</summary>
    public static void Wake(string connectionString)
    {
        lock (wake)
        {
            connection = connectionString;
            if (mailer == null) { mailer = new Thread(Run) { IsBackground = true, Name = "dbmail" }; mailer.Start(); }
        }
        wake.Set();
    }

    static void Run()
    {
        MySqlConnection db = null;
        string open = null;
        while (true)
        {
            wake.WaitOne();
            string cs;
            lock (wake) cs = connection;
            try
            {
                if (db == null || cs != open)
                {
                    db?.Dispose();
                    // the session's string sends backslashes as they are (its sessions set NO_BACKSLASH_ESCAPES); this one does not
                    db = new MySqlConnection(new MySqlConnectionStringBuilder(cs) { NoBackslashEscapes = false }.ConnectionString);
                    db.Open();
                    open = cs;
                }
                SendQueued(db);
            }
            catch (Exception e)
            {
                db?.Dispose(); db = null;
                if (e is not MySqlException { ErrorCode: MySqlErrorCode.UnknownDatabase or MySqlErrorCode.NoSuchTable })
                    Console.Error.WriteLine($"[{DateTime.Now:HH:mm:ss}] dbmail: {e.Message}");
            }
        }
    }

    static void SendQueued(MySqlConnection db)
    {
        var items = new List<object[]>();
        using (var cmd = new MySqlCommand("SELECT m.mailitem_id, p.email_address, p.display_name, p.servername, p.port, m.recipients, m.copy_recipients, " +
            "m.blind_copy_recipients, m.subject, m.body, m.body_format, m.file_attachments FROM msdb.sysmail_mailitems m " +
            "JOIN msdb.sysmail_profile p ON p.profile_id = m.profile_id WHERE m.sent_status = 0 ORDER BY m.mailitem_id", db))
        using (var r = cmd.ExecuteReader())
            while (r.Read()) { var row = new object[r.FieldCount]; r.GetValues(row); items.Add(row); }
        foreach (var it in items)
        {
            string error = null;
            try
            {
                using var mail = new MailMessage { From = new MailAddress((string)it[1], it[2] as string ?? ""), Subject = it[8] as string ?? "",
                    Body = it[9] as string ?? "", IsBodyHtml = string.Equals(it[10] as string, "HTML", StringComparison.OrdinalIgnoreCase) };
                foreach (string a in Split(it[5])) mail.To.Add(a);
                foreach (string a in Split(it[6])) mail.CC.Add(a);
                foreach (string a in Split(it[7])) mail.Bcc.Add(a);
                foreach (string f in Split(it[11]))                          // named as on Windows: after the last \ or /
                    mail.Attachments.Add(new Attachment(f) { Name = f.Substring(f.LastIndexOfAny(new[] { '\\', '/' }) + 1) });
                using var smtp = new SmtpClient((string)it[3], Convert.ToInt32(it[4]));
                smtp.Send(mail);
            }
            catch (Exception e) { error = e.Message; Console.Error.WriteLine($"[{DateTime.Now:HH:mm:ss}] dbmail: mail {it[0]} failed: {e.Message}"); }
            using var done = new MySqlCommand("UPDATE msdb.sysmail_mailitems SET sent_status = @s, sent_date = NOW(), description = @d WHERE mailitem_id = @id", db);
            done.Parameters.AddWithValue("@s", error == null ? 1 : 2);
            done.Parameters.AddWithValue("@d", error);
            done.Parameters.AddWithValue("@id", it[0]);
            done.ExecuteNonQuery();
        }
    }

    static string[] Split(object list) =>
        (list as string ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
}
