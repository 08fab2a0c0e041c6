/*
 * Computes and checks an additive checksum over a byte array, with the algorithm chosen by
 * SGUFICRCMode. CheckCRC sends the Module mode to CheckModuleCRC, which recomputes the sum with
 * CalculateModuleCRC and compares it with the given int. CalculateCRC returns its own running sum
 * as four bytes instead. The MAC mode throws NotImplementedException in both methods.
 */
using System;
using System.Text;
using ElvoTor.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;

namespace ElvoTor.FileFormats.SGUFIEngine.Utils
{
    public static class SGUFICRC
    {
        public static bool CheckCRC(byte[] data, int crc, SGUFICRCMode mode)
        {
            switch (mode)
            {
                case SGUFICRCMode.Module:
                    return CheckModuleCRC(data, crc);
                case SGUFICRCMode.MAC:
                    throw new NotImplementedException("Algorytm MAC dla CRC w formacie SGUFI nie jest zaimplementowany w aplikacji BRISANIA Local Manager.");
            }

            // Modes other than Module and MAC pass without any check.
            return true;
        }

        public static byte[] CalculateCRC(byte[] data, SGUFICRCMode mode)
        {
            int CRC = 0;

            switch (mode)
            {
                case SGUFICRCMode.Module:
                    int dataLen = data.Length;

                    for (int i = 0; i < dataLen; i++)
                        CRC += (data[i] % Int32.MaxValue);

                    byte[] byteResult = BitConverter.GetBytes(CRC);
                    // BitConverter uses host byte order, so on a little-endian host this reversal
                    // gives big-endian: a sum of 258 becomes 00 00 01 02.
                    return new byte[] { byteResult[3], byteResult[2], byteResult[1], byteResult[0] };
                case SGUFICRCMode.MAC:
                    throw new NotImplementedException("Algorytm MAC dla CRC w formacie SGUFI nie jest zaimplementowany w aplikacji BRISANIA Local Manager.");
            }

            // Reached only for modes other than Module and MAC.
            return null;
        }

        #region Helper methods

        private static bool CheckModuleCRC(byte[] data, int crc)
        {
            int crcBuff = CalculateModuleCRC(data);

            return crcBuff == crc;
        }

        private static int CalculateModuleCRC(byte[] data)
        {
            int CRC = 0;
            int dataLen = data.Length;

            for (int i = 0; i < dataLen; i++)
                CRC = (CRC + data[i]) % Int32.MaxValue;

            return CRC;
        }
        #endregion
    }
}
