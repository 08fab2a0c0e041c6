/*
 * Adds the version 1.13 ElectronicProducts fields: a revised motor-driver block of type
 * SGUFISectionElectronicProductMotorInfo_1_1, then total memory size and two big-capacitor flags.
 * The revised block is read after the older 1.0-layout block that the 1.12 base still consumes.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicProducts.SubTypes;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys
{
    [SGUFISectionDataClass(SGUFISectionType.ElectronicProducts, 1, 13)]
    public class SGUFISectionElectronicProducts_1_13 : SGUFISectionElectronicProducts_1_12
    {

        /// <summary>
        /// Differs from the 1.0 layout: both DelayBetweenTries values are shorts, option 2 gains
        /// NumberOfTries, and it has six pulse lengths and five pulse delays instead of seven and
        /// six.
        /// </summary>
        public SGUFISectionElectronicProductMotorInfo_1_1 MotorInfo { get; set; }
        public int TotalMemorySize { get; set; }
        public bool LoadBigCapTo2_7v { get; set; }
        public bool WriteToFlashAfterBigCapLoading { get; set; }

		public override void Read(ICustomStreamReader reader, SGUFIVersion version)
		{
			base.Read(reader, version);
			// Below 1.13, MotorInfo stays null and the remaining fields keep 0 and false.
			if (!CanReadMoreFields(new SGUFIVersion(1, 13))) return;
			
			// Reads run in initializer order: 22 single-byte reads and two ReadShort calls, so any
			// change in property order here shifts every later field.
			MotorInfo = new SGUFISectionElectronicProductMotorInfo_1_1
			{
				MotorDriver = reader.ReadByte(),
				MotorDriverOptions_1_NumberOfPulses = reader.ReadByte(),
				MotorDriverOptions_1_PulseLength = reader.ReadByte(),
				MotorDriverOptions_1_DelayBetweenPulses = reader.ReadByte(),
				MotorDriverOptions_1_NumberOfTries = reader.ReadByte(),
				MotorDriverOptions_1_DelayBetweenTries = reader.ReadShort(),
				MotorDriverOptions_1_LowForceTailLength = reader.ReadByte(),
				MotorDriverOptions_2_NumberOfPulses = reader.ReadByte(),
				MotorDriverOptions_2_NumberOfTries = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_1 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_2 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_3 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_4 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_5 = reader.ReadByte(),
				MotorDriverOptions_2_PulseLength_6 = reader.ReadByte(),
				MotorDriverOptions_2_DelayBetweenTries = reader.ReadShort(),
				MotorDriverOptions_2_PulseDelay_1 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_2 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_3 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_4 = reader.ReadByte(),
				MotorDriverOptions_2_PulseDelay_5 = reader.ReadByte(),
				MotorDriverOptions_2_LowForceTailLength = reader.ReadByte(),
				
				MotorHardTry = reader.ReadByte(),
				MotorDirection = reader.ReadByte()
			};
			// Read directly after the motor block's last value, MotorDirection.
			TotalMemorySize = reader.ReadInteger();			
			LoadBigCapTo2_7v = reader.ReadBoolean();			
			WriteToFlashAfterBigCapLoading = reader.ReadBoolean();
		}
	}
}
