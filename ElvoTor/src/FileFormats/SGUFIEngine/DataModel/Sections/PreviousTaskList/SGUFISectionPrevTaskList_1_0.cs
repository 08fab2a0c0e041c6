/*
 * Decodes one PreviousTaskList record of version 1.0 as a flat sequence of 18 fields, read
 * straight from the stream after the base SGUFISectionData fields. The reader call for each field
 * follows its property type: ReadInteger for the int fields, ReadShort for the Int16 ones,
 * ReadDateTime for the two timestamps, and ReadString for the trailing Additional text.
 */
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PreviousTaskList;
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils;
using ElvoTor.Utils.IO;
using System;
using System.Text.Json.Serialization;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.PreviousTaskList
{
    [SGUFISectionDataClass(SGUFISectionType.PreviousTaskList, 1, 0)]
    public class SGUFISectionPrevTaskList_1_0: SGUFISectionData
    {
        public SGUFISectionPrevTaskList_1_0()
        {
            // Nothing to do
        }

        // The Fields
        public int IDSystem { get; set; }
        public int PID { get; set; }
        public int PIDSession { get; set; }
        public int Status { get; set; }
        public int PIDCKey { get; set; }
        public int PIDKey { get; set; }
        /// <summary>
        /// The Int16 properties are filled by ReadShort, so each one reads a narrower value than
        /// the int fields; swapping a ReadShort for ReadInteger would shift every field after it.
        /// </summary>
        public Int16 TypeKey { get; set; }
        public int HwGridKey { get; set; }
        public Int16 CLIQType { get; set; }
        public Int16 Side { get; set; }
        public int PIDCyl { get; set; }
        public int HwGridCyl { get; set; }
        public Int16 PrevX { get; set; }
        public Int16 NextX { get; set; }
        public Int16 EndX { get; set; }
        public DateTime DTSnd { get; set; }
        public DateTime DTRecv { get; set; }
        public string? Additional { get; set; }


        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);

            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // The read order here defines the record layout, and integers and shorts are
            // interleaved (TypeKey, for example, sits between PIDKey and HwGridKey), so each call
            // must stay in place.
            IDSystem = reader.ReadInteger();
            PID = reader.ReadInteger();
            PIDSession = reader.ReadInteger();
            Status = reader.ReadInteger();
            PIDCKey = reader.ReadInteger();
            PIDKey = reader.ReadInteger();
            TypeKey = reader.ReadShort();
            HwGridKey = reader.ReadInteger();
            CLIQType = reader.ReadShort();
            Side = reader.ReadShort();
            PIDCyl = reader.ReadInteger();
            HwGridCyl = reader.ReadInteger();
            PrevX = reader.ReadShort();
            NextX = reader.ReadShort();
            EndX = reader.ReadShort();
            DTSnd = reader.ReadDateTime();
            DTRecv = reader.ReadDateTime();
            Additional = reader.ReadString();
        }
    }
}
