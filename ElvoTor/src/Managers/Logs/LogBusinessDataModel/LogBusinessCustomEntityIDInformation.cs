/*
 * Holds one custom entity identifier for business log records and renders it as a two-line block:
 * a fixed label line, then the identifier line, each ended with the platform newline.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel.Base;
using System;
using System.Text;

namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    public class LogBusinessCustomEntityIDInformation : LogBusinessEntityBaseInformation
    {
        private string _CustomEntityID;

        public LogBusinessCustomEntityIDInformation()
        {
            CustomEntityID = "";
        }
        public LogBusinessCustomEntityIDInformation(string customEntityID)
        {
            CustomEntityID = customEntityID;
        }

        public string CustomEntityID
        {
            get { return _CustomEntityID; }
            set { _CustomEntityID = value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // For the ID "A7", the output is the label, a newline, "A7" and a newline, so
            // consecutive blocks stack line by line in the log.
            sb.Append("CustomEntity - ID:");
            sb.Append(Environment.NewLine);
            sb.Append(CustomEntityID);
            sb.Append(Environment.NewLine);

            return sb.ToString();
        }
    }
}
