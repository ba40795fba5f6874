/*
 * Groups helpers for aspx pages and outgoing messages: a browser alert, a lookup of message text
 * in a drop-down, a numeric check, several e-mail senders and an FTP upload. The senders that take
 * an account name read their mail settings through the shared loData field. They first point it at
 * that database and then run two statements in turn, so the Sentencia assignments must keep that
 * order. The Archivo property ties together three things: the path whose extension and name label
 * the attachment, and the file that the senders and EnviaReporte delete afterwards. EnviaReporte
 * finds a report's recipients in the account database and passes them, joined with commas, to the
 * matching EnviaNotificacion overload.
 */
using System;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using System.Resources;
using System.Data;

public class ClsUtilities
{
    /// <summary>
    /// Shared by the account-based EnviaNotificacion overloads; each call sets DataBase and
    /// Sentencia again before reading, so no statement from an earlier call carries over.
    /// </summary>
    DataAccess loData = new DataAccess();
    string mLang = "";
    public string Idioma
    {
        get { return mLang; }
        set { mLang = value; }
    }
    /// <summary>
    /// Path of the file to attach: its extension picks the content type and its file name labels
    /// the attachment. It is deleted after a successful send and again at the end of EnviaReporte.
    /// </summary>
    public string Archivo { get; set; }
    /// <summary>
    /// Muestra el mensaje en una alerta de la pagina aspx
    /// </summary>
    public void ShowMessage(string msgtext, Page oPage)
    {
        // Both line-break orders become a space first, because a raw line break inside the
        // generated JavaScript string literal would be a syntax error and no alert would appear.
        msgtext = msgtext.Replace("\n\r", " ").Replace("\r\n", " ");
        string script = "<script language='JavaScript'>";
        // Single quotes become dashes so the text cannot close the alert's quoted string; e.g.
        // can't save is shown as can-t save.
        script += "window.alert('" + msgtext.Replace("'", "-") + "');";
        script += "</script>";
        // The key is fixed, so if several alerts are registered in one request only the first one
        // registered under that key is emitted.
        oPage.RegisterStartupScript("showmessage", script);
    }
    /// <summary>
    /// Retorna el Texto del mensaje del control DropDown que esta en la aspx
    /// </summary>
    public string Aviso(string IdError, DropDownList dlMensajes)
    {
        ListItem oItem = new ListItem();
        // The id is trimmed before matching against the item values; when no item has that value
        // the method returns an empty string, not null.
        oItem = dlMensajes.Items.FindByValue(IdError.Trim());
        if (oItem != null)
            return oItem.Text.Trim();
        else
            return "";
    }
    //Metodo para verificar si un string es numerico
    public bool IsNumeric(string s)
    {
        // Blank or whitespace-only input is treated as zero and so counts as numeric; the argument
        // must not be null, because it is trimmed first.
        if (s.Trim().Length == 0)
            s = "0";
        try
        {
            // Parsing uses the server's current culture, so which decimal and group separators are
            // accepted depends on that setting.
            double.Parse(s);
        }
        catch
        {
            return false;
        }
        return true;
    }


    /// <summary>
    /// Sends an HTML message built from the account database's mail settings to Correos, which may
    /// hold several comma-separated addresses, and attaches the file in Archivo when that property
    /// is set. Nothing is reported back: any failure during the send is swallowed, and the file is
    /// deleted only after Send returns.
    /// </summary>
    public void EnviaNotificacion(string Entidad, string Correos, string Asunto, string CuerpodelMensaje)
    {
        MailMessage correomsj;
        string   correovalido = "";
        DataSet dsc = new DataSet();
        // Both queries run against the account database named by Entidad: the first decides
        // whether anything is sent, and the second supplies the sender, server, login and port.
        loData.DataBase = Entidad;
        loData.Sentencia = "select pag_valor from fhl_gestionparametro where pag_parametro='ID_ServidorCorreo' and len(rtrim(pag_valor))>0 ";
        loData.GetData(ref dsc);
        
        DataSet dsCorreo = new DataSet();
        loData.Sentencia = "EXec sp_FHL_ParametrosCorreo";
        loData.GetData(ref dsCorreo);

        System.Net.Mime.ContentType ct = new System.Net.Mime.ContentType("application/pdf");
        // Extension matching is case-sensitive. Any other extension, including .XLS or an unset
        // Archivo, keeps the PDF type set just above.
        switch (System.IO.Path.GetExtension(Archivo))
        {
            case ".xls":
                ct = new System.Net.Mime.ContentType("application/octet-stream");
                break;
            case ".pdf":
                ct = new System.Net.Mime.ContentType("application/pdf");
                break;
            case ".txt":
                ct = new System.Net.Mime.ContentType("text/plain");
                break;

        }
        Attachment data = null;
        // If the file cannot be opened as an attachment, the method returns silently and sends
        // nothing; without a file (Archivo not set) the message goes without attachment.
        try
        {
            // create the file attachment for this e-mail message
            if (!string.IsNullOrEmpty(Archivo))
                data = new Attachment(Archivo, ct);
        }
        catch
        {
            return;
        }

        // The attachment is created before this check; without the parameter row it is disposed
        // unsent, so the caller can delete the file.
        if (dsc.Tables[0].Rows.Count > 0)
        {
            try
            {
                correovalido = dsc.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                // Only the first row of the mail-settings result is read; UsuarioMensaje serves
                // both as the constructor's sender and as the From address, with a fixed display
                // name, set below.
                correomsj = new MailMessage(dsCorreo.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), Correos, Asunto, CuerpodelMensaje);
                correomsj.IsBodyHtml = true;
                if (data != null)
                {
                    // The attachment's name comes from the path alone; e.g. a report at
                    // C:\tmp\rep.pdf arrives as rep.pdf.
                    data.ContentDisposition.FileName = System.IO.Path.GetFileName(Archivo);
                    correomsj.Attachments.Add(data);

                }
                MailAddress from_address = new MailAddress(dsCorreo.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), "ADS");
                correomsj.From = from_address;

                SmtpClient Cliente = new SmtpClient(dsCorreo.Tables[0].Rows[0]["Servidor"].ToString().Trim());

                Cliente.Credentials =
                new System.Net.NetworkCredential(dsCorreo.Tables[0].Rows[0]["Usuario"].ToString().Trim(), dsCorreo.Tables[0].Rows[0]["Password"].ToString().Trim());
                // PuertoSMTP must hold an integer; any other value throws here and, like every
                // failure in this block, ends the method without sending.
                Cliente.Port = int.Parse(dsCorreo.Tables[0].Rows[0]["PuertoSMTP"].ToString());
                correomsj.From = from_address;
                Cliente.Send(correomsj);
                correomsj = null;
                // The file is removed only after Send returns, so a failed send leaves it in
                // place.
                if (System.IO.File.Exists(Archivo))
                    System.IO.File.Delete(Archivo);

            }
            catch (Exception )
            {
            }
            finally
            {
                correomsj = null;
                // Runs whether or not the send succeeded, releasing the attachment's content
                // stream.
                if (data != null) data.Dispose();
            }

        }
        else if (data != null)
            data.Dispose();
    }
    /// <summary>
    /// Follows the same flow as the file overload, but the attachment content comes from
    /// Mem_Archivo. Archivo still supplies the content type and the attachment's file name, so
    /// callers set both. The attachment is created before the settings check and outside the try
    /// block, so an exception there reaches the caller.
    /// </summary>
    public void EnviaNotificacion(string Entidad, string Correos, string Asunto, string CuerpodelMensaje
        , System.IO.MemoryStream Mem_Archivo)
    {
        MailMessage correomsj;

        string correovalido = "";
        DataSet dsc = new DataSet();
        loData.DataBase = Entidad;
        loData.Sentencia = "select pag_valor from fhl_gestionparametro where pag_parametro='ID_ServidorCorreo' and len(rtrim(pag_valor))>0 ";
        loData.GetData(ref dsc);

        DataSet dsCorreo = new DataSet();
        loData.Sentencia = "EXec sp_FHL_ParametrosCorreo";
        loData.GetData(ref dsCorreo);
        System.Net.Mime.ContentType ct = new System.Net.Mime.ContentType("application/pdf");
        switch (System.IO.Path.GetExtension(Archivo))
        {
            case ".xls":
                ct = new System.Net.Mime.ContentType("application/octet-stream");
                break;
            case ".pdf":
                ct = new System.Net.Mime.ContentType("application/pdf");
                break;
            case ".txt":
                ct = new System.Net.Mime.ContentType("text/plain");
                break;
        }
        Attachment data = new Attachment(Mem_Archivo, ct);
        if (dsc.Tables[0].Rows.Count > 0)
        {
            try
            {
                correovalido = dsc.Tables[0].Rows[0]["pag_valor"].ToString().Trim();
                correomsj = new MailMessage(dsCorreo.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), Correos, Asunto, CuerpodelMensaje);
                correomsj.IsBodyHtml = true;
                if (Mem_Archivo != null)
                {
                    data.ContentDisposition.FileName = System.IO.Path.GetFileName(Archivo);
                    correomsj.Attachments.Add(data);

                }
                MailAddress from_address = new MailAddress(dsCorreo.Tables[0].Rows[0]["UsuarioMensaje"].ToString().Trim(), "ADS");
                correomsj.From = from_address;

                SmtpClient Cliente = new SmtpClient(dsCorreo.Tables[0].Rows[0]["Servidor"].ToString().Trim());

                Cliente.Credentials =
                new System.Net.NetworkCredential(dsCorreo.Tables[0].Rows[0]["Usuario"].ToString().Trim(), dsCorreo.Tables[0].Rows[0]["Password"].ToString().Trim());
                Cliente.Port = int.Parse(dsCorreo.Tables[0].Rows[0]["PuertoSMTP"].ToString());
                correomsj.From = from_address;
                Cliente.Send(correomsj);
                correomsj = null;
                data.Dispose();
                // After a successful send, any file at Archivo is deleted as well, even though the
                // content came from the stream.
                if (System.IO.File.Exists(Archivo))
                    System.IO.File.Delete(Archivo);
            }
            catch (Exception)
            {
            }
            finally
            {
                correomsj = null;
            }

        }
    }
    
    /// <summary>
    /// Sends one HTML message to every address in destinatarios, using settings read from a fixed
    /// database rather than an account database, and reports the outcome. It returns false when no
    /// settings row comes back or when any step throws, and true once Send returns. The sender
    /// address is a fixed literal; only the SMTP login comes from the settings row.
    /// </summary>
    public bool EnviaNotificacion(string[] destinatarios, string asunto, string msj)
    {
        string origen = "notificaciones@correo.example";
        string mensaje = msj;

        string smtpRemitente = string.Empty;
        string servidorSMTP = string.Empty;
        string pwdBuzon = string.Empty;
        string puertoSMTP = string.Empty;

        MailMessage msg = new MailMessage();
        DataAccess loDataSMTP = new DataAccess();
        DataSet dsSMTP = new DataSet();
        try
        {
            loDataSMTP.DataBase = "FH_ADS";
            loDataSMTP.Sentencia = "Exec sp_FHL_ParametrosCorreo";
            loDataSMTP.GetData(ref dsSMTP);
            // Only the first settings row is used; an empty result ends the call with false before
            // any message is built.
            if (dsSMTP.Tables != null && dsSMTP.Tables[0].Rows.Count >= 1)
            {
                smtpRemitente = dsSMTP.Tables[0].Rows[0]["Usuario"].ToString().Trim(); ;
                servidorSMTP = dsSMTP.Tables[0].Rows[0]["Servidor"].ToString().Trim();
                pwdBuzon = dsSMTP.Tables[0].Rows[0]["Password"].ToString().Trim();
                puertoSMTP = dsSMTP.Tables[0].Rows[0]["puertoSMTP"].ToString().Trim();
            }
            else
            {
                return false;
            }

            msg.From = new MailAddress(origen);

            foreach (var to in destinatarios)
                msg.To.Add(new MailAddress(to));

            msg.Subject = asunto;
            msg.Body = mensaje;

            msg.IsBodyHtml = true;

            SmtpClient smtp = new SmtpClient(servidorSMTP);

            smtp.Credentials = new System.Net.NetworkCredential(smtpRemitente, pwdBuzon);

            // puertoSMTP must be an integer string; e.g. 587 gives port 587, while an empty value
            // throws and the method returns false.
            smtp.Port = int.Parse(puertoSMTP);
            smtp.Send(msg);

            msg = null;

            return true;

        }
        catch (Exception ex)
        {
            msg = null;
            // The exception text stays in a local variable; callers see only the false result.
            string error = ex.Message;
            return false;
        }
    }

    /// <summary>
    /// Mails a report to its registered recipients. It looks up the report's description in the
    /// menu catalog of the account database, uses the first matching menu id to select the
    /// recipient rows, and joins their addresses with commas for the file-attachment overload of
    /// EnviaNotificacion. Lookup and send failures are swallowed.
    /// </summary>
    public void EnviaReporte(string Cuenta, string Reporte, string CuerpodelMensaje)
    {
        cls_FHL_Cat_Reporte_Destinatarios oReporteDestinatario = new cls_FHL_Cat_Reporte_Destinatarios();
        clsMELVIFEN_Cat_Menu oReportes = new clsMELVIFEN_Cat_Menu();
        string  destinatarios = "";
        try
        {
            oReportes.BasedeDatos = Cuenta;
            oReportes.Men_Descripcion = Reporte;
            DataSet ds = oReportes.MuestraMenuReportes();
            if (ds.Tables[0].Rows.Count > 0)
            {
                oReporteDestinatario.BasedeDatos = Cuenta;
                // The menu id comes from the first matching row only, so two reports with the same
                // description resolve to whichever row the query returns first.
                oReporteDestinatario.ID_Menu = int.Parse(ds.Tables[0].Rows[0]["ID_menu"].ToString());
                ds = oReporteDestinatario.BuscaDestinatarios();
                destinatarios = "";
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        destinatarios = destinatarios + dr["reDes_CorreoElectronico"].ToString().Trim() + ",";
                    }
                    // Drops the trailing comma left by the loop; e.g. rows a@x and b@y build
                    // a@x,b@y, with length 8, and the first 7 characters give a@x,b@y.
                    destinatarios = destinatarios.Substring(0, destinatarios.Trim().Length - 1);
                    // The subject joins a fixed prefix, the report name and the account name,
                    // separated by spaces.
                    EnviaNotificacion(Cuenta, destinatarios, "ADS Envio de Reporte " + Reporte + " " + Cuenta, CuerpodelMensaje);
                }
            }
        }
        catch
        {
        }
        // Runs after the try block, so the report file is removed even when no recipients were
        // found or the lookup threw.
        if (System.IO.File.Exists(Archivo))
            System.IO.File.Delete(Archivo);
    }
    /// <summary>
    /// Does the same lookup as the other EnviaReporte, but the report content travels in memArch to
    /// the stream overload. Archivo must still be set for the attachment's type and name, and the
    /// file it names is deleted at the end here too.
    /// </summary>
    public void EnviaReporte(string Cuenta, string Reporte, System.IO.MemoryStream memArch, string CuerpoMensaje)
    {
        cls_FHL_Cat_Reporte_Destinatarios oReporteDestinatario = new cls_FHL_Cat_Reporte_Destinatarios();
        clsMELVIFEN_Cat_Menu oReportes = new clsMELVIFEN_Cat_Menu();
        string destinatarios = "";
        try
        {
            oReportes.BasedeDatos = Cuenta;
            oReportes.Men_Descripcion = Reporte;
            DataSet ds = oReportes.MuestraMenuReportes();
            if (ds.Tables[0].Rows.Count > 0)
            {
                oReporteDestinatario.BasedeDatos = Cuenta;
                oReporteDestinatario.ID_Menu = int.Parse(ds.Tables[0].Rows[0]["ID_menu"].ToString());
                ds = oReporteDestinatario.BuscaDestinatarios();
                destinatarios = "";
                if (ds.Tables[0].Rows.Count > 0)
                {
                    foreach (DataRow dr in ds.Tables[0].Rows)
                    {
                        destinatarios = destinatarios + dr["reDes_CorreoElectronico"].ToString().Trim() + ",";
                    }
                    destinatarios = destinatarios.Substring(0, destinatarios.Trim().Length - 1);
                    EnviaNotificacion(Cuenta, destinatarios, "ADS Envio de Reporte " + Reporte + " " + Cuenta, CuerpoMensaje, memArch);
                }
            }
        }
        catch
        {
        }
        if (System.IO.File.Exists(Archivo))
            System.IO.File.Delete(Archivo);
    }
    /// <summary>
    /// Uploads a local file to a fixed folder on the configured FTP server and keeps only the
    /// file's name; e.g. ficheroEnviar C:\out\a.txt lands as a.txt in that folder. Any failure to
    /// open, read or upload the file throws to the caller.
    /// </summary>
    public void SendFtpFile(string ficheroEnviar)
    {
        // The server (host[:port]) and its login are settings (Web.config: FtpServidor, FtpUsuario, FtpPassword).
        string servidorFTP = System.Configuration.ConfigurationManager.AppSettings["FtpServidor"];
        string CarpetaFTP = @"/fh_calranex/out/pendiente/";
        string usuarioFTP = System.Configuration.ConfigurationManager.AppSettings["FtpUsuario"];
        string passwordFTP = System.Configuration.ConfigurationManager.AppSettings["FtpPassword"];
        string uri = "ftp://" + servidorFTP + CarpetaFTP + System.IO.Path.GetFileName(ficheroEnviar);
        System.Net.FtpWebRequest ftpWeb = (System.Net.FtpWebRequest)System.Net.WebRequest.Create(uri);
        ftpWeb.Credentials = new System.Net.NetworkCredential(usuarioFTP, passwordFTP);
        ftpWeb.KeepAlive = true;
        // Binary mode sends the bytes unchanged, with no line-ending conversion.
        ftpWeb.UseBinary = true;
        ftpWeb.Method = System.Net.WebRequestMethods.Ftp.UploadFile;
        System.IO.FileStream fs = System.IO.File.OpenRead(ficheroEnviar);
        // The whole file is loaded into one buffer before the request stream is opened, so its
        // size is limited by available memory.
        byte[] buffer = new byte[fs.Length];
        fs.Read(buffer, 0, buffer.Length);
        fs.Close();
        System.IO.Stream strmReq = ftpWeb.GetRequestStream();
        strmReq.Write(buffer, 0, buffer.Length);
        // Closing the request stream finishes the transfer of the bytes written above.
        strmReq.Close();
    }
    ///  <summary>
    /// Notificacion de estatus de almacen de TALTEDEX 
    ///  </summary>
    public bool EnviaNotificacionTaltedex(string msj, string destinatariosTaltedex)
    {
        string origen = "notificaciones@correo.example";
        string asunto = "FENRADEX Logistica / Estatus de almacen TALTEDEX";
        string mensaje = msj;

        string smtpRemitente = string.Empty;
        string servidorSMTP = string.Empty;
        string pwdBuzon = string.Empty;
        string puertoSMTP = string.Empty;

        MailMessage msg = new MailMessage();
        DataAccess loDataSMTP = new DataAccess();
        DataSet dsSMTP = new DataSet();
        try
        {
            loDataSMTP.DataBase = "FH_ADS";
            loDataSMTP.Sentencia = "Exec sp_FHL_ParametrosCorreo";
            loDataSMTP.GetData(ref dsSMTP);
            if (dsSMTP.Tables != null && dsSMTP.Tables[0].Rows.Count >= 1)
            {
                smtpRemitente = dsSMTP.Tables[0].Rows[0]["Usuario"].ToString().Trim(); ;
                servidorSMTP = dsSMTP.Tables[0].Rows[0]["Servidor"].ToString().Trim();
                pwdBuzon = dsSMTP.Tables[0].Rows[0]["Password"].ToString().Trim();
                puertoSMTP = dsSMTP.Tables[0].Rows[0]["puertoSMTP"].ToString().Trim();
            }
            else
            {
                return false;
            }

            msg.From = new MailAddress(origen);

            // An empty entry, such as the one after a trailing semicolon, makes MailAddress throw;
            // so a@x;b@y is sent, but a@x;b@y; returns false.
            string[] para = destinatariosTaltedex.Split(new Char[] { ';' });

            foreach (var to in para)
                msg.To.Add(new MailAddress(to));

            msg.Subject = asunto;
            msg.Body = mensaje;

            msg.IsBodyHtml = true;

            SmtpClient smtp = new SmtpClient(servidorSMTP);

            smtp.Credentials = new System.Net.NetworkCredential(smtpRemitente, pwdBuzon);

            smtp.Port = int.Parse(puertoSMTP);
            smtp.Send(msg);

            msg = null;

            return true;

        }
        catch (Exception ex)
        {
            msg = null;
            string error = ex.Message;
            return false;
        }
    }
}
