using System.IO;

namespace ElvoTor.Utils.Arrays
{
    /// <summary>
    /// In-memory stream used to build and read backup, firmware and compressed buffers.
    /// </summary>
    public class MemoryTributary : MemoryStream
    {
        public MemoryTributary()
        {
        }

        public MemoryTributary(byte[] source)
        {
            Write(source, 0, source.Length);
            Position = 0;
        }
    }
}
