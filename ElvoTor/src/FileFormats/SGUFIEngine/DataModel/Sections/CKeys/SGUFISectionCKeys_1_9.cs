/*
 * Extends the 1.8 CKeys layout with the 16-bit integer FWUPG, read at version 1.9.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.CKeys, 1, 9)]
    public class SGUFISectionCKeys_1_9 : SGUFISectionCKeys_1_8
    {
        public Int16 FWUPG { get; set; }

        public SGUFISectionCKeys_1_9() { }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // Do not continue if no more fields no read
            if (!CanReadMoreFields(new SGUFIVersion(1, 9)))
                return;

            // ReadShort fills an Int16, so the value lies in -32768..32767; it stays 0 when the
            // 1.9 check fails.
            FWUPG = reader.ReadShort();
        }

    }
}
