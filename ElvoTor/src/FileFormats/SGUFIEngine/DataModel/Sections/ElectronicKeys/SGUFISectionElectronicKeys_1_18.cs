/*
 * Reads the 1.18 electronic key layout, chaining to 1.17 and then reading three system-log fields:
 * a boolean, a 32-bit integer and a date-time. Because the base is 1.17, any 1.17 fields lie
 * between the 1.16 ones and these.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicKeys, 1, 18)]
    public class SGUFISectionElectronicKeys_1_18 : SGUFISectionElectronicKeys_1_17
    {
        private bool _HandleSysLog;
        /// <summary>
        /// Stored as a plain int next to a full date-time; the class computes nothing between the
        /// two values.
        /// </summary>
        private int _SysLogExpirationTimeOffset;
        private DateTime _SysLogRealExpirationDateTime;

        public bool HandleSysLog
        {
            get { return _HandleSysLog; }
            set { _HandleSysLog = value; }
        }
        public int SysLogExpirationTimeOffset
        {
            get { return _SysLogExpirationTimeOffset; }
            set { _SysLogExpirationTimeOffset = value; }
        }
        public DateTime SysLogRealExpirationDateTime
        {
            get { return _SysLogRealExpirationDateTime; }
            set { _SysLogRealExpirationDateTime = value; }
        }


        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // Stops if 1.18 fields may not be read, leaving HandleSysLog, the offset and the
            // expiration date-time unchanged.
            if (!CanReadMoreFields(new SGUFIVersion(1, 18)))
            {
                return;
            }
            // The read order is boolean, integer, date-time. Reordering these reads would misalign
            // every value after the first one moved.
            HandleSysLog = reader.ReadBoolean();
            SysLogExpirationTimeOffset = reader.ReadInteger();
            SysLogRealExpirationDateTime = reader.ReadDateTime();
        }
    }
}
