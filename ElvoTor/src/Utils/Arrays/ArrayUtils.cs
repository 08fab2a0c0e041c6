using System;
using System.Linq;

namespace ElvoTor.Utils.Arrays
{
    /// <summary>
    /// Byte array helpers used to build and read command, key and file buffers.
    /// </summary>
    public class ArrayUtils
    {
        /// <summary>
        /// Returns a new array holding target followed by toAppend.
        /// </summary>
        public byte[] AppendArrayToArray(byte[] toAppend, byte[] target)
        {
            byte[] result = new byte[target.Length + toAppend.Length];
            Buffer.BlockCopy(target, 0, result, 0, target.Length);
            Buffer.BlockCopy(toAppend, 0, result, target.Length, toAppend.Length);
            return result;
        }

        public void CopyArrayIntoArray(byte[] source, int sourceIndex, ref byte[] destination, int destinationIndex, int length)
        {
            Array.Copy(source, sourceIndex, destination, destinationIndex, length);
        }

        public byte[] Slice(byte[] source, int start, int length)
        {
            byte[] result = new byte[length];
            Array.Copy(source, start, result, 0, length);
            return result;
        }

        public byte[] ReverseArray(byte[] source)
        {
            return Enumerable.Reverse(source).ToArray();
        }

        public byte[] CloneArray(byte[] source)
        {
            return (byte[])source.Clone();
        }

        public bool CompareArrays(byte[] first, byte[] second)
        {
            return first.SequenceEqual(second);
        }
    }
}
