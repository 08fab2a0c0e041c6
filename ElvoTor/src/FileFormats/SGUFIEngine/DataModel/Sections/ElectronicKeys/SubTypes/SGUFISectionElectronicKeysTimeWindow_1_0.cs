/*
 * Plain data holder for one time window tied to a cylinder, given as a start day and time and a
 * stop day and time. It has no Read method or section attribute, so its values are set through the
 * properties by other code.
 */
using ElvoTor.Utils.IO;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ElectronicKeys.SubTypes
{
    /// <summary>
    /// ElectronicKeys section (Level 3) - ElectronicKeysTimeWindow v1.0
    /// </summary>
    public class SGUFISectionElectronicKeysTimeWindow_1_0
    {
        #region Fields

        private int _cylinderGRID;
        private int _cylinderUID;        
        /// <summary>
        /// Days are held as bytes (0 to 255) and times as shorts (-32768 to 32767); none of the
        /// setters check the range or that stop comes after start.
        /// </summary>
        private byte _startDay;        
        private short _startTime;
        private byte _stopDay;
        private short _stopTime;


        #endregion
    
        #region Properties
        
        public int CylinderGRID
        {
            get { return _cylinderGRID; }
            set { _cylinderGRID = value; }
        }

        public int CylinderUID
        {
            get { return _cylinderUID; }
            set { _cylinderUID = value; }
        }

        public byte StartDay
        {
            get { return _startDay; }
            set { _startDay = value; }
        }

        public short StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }

        public byte StopDay
        {
            get { return _stopDay; }
            set { _stopDay = value; }
        }

        public short StopTime
        {
            get { return _stopTime; }
            set { _stopTime = value; }
        }

        #endregion
    }
}
