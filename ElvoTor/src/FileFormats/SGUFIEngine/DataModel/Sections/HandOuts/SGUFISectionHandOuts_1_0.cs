/*
 * Holds one HandOuts section record at format version 1.0 and fills it from a stream. Read first
 * lets the base SGUFISectionData read its part. It then asks CanReadMoreFields whether version 1.0
 * fields may follow, and if so reads eleven values in a fixed order. The 1.1 subclass calls this
 * Read before reading its own fields, so the order here decides where those later fields start in
 * the stream.
 */
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOuts
{
    /// <summary>
    /// Tags the class with the HandOuts section type and version 1, 0.
    /// </summary>
    [SGUFISectionDataClass(Types.SGUFISectionType.HandOuts, 1, 0)]
    public class SGUFISectionHandOuts_1_0 : SGUFISectionData
    {
        private int idSystem;
        public int IDSystem
        {
            get { return idSystem; }
            set { idSystem = value; }
        }


        private int iDPerson;
        public int IDPerson
        {
            get { return iDPerson; }
            set { iDPerson = value; }
        }


        private int pIDKey;
        public int PIDKey
        {
            get { return pIDKey; }
            set { pIDKey = value; }
        }

        private DateTime oldOutDate;
        public DateTime OldOutDate
        {
            get { return oldOutDate; }
            set { oldOutDate = value; }
        }

        private DateTime oldInDate;
        public DateTime OldInDate
        {
            get { return oldInDate; }
            set { oldInDate = value; }
        }

        private int iDHandOut;
        public int IDHandOut
        {
            get { return iDHandOut; }
            set { iDHandOut = value; }
        }

        private string oldInTime;
        public string OldInTime
        {
            get { return oldInTime; }
            set { oldInTime = value; }
        }

        private string oldOutTime;
        public string OldOutTime
        {
            get { return oldOutTime; }
            set { oldOutTime = value; }
        }


        private int pIDMechPos;
        public int PIDMechPos
        {
            get { return pIDMechPos; }
            set { pIDMechPos = value; }
        }


        private int pIDGroup;
        public int PIDGroup
        {
            get { return pIDGroup; }
            set { pIDGroup = value; }
        }


        private short typeKey;
        public short TypeKey
        {
            get { return typeKey; }
            set { typeKey = value; }
        }

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            // When CanReadMoreFields returns false, every field below keeps its default: 0 for the
            // numbers, DateTime.MinValue for the dates and null for the strings.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // Values must be read strictly in stream order. The dates come as Out then In, but the
            // time strings come as In then Out. Swapping OldInTime and OldOutTime would quietly
            // give each string to the other property, because both are strings.
            IDSystem = reader.ReadInteger();
            IDPerson = reader.ReadInteger();
            PIDKey = reader.ReadInteger();
            OldOutDate = reader.ReadDateTime();
            OldInDate = reader.ReadDateTime();
            IDHandOut = reader.ReadInteger();
            OldInTime = reader.ReadString();
            OldOutTime = reader.ReadString();
            PIDMechPos = reader.ReadInteger();
            PIDGroup = reader.ReadInteger();
            // TypeKey is the only value here read with ReadShort, matching its short type, while
            // the other numbers use ReadInteger.
            TypeKey = reader.ReadShort();
        }
    }
}
