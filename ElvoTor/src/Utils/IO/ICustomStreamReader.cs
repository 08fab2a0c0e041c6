/*
 * Declares reads of typed values, strings, byte arrays and dates from a stream, along with the
 * stream's length and a settable position.
 */
using System;
namespace ElvoTor.Utils.IO
{
    public interface ICustomStreamReader
    {
        void Dispose();
        long Length { get; }
        long Position { get; set; }

        byte[] ReadToEnd();

        /// <summary>
        /// Takes the length from the caller, while ReadString takes no length argument.
        /// </summary>
        string ReadFixedString(int length);

        string ReadString();

        byte[] ReadStringAsBytes();

        bool ReadBoolean();

        byte ReadByte();

        int ReadInteger();

        ushort ReadWord();

        short ReadShort();

        long ReadLong();

        double ReadDouble();

        byte[] ReadFixedBytes(int length);

        byte[] ReadBytes();

        DateTime ReadDateTime();

        byte[] ReadImage();
    }
}
