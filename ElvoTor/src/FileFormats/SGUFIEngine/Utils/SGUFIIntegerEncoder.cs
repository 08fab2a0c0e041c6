/*
 * Decodes four bytes at startIndex as a big-endian signed integer, the same layout the preview
 * reader's ReadInteger uses, so 00 00 01 00 gives 256.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.Security;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    /// <summary>
    /// Klasa do wykonywania operacji kodowania/dekodowania
    /// </summary>
    public static class SGUFIIntegerEncoder
    {
        public static int DecodeInteger(byte[] data, int startIndex)
        {
            byte[] bytesToConvert = new byte[4];

            // Array.Copy throws if fewer than four bytes follow startIndex.
            Array.Copy(data, startIndex, bytesToConvert, 0, 4);
            return (bytesToConvert[0] << 24) | (bytesToConvert[1] << 16) | (bytesToConvert[2] << 8) | bytesToConvert[3];
        }
    }
}
