/*
 * Base for the device commands: it builds the outgoing payload byte by byte and decodes words,
 * byte runs and audit trail events from response data. Subclasses call ClearData, append fields
 * with the Add methods in the order the device expects, and pass CommandData to a
 * CLIQAPIQueryCommand. Multi-byte words are written and read low byte first. The payload lives in
 * one field per instance, so building a second command on the same object depends on ClearData
 * running first.
 */
using System;
using System.Text;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.CLIQAPICommands.Base
{
    public class CLIQAPICommand
    {
        #region Private properties 

        /// <summary>
        /// Filled lazily by the LogManager property on first use.
        /// </summary>
        private ILogManager mLogManager;
        private byte[] mNibble0B = { 0, 0, 3, 3, 4, 4, 5, 5, 5, 6, 6, 7 };
        /// <summary>
        /// Starts empty; every Add method grows it with Array.Resize and writes at the end, so the
        /// bytes appear in call order.
        /// </summary>
        private byte[] mCommandData = new byte[0];

        #endregion

        #region Protected properties

        /// <summary>
        /// Returns the current array rather than a copy. A later Add replaces it with a resized
        /// array, so a reference taken earlier keeps the old contents.
        /// </summary>
        protected byte[] CommandData
        {
            get { return mCommandData; }
        }

        #endregion

        #region Constructors
        public CLIQAPICommand()
        {
            
        }


        #endregion

        #region Protected methods

        protected void ClearData()
        {
            // Assigns a new empty array instead of changing the old one, so an array already
            // handed to a CLIQAPIQueryCommand is left as it was.
            mCommandData = new byte[0];
        }

        protected ILogManager LogManager
        {
            get
            {
                // Resolved from ServiceLocator once and then cached for the lifetime of the
                // command object.
                if (mLogManager == null)
                {
                    mLogManager = ServiceLocator.Current.GetService<ILogManager>();
                }
                return mLogManager;
            }
        }


        /// <summary>
        /// Writes 1 + mks.Length + 1 + 2 + 2 bytes: the company code, the mks characters, fCode,
        /// then group and uid as low-byte-first words cut to 16 bits. For example, a 6-character
        /// mks gives 12 bytes.
        /// </summary>
        protected void AddCLIQPublicIdentityToData(CLIQAPIAACompany aaCode, string mks, CLIQAPIFCode fCode, int group, int uid)
        {
            AddByteToData((byte)aaCode);
            AddStringToData(mks);
            AddByteToData((byte)fCode);
            AddWordToData((UInt16)group);
            AddWordToData((UInt16)uid);
        }
       
        protected void AddByteToData(byte value)
        {
            Array.Resize(ref mCommandData, mCommandData.Length + 1);
            mCommandData[mCommandData.Length - 1] = value;
        }

        protected void AddStringToData(string value)
        {
            // No length prefix or terminator is written; each character becomes one byte via
            // Convert.ToByte, which throws OverflowException for characters above 255.
            int len = value.Length;
            int currec = mCommandData.Length;
            Array.Resize(ref mCommandData, mCommandData.Length + len);
            for (int i = 1; i <= len; i++) mCommandData[currec + i - 1] = Convert.ToByte(value[i - 1]);
        }

        protected void AddWordToData(UInt16 value)
        {
            // Low byte first: 0x1234 is written as 0x34 then 0x12.
            Array.Resize(ref mCommandData, mCommandData.Length + 2);
            mCommandData[mCommandData.Length - 2] = LowByte(value);
            mCommandData[mCommandData.Length - 1] = HighByte(value);
        }

        protected void AddIntegerToData(Int32 value)
        {
            Array.Resize(ref mCommandData, mCommandData.Length + 4);
            // BitConverter uses the machine byte order, which is low byte first on little-endian
            // platforms and so matches AddWordToData there.
            Array.Copy(BitConverter.GetBytes(value), 0, mCommandData, mCommandData.Length - 4, 4);
        }

        protected void AddDateTimeToData(System.DateTime dateTime)
        {
            // Appends five bytes: the CLIQ date word and then the CLIQ time word, each low byte
            // first, and then the seconds of dateTime as a single byte.
            CLIQDateTime convertor = new CLIQDateTime();
            UInt16 cliqtime = convertor.GetCLIQTime(dateTime);
            UInt16 cliqdate = convertor.GetCLIQDate(dateTime);
            Array.Resize(ref mCommandData, mCommandData.Length + 5);
            mCommandData[mCommandData.Length - 5] = LowByte(cliqdate);
            mCommandData[mCommandData.Length - 4] = HighByte(cliqdate);
            mCommandData[mCommandData.Length - 3] = LowByte(cliqtime);
            mCommandData[mCommandData.Length - 2] = HighByte(cliqtime);
            mCommandData[mCommandData.Length - 1] = (byte)dateTime.Second;
        }

        protected void AddBytesToData(byte[] data)
        {
            var currec = mCommandData.Length;
            Array.Resize(ref mCommandData, mCommandData.Length + data.Length);
            Array.Copy(data, 0, mCommandData, currec, data.Length);
        }

        public UInt16 GetWordFromData(byte[] data, int firstByteIndex0B)
        {
            // Reads low byte first, matching AddWordToData: bytes 0x34, 0x12 at the index give
            // 0x1234. The index must leave room for two bytes, or the array access throws.
            return ((UInt16)((data[firstByteIndex0B + 1] << 8) + data[firstByteIndex0B]));
        }

        /// <summary>
        /// Reads an audit trail event of 12 bytes from the index: code, group word, UID word, two
        /// time words, then command and result bytes.
        /// </summary>
        public CLIQAPIAuditTrailEventInformation GetAuditTrailEventFromData(byte[] data, int firstByteIndex0B)
        {
            var cliqAPIAuditTrailEventInformation = new CLIQAPIAuditTrailEventInformation();
            cliqAPIAuditTrailEventInformation.FCode = (CLIQAPIFCode)data[firstByteIndex0B];
            cliqAPIAuditTrailEventInformation.Group = GetWordFromData(data, firstByteIndex0B + 1);
            cliqAPIAuditTrailEventInformation.UID = GetWordFromData(data, firstByteIndex0B + 3);
            // The word at offset 7 keeps only its low 14 bits before conversion, so 0xC123 becomes
            // 0x0123; the word at offset 5 is used unmasked.
            ushort wordFromData = (ushort)(GetWordFromData(data, firstByteIndex0B + 7) & 0b00111111_11111111);
            cliqAPIAuditTrailEventInformation.DateTime = new CLIQDateTime().CLIQDateTimeToDateTime(GetWordFromData(data, firstByteIndex0B + 5), wordFromData);
            cliqAPIAuditTrailEventInformation.Command = data[firstByteIndex0B + 10];
            cliqAPIAuditTrailEventInformation.CommandResult = data[firstByteIndex0B + 11];
            return cliqAPIAuditTrailEventInformation;
        }

        public byte[] GetBytesFromData(byte[] data, int firstByteIndex0B, int len)
        {
            byte[] result = new byte[len];
            // Array.Copy throws if firstByteIndex0B plus len runs past the end of data.
            Array.Copy(data, firstByteIndex0B, result, 0, len);
            return result;
        }

        protected byte HighByte(UInt16 data)
        {
            return (byte)(data >> 8);
        }

        protected byte LowByte(UInt16 data)
        {
            return (byte)(data & 0xFF);
        }



        #endregion
    }
}
