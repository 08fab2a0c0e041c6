/*
 * Holds the motor-driver settings of an electronic product as plain settable properties, with no
 * reading or validation logic of its own. Apart from the driver, hard-try and direction values,
 * the settings form two numbered option groups, _1_ and _2_, each with its own pulse, try and
 * tail-length values.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicProducts.SubTypes
{
    public class SGUFISectionElectronicProductMotorInfo_1_1
    {
        public SGUFISectionElectronicProductMotorInfo_1_1()
        {

        }


        /// <summary>
        /// Every property is a byte except the two DelayBetweenTries values, which are 16-bit
        /// shorts.
        /// </summary>
        public byte MotorDriver { get; set; }
        public byte MotorDriverOptions_1_NumberOfPulses { get; set; }
        public byte MotorDriverOptions_1_PulseLength { get; set; }
        public byte MotorDriverOptions_1_DelayBetweenPulses { get; set; }
        public byte MotorDriverOptions_1_NumberOfTries { get; set; }
        public short MotorDriverOptions_1_DelayBetweenTries { get; set; }
        public byte MotorDriverOptions_1_LowForceTailLength { get; set; }
        public byte MotorDriverOptions_2_NumberOfPulses { get; set; }
        public byte MotorDriverOptions_2_NumberOfTries { get; set; }
        /// <summary>
        /// Option group 2 has six numbered pulse lengths but only five numbered pulse delays, while
        /// group 1 has one pulse length plus one delay between pulses.
        /// </summary>
        public byte MotorDriverOptions_2_PulseLength_1 { get; set; }
        public byte MotorDriverOptions_2_PulseLength_2 { get; set; }
        public byte MotorDriverOptions_2_PulseLength_3 { get; set; }
        public byte MotorDriverOptions_2_PulseLength_4 { get; set; }
        public byte MotorDriverOptions_2_PulseLength_5 { get; set; }
        public byte MotorDriverOptions_2_PulseLength_6 { get; set; }
        public short MotorDriverOptions_2_DelayBetweenTries { get; set; }
        public byte MotorDriverOptions_2_PulseDelay_1 { get; set; }
        public byte MotorDriverOptions_2_PulseDelay_2 { get; set; }
        public byte MotorDriverOptions_2_PulseDelay_3 { get; set; }
        public byte MotorDriverOptions_2_PulseDelay_4 { get; set; }
        public byte MotorDriverOptions_2_PulseDelay_5 { get; set; }
        public byte MotorDriverOptions_2_LowForceTailLength { get; set; }
        public byte MotorHardTry { get; set; }
        public byte MotorDirection { get; set; }

    }

}
