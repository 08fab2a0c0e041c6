/*
 * Describes a mechanical entity for business logs by system number, name and marking, and formats
 * all three on one labelled line under a header line. Both constructors set every property, and
 * the parameterless one sets each to an empty string.
 */
using ElvoTor.Managers.Logs.LogBusinessDataModel.Base;
using System;
using System.Text;

namespace ElvoTor.Managers.Logs.LogBusinessDataModel
{
    public class LogBusinessMechanicalEntityIDInformation : LogBusinessEntityBaseInformation
    {
        private string _SystemNumber;
        private string _Name;
        private string _Marking;

        public LogBusinessMechanicalEntityIDInformation()
        {
            SystemNumber = "";
            Name = "";
            Marking = "";
        }
        public LogBusinessMechanicalEntityIDInformation(string systemNumber, string name, string marking)
        {
            SystemNumber = systemNumber;
            Name = name;
            Marking = marking;
        }

        public string SystemNumber
        {
            get { return _SystemNumber; }
            set { _SystemNumber = value; }
        }
        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }
        public string Marking
        {
            get { return _Marking; }
            set { _Marking = value; }
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MechanicalEntity - ID:");
            sb.Append(Environment.NewLine);
            // With SystemNumber "12", Name "Door" and Marking "M1", the second line reads
            // "SystemNumber:12 | Name:Door | Marking:M1 | ", keeping the separator after the last
            // field before the closing newline.
            sb.Append("SystemNumber:");
            sb.Append(this.SystemNumber + " | ");
            sb.Append("Name:");
            sb.Append(this.Name + " | ");
            sb.Append("Marking:");
            sb.Append(this.Marking + " | ");
            sb.Append(Environment.NewLine);

            return sb.ToString();
        }
    }
}
