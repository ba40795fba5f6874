using System;
using System.Data;

using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Serialization.Json;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;



/// <summary>
/// Builds a QR image for a ticket and saves it as a JPEG; outcomes are reported through Resultado
/// and MensajeDeResultado, not only the return value.
/// </summary>
public class clsMELVIFEN_QR_Code
{
        
    public enum QrType
    {
        ACUSE,
        CARTAPORTE
    }

    /// <summary>
    /// The output folder must already exist; procesoQRGenera does not create it.
    /// </summary>
    private string directorioQR = @"C:\tmp\";

    #region Constructor

    public clsMELVIFEN_QR_Code()
    {
        ;
    }

    /// <summary>
    /// Inicializa con el identificador de la incidencia
    /// </summary>
    /// <param name="_ID_Incidencia"></param>
    public clsMELVIFEN_QR_Code(string _ID_Incidencia) : this()
    {
        ID_Incidencia = _ID_Incidencia;
    }

    #endregion Constructor

    /// <summary>
    /// Genera el QR
    /// </summary>
    /// <returns></returns>
    private bool procesoQRGenera()
    {
        bool Resultado = false;
        try
        {
            //
            // Reglas
            // La carpeta salida QR debe existir.
            //

            //
            // 1.- Obtiene el QR
            //
            QRCodeWriter writer = new QRCodeWriter();
            // The 300x300 size is the size of the matrix, so the bitmap is also 300x300 pixels.
            BitMatrix matriz = writer.encode(Text, BarcodeFormat.QR_CODE, 300, 300, null);

            //
            // 2.- Representar el QR en imagen
            //
            Bitmap imagen = new Bitmap(matriz.Width, matriz.Height);
            Graphics g = Graphics.FromImage(imagen);
            g.Clear(Color.White);

            //
            // 3.- Utilizar los bits para construir imagen
            //
            for (int i = 0; i <= matriz.Width - 1; i++)
            {
                for (int j = 0; j <= matriz.Height - 1; j++)
                {
                    if (matriz[i, j])
                        g.FillRectangle(Brushes.Black, i, j, 1, 1);
                    else
                        g.FillRectangle(Brushes.White, i, j, 1, 1);
                }
            }

            //
            // 4.- Salva la imagen
            //
            imagen.Save(RutaSalidaQR, ImageFormat.Jpeg);
            
            //
            // 5.- Crear Recurte
            //
            Rectangle cropRect = new Rectangle(35, 35, 230, 230);

            System.Drawing.Bitmap target = new Bitmap(cropRect.Width, cropRect.Height);

            using (Graphics ge = Graphics.FromImage(target))
            {
                ge.DrawImage(imagen, new Rectangle(0, 0, target.Width, target.Height), cropRect, GraphicsUnit.Pixel);
            }
            //
            // 6.- Salva la nueva imagen
            //
            target.Save(RutaSalidaQR, ImageFormat.Jpeg);

            Resultado = true;
            generaResultado(0, "Código QR generado correctamente.");
        }
        catch (Exception ex)
        {
            // Errors end up in Resultado; when lanzarExcepciones is true, generaResultado throws
            // again from inside this catch.
            generaResultado(1, "Excepción en método clsMELVIFEN_QR_Code.procesoQRGenera. " + ex.Message);
            Resultado = false;
        }
        return Resultado;
    }

    /// <summary>
    /// Genera el Código QR apartir del texto
    /// </summary>
    /// <returns></returns>
    public bool QRGenera()
    {
        bool Resultado = false;

        //
        // Verificar letra a generar
        //
        if (Text == null || Text.Trim().Length == 0)
        {
            generaResultado(1, "No se ha especificado el texto del Código QR");
            return Resultado;
        }
        //
        // Iniciar proceso
        //
        Resultado = procesoQRGenera();

        //
        // Rertorno
        //
        return Resultado;
    }

    /// <summary>
    /// Genera un código QR del tipo Acuce
    /// </summary>
    /// <returns></returns>
    public bool QRGeneraAcuce()
    {
        bool Resultado = false;
        //
        // Verifica identificador
        //
        if (ID_Incidencia == null || ID_Incidencia.Trim().Length == 0)
        {
            generaResultado(1, "No se ha especificado el ticket con el cual generar el código QR de tipo Acuce.");
            return Resultado;
        }
        //
        // Configurar tipo QR
        //
        QrTipo = QrType.ACUSE;

        //
        // Obtiene la clave de sistema contable
        //
        clsMELVIFEN_Incidencia Incidencia = new clsMELVIFEN_Incidencia(ID_Incidencia);
        // The text needs the client's accounting key, so a ticket without one yields no QR.
        ClaveSistemaContable = Incidencia.ClaveClienteContable();

        if (ClaveSistemaContable == null || ClaveSistemaContable.Trim().Length == 0)
        {
            generaResultado(1, "La incidencia no tiene clave de sistema contable.");
            return false;
        }
        //
        // Vamos a construir el código de acuerdo a las reglas
        //
        Text = ClaveSistemaContable.Trim() + "|" + ID_Incidencia.Trim() + "|" + QrType.ACUSE.ToString().Replace("_", " ");

        //
        // Path del qr
        //
        RutaSalidaQR = directorioQR + Text.Trim().Replace('|', '_') + ".jpg";

        //
        // Se genera el código QR
        //
        Resultado = QRGenera();

        //
        // Retorno
        //
        return Resultado;
    }



    /// <summary>
    /// Builds a one-row table with Error and ErrorDesc; only an Error greater than 0 can throw, and
    /// only when lanzarExcepciones is set.
    /// </summary>
    private void generaResultado(int Error, string ErrorDesc)
    {
        DataTable dt = new DataTable();

        dt.Columns.Add("Error", typeof(System.Int32));
        dt.Columns.Add("ErrorDesc", typeof(System.String));

        DataRow row;

        row = dt.NewRow();
        row["Error"] = Error;
        row["ErrorDesc"] = ErrorDesc;
        dt.Rows.Add(row);
        DataSet Resultado = new DataSet();
        Resultado.Tables.Add(dt);

        this.Resultado = Resultado;
        MensajeDeResultado = ErrorDesc;

        if (Error > 0 && this.lanzarExcepciones)
        {
            Exception x = new Exception(ErrorDesc);
            throw x;
        }
    }



    public string ID_Incidencia
    {
        get;
        set;
    }

    private string ClaveSistemaContable
    {
        get;
        set;
    }

    public string Text
    {
        get;
        set;
    }

    public string RutaSalidaQR
    {
        get;
        set;
    }

    public QrType QrTipo
    {
        get;
        set;
    }

    /// <summary>
    /// Resultado del proceso con las columnas Error y ErrorDesc
    /// </summary>
    public DataSet Resultado
    {
        get;
        set;
    }

    /// <summary>
    /// Mensaje de resultado, si Resultado.Tables[0].Rows[0]["Error"] es igual a 0 entonces el proceso fue exitoso
    /// en caso contrario explica el mensaje de error
    /// </summary>
    public string MensajeDeResultado
    {
        get;
        set;
    }

    /// <summary>
    /// Determina si los errores se lanzan como excepciones.
    /// </summary>
    public bool lanzarExcepciones
    {
        get;
        set;
    }
}
