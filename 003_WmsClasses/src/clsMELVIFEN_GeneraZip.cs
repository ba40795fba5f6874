/*
 * Packs the files listed in ArchivosAComprimir into one zip at RutaZip using SharpZipLib.
 * generaZip creates or overwrites the archive, and ComprimeListadoDeArchivos streams each file in
 * as an entry. Closing the zip stream also closes the file stream. Failures become result code 1
 * and false.
 */
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class clsMELVIFEN_GeneraZip : clsFHL_ClaseBase
{
    public clsMELVIFEN_GeneraZip() {}

    public string[] ArchivosAComprimir { get; set; }
    public string RutaZip { get; set; }

    #region creacion de archivos zip

    public bool ComprimeArchivos()
    {
        bool boRegresa = false;
        try
        {
            boRegresa = generaZip();
        }
        catch (Exception Xcp)
        {
            generaResultado(1, "No se pudo completar el proceso de compresión de archivos. " + Xcp.Message);
        }
        return boRegresa;
    }

    public bool generaZip()
    {
        bool boRegresa = false;
        try
        {
            FileStream fs = File.Create(RutaZip);
            ZipOutputStream ZipStream = new ZipOutputStream(fs);
            // 9 is SharpZipLib's highest compression level.
            ZipStream.SetLevel(9);

            ComprimeListadoDeArchivos(ZipStream);

             ZipStream.IsStreamOwner = (true); // False stops the Close also Closing the underlying stream.
             ZipStream.Close();

            boRegresa = true;
        }
        catch (Exception Xcp)
        {
            generaResultado(1, "No se pudo completar el proceso de compresión. " + Xcp.Message);
        }
        return boRegresa;
    }

    #endregion

    #region primitivas

    private void ComprimeListadoDeArchivos(ZipOutputStream zipStream)
    {
        foreach (string filePath in ArchivosAComprimir)
        {
            string folderName = Path.GetDirectoryName(filePath);
            // Entries keep only the file name. For C:\tmp\a.txt, the folder C:\tmp has length 6,
            // plus 1 gives offset 7, leaving a.txt; for C:\a.txt, the folder C:\ already ends in a
            // backslash, so the offset is 3.
            int folderOffset = folderName.Length + (folderName.EndsWith("\\") ? 0 : 1);
            FileInfo fi = new FileInfo(filePath);
            string entryName = filePath.Substring(folderOffset);
            entryName = ZipEntry.CleanName(entryName);
            ZipEntry zipEntry = new ZipEntry(entryName);
            zipEntry.DateTime = fi.LastWriteTime;
            // Date and size come from the file on disk before its bytes are copied.
            zipEntry.Size = fi.Length;
            
            zipStream.PutNextEntry(zipEntry);
            byte[] buffer = new byte[4096];
            using (FileStream streamReader = File.OpenRead(filePath))
            {
                // Copies the file into the current entry in 4096-byte chunks.
                ICSharpCode.SharpZipLib.Core.StreamUtils.Copy(streamReader, zipStream, buffer);
            }
            zipStream.CloseEntry();
        }
    }
    
    #endregion
}
