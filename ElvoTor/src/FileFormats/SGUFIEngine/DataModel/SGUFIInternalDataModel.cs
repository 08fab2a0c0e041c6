/*
 * Decodes per-file option data for the SGUFI format and carries version numbers.
 * SGUFITrickInformation.Parse fills four flag words, an order table and per-trick parameter blocks
 * from one byte array. GetTrickFlag and GetTrickFlagOrder then read that state, so Parse must run
 * first or both see empty defaults. SGUFIVersion.Compare orders versions by Major, then Minor.
 */
using System;
using System.Collections.Generic;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel
{
    public class SGUFITrickInformation
    {
        public SGUFITrickInformation()
        {
            FlagParameters = new List<byte[]>();
            // There is room for 128 order entries. A TricksUsed above 128 overruns this array
            // during Parse, and the catch there turns that into false.
            FlagOrder = new byte[128];
        }

        public int TrickFlags1 { get; set; }

        public int TrickFlags2 { get; set; }

        public int TrickFlags3 { get; set; }

        public int TrickFlags4 { get; set; }

        public byte TricksUsed { get; set; }

        public byte[] FlagOrder { get; set; }

        public System.Collections.Generic.List<byte[]> FlagParameters { get; set; }

        /// <summary>
        /// The layout is four integers at offsets 0, 4, 8 and 12, the trick count at 16, and that
        /// many order bytes from 17. Then, for each trick, comes a 4-byte length followed by its
        /// bytes. Any exception, including reading past the end, returns false, and fields already
        /// assigned keep their values.
        /// </summary>
        public bool Parse(byte[] data)
        {
            try
            {
                TrickFlags1 = SGUFIIntegerEncoder.DecodeInteger(data, 0);
                TrickFlags2 = SGUFIIntegerEncoder.DecodeInteger(data, 4);
                TrickFlags3 = SGUFIIntegerEncoder.DecodeInteger(data, 8);
                TrickFlags4 = SGUFIIntegerEncoder.DecodeInteger(data, 12);
                TricksUsed = data[16];
                int i;
                for (i = 0; i < TricksUsed; i++)
                {
                    FlagOrder[i] = data[17 + i];
                }

                int pLen = 0;
                // Example: with TricksUsed 2, the order bytes sit at 17 and 18, the first length
                // at 19, and its parameter bytes start at 23.
                int pos = 17 + TricksUsed;
                for (i = 1; i <= TricksUsed; i++)
                {
                    pLen = SGUFIIntegerEncoder.DecodeInteger(data, pos);
                    pos += 4;
                    byte[] flagParameter = new byte[pLen];
                    Array.Copy(data, pos, flagParameter, 0, pLen);
                    FlagParameters.Add(flagParameter);
                    pos += pLen;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a trick type to one bit. Types 1 to 31 use bits 0 to 30 of TrickFlags1, and types
        /// 32 to 63, 64 to 95 and 96 to 127 use bits 0 to 31 of the next words. Type 0, negative
        /// types and types above 127 give false.
        /// </summary>
        public bool GetTrickFlag(Types.SGUFITrickType trickType)
        {
            int tType = (int)trickType;
            if (tType < 0)
            {
                return false;
            }

            if ((tType > 0) && (tType <= 31))
            {
                return (((1 << (tType - 1)) & TrickFlags1) != 0);
            }
            else if ((tType > 31) && (tType <= 63))
            {
                // The shift here is tType - 32, so type 32 tests bit 0 of TrickFlags2.
                return (((1 << (tType - 32)) & TrickFlags2) != 0);
            }
            else if ((tType > 63) && (tType <= 95))
            {
                return (((1 << (tType - 64)) & TrickFlags3) != 0);
            }
            else if ((tType > 95) && (tType <= 127))
            {
                return (((1 << (tType - 96)) & TrickFlags4) != 0);
            }

            return false;
        }

        /// <summary>
        /// Casts the type to a byte and scans the first TricksUsed order entries. After one Parse,
        /// the position found is also the index of that trick's FlagParameters block; -1 means the
        /// trick is not listed.
        /// </summary>
        public int GetTrickFlagOrder(Types.SGUFITrickType trickType)
        {
            byte tType = (byte)trickType;
            int i;
            for (i = 0; i < TricksUsed; i++)
            {
                if (FlagOrder[i] == tType)
                {
                    return i;
                }
            }

            return -1;
        }
    }

    public class SGUFIVersionExtended
    {
        public SGUFIVersionExtended()
        {
            Version1 = 0;
            Version2 = 0;
            Version3 = 0;
            Build = 0;
        }
        public SGUFIVersionExtended(int version1, int version2, int version3, int build)
        {
            Version1 = version1;
            Version2 = version2;
            Version3 = version3;
            Build = build;
        }

        public int Version1 { get; set; }
        public int Version2 { get; set; }
        public int Version3 { get; set; }
        public int Build { get; set; }
    }

    public class SGUFIVersion
    {
        public SGUFIVersion()
        {
            Major = 0;
            Minor = 0;
        }

        public SGUFIVersion(int major, int minor)
        {
            Major = major;
            Minor = minor;
        }

        public int Major { get; set; }

        public int Minor { get; set; }

        /// <summary>
        /// Compara esta versão com outra versão
        /// Retorna 0 se forem iguais
        /// Retorna 1 se esta versão for superior
        /// Retorna -1 se esta versão for inferior
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        public int Compare(SGUFIVersion version)
        {
            // Example: 1.14 against 1.13 passes both Major checks as equal and returns 1 at the
            // Minor test. A null argument throws.
            if (Major > version.Major) return 1;
            if (Major < version.Major) return -1;
            if (Minor > version.Minor) return 1;
            if (Minor < version.Minor) return -1;
            return 0;
        }
    }
}
