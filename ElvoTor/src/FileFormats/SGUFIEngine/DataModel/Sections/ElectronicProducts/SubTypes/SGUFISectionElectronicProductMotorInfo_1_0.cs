/*
 * Holds motor-driver settings for an electronic product as plain byte properties with no logic of
 * their own: a driver byte, two groups of driver options, a hard-try byte and a direction byte.
 * Every field is a byte, so each value ranges from 0 to 255 and starts at 0 on a new instance.
 * Nothing in the class reads, checks or links the values, so whatever code fills it decides what
 * they mean.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Utils;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicProducts.SubTypes
{
    /// <summary>
    /// Unlike the electronic key section classes, it has no section attribute and no Read method.
    /// Its values arrive only through its property setters.
    /// </summary>
    public class SGUFISectionElectronicProductMotorInfo_1_0
    {
        /// <summary>
        /// MotorDriver is stored apart from the two option groups, and nothing here ties either
        /// group to a particular MotorDriver value.
        /// </summary>
        private byte _MotorDriver;
        /// <summary>
        /// Option group 1 uses six bytes: a pulse count, one pulse length, a delay between pulses,
        /// a try count, a delay between tries and a low-force tail length. With a single length
        /// field, every pulse in this group shares one length.
        /// </summary>
        private byte _MotorDriverOptions_1_NumberOfPulses;
        private byte _MotorDriverOptions_1_PulseLength;
        private byte _MotorDriverOptions_1_DelayBetweenPulses;
        private byte _MotorDriverOptions_1_NumberOfTries;
        private byte _MotorDriverOptions_1_DelayBetweenTries;
        private byte _MotorDriverOptions_1_LowForceTailLength;
        /// <summary>
        /// Option group 2 stores a pulse count plus seven numbered pulse lengths and six numbered
        /// pulse delays, so its pulses can each have their own length.
        /// </summary>
        private byte _MotorDriverOptions_2_NumberOfPulses;
        private byte _MotorDriverOptions_2_PulseLength_1;
        private byte _MotorDriverOptions_2_PulseLength_2;
        private byte _MotorDriverOptions_2_PulseLength_3;
        private byte _MotorDriverOptions_2_PulseLength_4;
        private byte _MotorDriverOptions_2_PulseLength_5;
        private byte _MotorDriverOptions_2_PulseLength_6;
        private byte _MotorDriverOptions_2_PulseLength_7;
        /// <summary>
        /// There is one fewer delay than there are lengths, and each is a separate property. Code
        /// that walks them must name each one instead of indexing.
        /// </summary>
        private byte _MotorDriverOptions_2_PulseDelay_1;
        private byte _MotorDriverOptions_2_PulseDelay_2;
        private byte _MotorDriverOptions_2_PulseDelay_3;
        private byte _MotorDriverOptions_2_PulseDelay_4;
        private byte _MotorDriverOptions_2_PulseDelay_5;
        private byte _MotorDriverOptions_2_PulseDelay_6;
        /// <summary>
        /// Group 2 keeps its own low-force tail length, separate from group 1's, so the two can
        /// differ.
        /// </summary>
        private byte _MotorDriverOptions_2_LowForceTailLength;
        /// <summary>
        /// MotorHardTry and MotorDirection sit outside both option groups.
        /// </summary>
        private byte _MotorHardTry;
        private byte _MotorDirection;

        /// <summary>
        /// The constructor assigns nothing, so all 24 byte properties start at 0 until set.
        /// </summary>
        public SGUFISectionElectronicProductMotorInfo_1_0()
        {
        }

        /// <summary>
        /// Each property here is a direct get and set over its backing field, with no range check,
        /// conversion or side effect.
        /// </summary>
        public byte MotorDriver
        {
            get { return _MotorDriver; }
            set { _MotorDriver = value; }
        }

        public byte MotorDriverOptions_1_NumberOfPulses
        {
            get { return _MotorDriverOptions_1_NumberOfPulses; }
            set { _MotorDriverOptions_1_NumberOfPulses = value; }
        }
        public byte MotorDriverOptions_1_PulseLength
        {
            get { return _MotorDriverOptions_1_PulseLength; }
            set { _MotorDriverOptions_1_PulseLength = value; }
        }
        public byte MotorDriverOptions_1_DelayBetweenPulses
        {
            get { return _MotorDriverOptions_1_DelayBetweenPulses; }
            set { _MotorDriverOptions_1_DelayBetweenPulses = value; }
        }
        public byte MotorDriverOptions_1_NumberOfTries
        {
            get { return _MotorDriverOptions_1_NumberOfTries; }
            set { _MotorDriverOptions_1_NumberOfTries = value; }
        }
        public byte MotorDriverOptions_1_DelayBetweenTries
        {
            get { return _MotorDriverOptions_1_DelayBetweenTries; }
            set { _MotorDriverOptions_1_DelayBetweenTries = value; }
        }
        public byte MotorDriverOptions_1_LowForceTailLength
        {
            get { return _MotorDriverOptions_1_LowForceTailLength; }
            set { _MotorDriverOptions_1_LowForceTailLength = value; }
        }

        public byte MotorDriverOptions_2_NumberOfPulses
        {
            get { return _MotorDriverOptions_2_NumberOfPulses; }
            set { _MotorDriverOptions_2_NumberOfPulses = value; }
        }
        public byte MotorDriverOptions_2_PulseLength_1
        {
            get { return _MotorDriverOptions_2_PulseLength_1; }
            set { _MotorDriverOptions_2_PulseLength_1 = value; }
        }
        public byte MotorDriverOptions_2_PulseLength_2
        {
            get { return _MotorDriverOptions_2_PulseLength_2; }
            set { _MotorDriverOptions_2_PulseLength_2 = value; }
        }
        public byte MotorDriverOptions_2_PulseLength_3
        {
            get { return _MotorDriverOptions_2_PulseLength_3; }
            set { _MotorDriverOptions_2_PulseLength_3 = value; }
        }
        public byte MotorDriverOptions_2_PulseLength_4
        {
            get { return _MotorDriverOptions_2_PulseLength_4; }
            set { _MotorDriverOptions_2_PulseLength_4 = value; }
        }
        public byte MotorDriverOptions_2_PulseLength_5
        {
            get { return _MotorDriverOptions_2_PulseLength_5; }
            set { _MotorDriverOptions_2_PulseLength_5 = value; }
        }
        public byte MotorDriverOptions_2_PulseLength_6
        {
            get { return _MotorDriverOptions_2_PulseLength_6; }
            set { _MotorDriverOptions_2_PulseLength_6 = value; }
        }
        public byte MotorDriverOptions_2_PulseLength_7
        {
            get { return _MotorDriverOptions_2_PulseLength_7; }
            set { _MotorDriverOptions_2_PulseLength_7 = value; }
        }
        public byte MotorDriverOptions_2_PulseDelay_1
        {
            get { return _MotorDriverOptions_2_PulseDelay_1; }
            set { _MotorDriverOptions_2_PulseDelay_1 = value; }
        }
        public byte MotorDriverOptions_2_PulseDelay_2
        {
            get { return _MotorDriverOptions_2_PulseDelay_2; }
            set { _MotorDriverOptions_2_PulseDelay_2 = value; }
        }
        public byte MotorDriverOptions_2_PulseDelay_3
        {
            get { return _MotorDriverOptions_2_PulseDelay_3; }
            set { _MotorDriverOptions_2_PulseDelay_3 = value; }
        }
        public byte MotorDriverOptions_2_PulseDelay_4
        {
            get { return _MotorDriverOptions_2_PulseDelay_4; }
            set { _MotorDriverOptions_2_PulseDelay_4 = value; }
        }
        public byte MotorDriverOptions_2_PulseDelay_5
        {
            get { return _MotorDriverOptions_2_PulseDelay_5; }
            set { _MotorDriverOptions_2_PulseDelay_5 = value; }
        }
        public byte MotorDriverOptions_2_PulseDelay_6
        {
            get { return _MotorDriverOptions_2_PulseDelay_6; }
            set { _MotorDriverOptions_2_PulseDelay_6 = value; }
        }
        public byte MotorDriverOptions_2_LowForceTailLength
        {
            get { return _MotorDriverOptions_2_LowForceTailLength; }
            set { _MotorDriverOptions_2_LowForceTailLength = value; }
        }
        public byte MotorHardTry
        {
            get { return _MotorHardTry; }
            set { _MotorHardTry = value; }
        }
        public byte MotorDirection
        {
            get { return _MotorDirection; }
            set { _MotorDirection = value; }
        }
    }
}
