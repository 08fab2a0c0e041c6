using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using ElvoTor.Utils.Arrays;

namespace ElvoTor.Utils.Compression
{
    /// <summary>
    /// Contains the handling methods and algorithms to manipulate the compression and decompression of an array of bytes
    /// </summary>
    public class ZipCompression
    {
        /// <summary>
        /// Uses Zip method to compress a byte array representation
        /// </summary>
        /// <param name="data">The data to be compressed</param>
        /// <param name="fastCompression">Argument that defines if the method should use a fast and less compressed strategy,or safe and well compressed</param>
        /// <returns>The compressed array</returns>
        public byte[] Compress(byte[] data, bool fastCompression)
        {
            // Output is in GZip format, so Uncompress can read it back.
            CompressionLevel compressionLevel = CompressionLevel.Optimal;
            if (fastCompression)
                compressionLevel = CompressionLevel.Fastest;

            MemoryTributary ms = new MemoryTributary();
            // The GZipStream has to be disposed before ToArray, because disposing flushes the
            // final block and the footer.
            using (GZipStream stream = new GZipStream(ms, compressionLevel))
            { 
                stream.Write(data, 0, data.Length);
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Uses Unzip method to uncompress the array of bytes that represents the compressed data
        /// </summary>
        /// <param name="data">The array of bytes that contain the compressested data</param>
        /// <returns>The uncompressed data</returns>
        public byte[] Uncompress(byte[] data)
        {
            MemoryTributary final_ms = new MemoryTributary();
            MemoryTributary initial_ms = new MemoryTributary(data);

            // Throws InvalidDataException when the input is not valid GZip data.
            GZipStream gz = new GZipStream(initial_ms, CompressionMode.Decompress);
            gz.CopyTo(final_ms);
            // gz is never disposed. Closing the source stream is the only cleanup done here.
            initial_ms.Close();

           return final_ms.ToArray();
        }
    }
}
