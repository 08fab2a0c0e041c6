/*
 * Carries a device description for business logging and formats it as a label line followed by the
 * value line.
 */
using System;
using System.Text;

namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    public class LogBusinessDeviceInformation
    {
        private const string _DEBUG_TITLE = "<DeviceInfo>";

        private string _Device;

        /// <summary>
        /// Leaves Device null, and StringBuilder.Append of a null string adds nothing, so ToString
        /// then yields the label line followed by an empty line.
        /// </summary>
        public LogBusinessDeviceInformation()
        {
        }
        public LogBusinessDeviceInformation(string device)
        {
            Device = device;
        }

        public string Device
        {
            get { return _Device; }
            set { _Device = value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("_Device");
            sb.Append(Environment.NewLine);
            sb.Append(Device);
            sb.Append(Environment.NewLine);

            return sb.ToString();
        }
    }
}
