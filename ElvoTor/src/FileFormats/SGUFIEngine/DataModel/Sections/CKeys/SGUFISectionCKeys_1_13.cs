/*
 * Extends the 1.12 CKeys layout with three fields read at version 1.13: HandleSysLog,
 * SysLogExpirationTimeOffset and SysLogRealExpirationDateTime.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 13)]
    public class SGUFISectionCKeys_1_13 : SGUFISectionCKeys_1_12
    {
        public bool HandleSysLog { get; set; }
        public int SysLogExpirationTimeOffset { get; set; }
        public DateTime SysLogRealExpirationDateTime { get; set; }

        public SGUFISectionCKeys_1_13() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 13)))
                return;

            // The three reads follow the stored order of boolean, integer and date-time; older
            // data leaves them false, 0 and DateTime.MinValue.
            HandleSysLog = reader.ReadBoolean();
            SysLogExpirationTimeOffset = reader.ReadInteger();
            SysLogRealExpirationDateTime = reader.ReadDateTime();
        }
    }
}
