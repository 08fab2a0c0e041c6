/*
 * Adds the version 1.12 fields of the ElectronicProducts section: a short ASICVersion followed by
 * a motor-driver block laid out as SGUFISectionElectronicProductMotorInfo_1_0. Read first lets the
 * 1.11 chain consume its fields, then checks the version gate and reads 24 consecutive bytes into
 * a new motor-info object.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicProducts.SubTypes;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 12)]
    public class SGUFISectionElectronicProducts_1_12 : SGUFISectionElectronicProducts_1_11
    {

        public short ASICVersion { get; set; }
        /// <summary>
        /// Still read by every later class, because the 1.13 Read calls this one first, so a stream
        /// parsed as 1.13 passes through this block before the revised MotorInfo block.
        /// </summary>
        public SGUFISectionElectronicProductMotorInfo_1_0 ObsoleteMotorInfo { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			if (!CanReadMoreFields(new SGUFIVersion(1, 12))) return;
			
			ASICVersion = reader.ReadShort();			
			// Object initializer assignments run in the order written, so the property order here
			// is the byte order in the stream: 1 driver byte, 6 option-1 bytes, 15 option-2 bytes,
			// then hard-try and direction, 24 in all.
			ObsoleteMotorInfo = new SGUFISectionElectronicProductMotorInfo_1_0
			{
				MotorDriver = reader.ReadByte(),
				MotorDriverOptions_1_NumberOfPulses = reader.ReadByte(),
				MotorDriverOptions_1_PulseLength = reader.ReadByte(),
				MotorDriverOptions_1_DelayBetweenPulses = reader.ReadByte(),
				MotorDriverOptions_1_NumberOfTries = reader.ReadByte(),
				MotorDriverOptions_1_DelayBetweenTries = reader.ReadByte(),
				MotorDriverOptions_1_LowForceTailLength = reader.ReadByte(),
				MotorDriverOptions_2_NumberOfPulses = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_1 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_2 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_3 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_4 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_5 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_6 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_7 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_1 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_2 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_3 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_4 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_5 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_6 = reader.ReadByte(),
				MotorDriverOptions_2_LowForceTailLength = reader.ReadByte(),
				
				MotorHardTry = reader.ReadByte(),
				MotorDirection = reader.ReadByte()
			};
		}
	}
}
