/*
 * Holds one CKeysMissingWithTasks record at version 1.0 and fills it from a stream. Read lets the
 * base SGUFISectionData read first. Then, unless CanReadMoreFields rejects level 1.0, it reads
 * three integers and one short in a fixed order.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeysMissingWithTasks
{

    [SGUFISectionDataClass(SGUFISectionType.CKeysMissingWithTasks, 1, 0)]
    public class SGUFISectionCKeyMissingWithTasks_1_0 : SGUFISectionData
    {

        #region // --------------------------------------------------- PROPERTIES  

        public int IDSystem { get; set; }
        public int PIDCKey { get; set; }
        public int PIDCyl { get; set; }
        public Int16 Side { get; set; }

        #endregion

        #region // --------------------------------------------------- CTOR

        public SGUFISectionCKeyMissingWithTasks_1_0() { }

        #endregion

        #region // --------------------------------------------------- PROTECTED METHODS

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // If the gate fails the method returns early, and IDSystem, PIDCKey, PIDCyl and Side
            // stay 0.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;
            // The fields are read one after another from the same reader, so this order must match
            // the stored layout. Swapping two reads would shift every value that follows.
            IDSystem = reader.ReadInteger();
            PIDCKey = reader.ReadInteger();
            PIDCyl = reader.ReadInteger();
            Side = reader.ReadShort();
        }

        #endregion

    }
}
