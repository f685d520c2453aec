/*
 * Compresses a string's UTF-8 bytes with gzip and returns them as Base64 text.
 */
using System;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.GZip;

public static class ZipHelper
{
    /// <summary>The UTF-8 text gzipped, as Base64.</summary>
    public static string GZipCompressString(string str)
    {
        byte[] raw = Encoding.UTF8.GetBytes(str);
        MemoryStream ms = new MemoryStream();
        using (GZipOutputStream gzip = new GZipOutputStream(ms))
        {
            gzip.Write(raw, 0, raw.Length);
        }
        // Disposing gzip writes its trailer before ToArray, and ToArray works even on a closed
        // MemoryStream.
        return Convert.ToBase64String(ms.ToArray());
    }
}
