/*
 * Adds version 1.15 syslog settings: one flag and three integers, read in that order after the
 * 1.14 fields.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 15)]
    public class SGUFISectionElectronicProducts_1_15 : SGUFISectionElectronicProducts_1_14
    {

        public bool HandleSysLog { get; set; }
        public int SysLogLevel { get; set; }
        public int SysLogExpirationTime { get; set; }
        public int LSSysLog { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// When the gate fails, HandleSysLog stays false and the three integers stay 0.
			if (!CanReadMoreFields(new SGUFIVersion(1, 15))) return;
			
			HandleSysLog = reader.ReadBoolean();			
			// Three ReadInteger calls follow the flag; their order fixes which stream value lands
			// in which property.
			SysLogLevel = reader.ReadInteger();			
			SysLogExpirationTime = reader.ReadInteger();			
			LSSysLog = reader.ReadInteger();
		}
	}
}
