using System;
using System.Text;

namespace ElvoTor.CLIQApi.Utils.ImportExport
{
    /// <summary>
    /// Reads an export file front to back. Numbers are little endian; byte arrays and strings
    /// are preceded by their length as a 4-byte number.
    /// </summary>
    public class CLIQAPIImportBuffer
    {
        private readonly byte[] data;
        private int position;

        public CLIQAPIImportBuffer(byte[] data)
        {
            this.data = data;
            this.position = 0;
        }

        public byte[] ReadBytes(int length)
        {
            byte[] result = new byte[length];
            Array.Copy(data, position, result, 0, length);
            position += length;
            return result;
        }

        public byte[] ReadBytes()
        {
            return ReadBytes(ReadUInteger());
        }

        public string ReadString()
        {
            return Encoding.ASCII.GetString(ReadBytes());
        }

        public int ReadUInteger()
        {
            return (int)BitConverter.ToUInt32(ReadBytes(4), 0);
        }

        public ushort ReadUshort()
        {
            return BitConverter.ToUInt16(ReadBytes(2), 0);
        }
    }
}
