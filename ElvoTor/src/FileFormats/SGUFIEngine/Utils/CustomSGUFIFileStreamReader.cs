/*
 * Reads the primitive values of the SGUFI binary layout directly from a file. It is a FileStream
 * that also implements ICustomStreamReader, so callers open the file through the FileStream
 * constructor and then pull values in order from the current Position. Every multi-byte read fills
 * a buffer of the exact size and throws InvalidOperationException when fewer bytes arrive. The
 * length-prefixed readers first take a 4-byte count through ReadInteger and then read that many
 * bytes, so calls must follow the file's field order.
 */
using System;
using System.Text;
using System.IO;
using ElvoTor.Utils.Security;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Exceptions;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    public class CustomSGUFIFileStreamReader : FileStream, ICustomStreamReader
    {
        public CustomSGUFIFileStreamReader(string filePath, FileMode fileMode, FileAccess fileAccess, FileShare fileShare) : base (filePath, fileMode, fileAccess, fileShare)
        {
        }

        /// <summary>
        /// Returns everything from Position to Length in one array; when the stream already sits at
        /// its end, the array is empty.
        /// </summary>
        public byte[] ReadToEnd()
        {
            byte[] data = new byte[Length - Position];

            if (Read(data, 0, data.Length) != data.Length)
            {
                throw new InvalidOperationException("Found end of source when attempting to read to end.");
            }

            return data;
        }

        /// <summary>
        /// Decodes exactly length bytes as ASCII, so bytes above 127 come back as '?'; padding is
        /// kept and left for the caller to trim.
        /// </summary>
        public string ReadFixedString(int length)
        {
            byte[] data = new byte[length];

            if (Read(data, 0, data.Length) != data.Length)
            {
                throw new InvalidOperationException("Found end of source when attempting to read a fixed length string.");
            }

            return Encoding.ASCII.GetString(data);
        }

        /// <summary>
        /// Length-prefixed string: a 4-byte count, then that many ASCII bytes, so a count of 3
        /// consumes 7 bytes in total.
        /// </summary>
        public string ReadString()
        {
            int length = ReadInteger();
            return ReadFixedString(length);
        }

        public byte[] ReadStringAsBytes()
        {
            int length = ReadInteger();
            return ReadFixedBytes(length);
        }

        /// <summary>
        /// BitConverter uses the running machine's byte order, and so do all the fixed-size numeric
        /// readers below.
        /// </summary>
        public long ReadLong()
        {
            byte[] data = new byte[8];

            if (Read(data, 0, data.Length) != data.Length)
            {
                throw new InvalidOperationException("Found end of source when attempting to read a long.");
            }

            return BitConverter.ToInt64(data, 0);
        }

        public double ReadDouble()
        {
            byte[] data = new byte[8];

            if (Read(data, 0, data.Length) != data.Length)
            {
                throw new InvalidOperationException("Found end of source when attempting to read a double.");
            }

            return BitConverter.ToDouble(data, 0);
        }

        public int ReadInteger()
        {
            byte[] data = new byte[4];

            if (Read(data, 0, data.Length) != data.Length)
            {
                throw new InvalidOperationException("Found end of source when attempting to read an integer.");
            }

            return BitConverter.ToInt32(data, 0);
        }

        /// <summary>
        /// Goes through base because a plain ReadByte() call here would resolve to this method and
        /// recurse.
        /// </summary>
        public byte ReadByte()
        {
            return (byte)base.ReadByte();
        }
        /// <summary>
        /// Any non-zero byte reads as true, not only 1.
        /// </summary>
        public Boolean ReadBoolean()
        {
            if (ReadByte() == 0)
            {
                return false;
            }
            return true;
        }

        public ushort ReadWord()
        {
            byte[] data = new byte[2];

            if (Read(data, 0, data.Length) != data.Length)
            {
                throw new InvalidOperationException("Found end of source when attempting to read a word.");
            }

            return BitConverter.ToUInt16(data, 0);
        }

        public short ReadShort()
        {
            byte[] data = new byte[2];

            if (Read(data, 0, data.Length) != data.Length)
            {
                throw new InvalidOperationException("Found end of source when attempting to read a short.");
            }
            return BitConverter.ToInt16(data, 0);
        }

        public DateTime ReadDateTime()
        {
            throw new NotImplementedException();
        }

        public byte[] ReadFixedBytes(int length)
        {
            byte[] data = new byte[length];

            if (Read(data, 0, data.Length) != data.Length)
            {
                throw new InvalidOperationException("Found end of source when attempting to read a fixed length byte array.");
            }

            return data;
        }

        /// <summary>
        /// Unlike ReadStringAsBytes, a count of zero or below yields an empty array without reading
        /// any further bytes.
        /// </summary>
        public byte[] ReadBytes()
        {
            int length = ReadInteger();
            if (length > 0)
            {
                return ReadFixedBytes(length);
            }
            
            return new byte[0];
        }      

        public byte[] ReadImage()
        {
            throw new NotImplementedException();
        }
    }
}
