/*
 * Defines two versions of the hand-out historic header record. The 1.0 class reads IDs, an old
 * date plus a time held as text, notes and two deposit integers. The 1.1 class derives from it and
 * appends one DateTime. Reading a 1.1 object runs the 1.0 read through base.Read first, so the
 * stream is consumed oldest fields first. Each level returns early when its CanReadMoreFields
 * check fails.
 */
using System;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;

namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.HandOutsHistoricHeader
{



    [SGUFISectionDataClass(SGUFISectionType.HandOutsHistoricHeader, 1, 1)]
    public class SGUFISectionHandOutsHistoricHeader_1_1 : SGUFISectionHandOutsHistoricHeader_1_0
    {

        #region // --------------------------------------------------- PROPERTIES

        public DateTime RealDateTime { get; set; }

        #endregion

        #region // --------------------------------------------------- CTOR

        public SGUFISectionHandOutsHistoricHeader_1_1() { }

        #endregion

        #region // --------------------------------------------------- PROTECTED METHODS

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // If the 1.1 gate fails, RealDateTime stays DateTime.MinValue, the default for a
            // DateTime property.
            if (!CanReadMoreFields(new SGUFIVersion(1, 1)))
                return;
            RealDateTime = reader.ReadDateTime();
        }

        #endregion

    }



    [SGUFISectionDataClass(SGUFISectionType.HandOutsHistoricHeader, 1, 0)]
    public class SGUFISectionHandOutsHistoricHeader_1_0 : SGUFISectionData
    {

        #region // --------------------------------------------------- PROPERTIES

        public int IDSystem { get; set; }
        public int IDHandOut { get; set; }
        public int IDPerson { get; set; }
        public DateTime OldRealDate { get; set; }
        public string OldRealTime { get; set; }
        public string Notes { get; set; }
        public int Deposit { get; set; }
        public int ReturnDeposit { get; set; }
        #endregion

        #region // --------------------------------------------------- CTOR

        public SGUFISectionHandOutsHistoricHeader_1_0() { }

        #endregion

        #region // --------------------------------------------------- PROTECTED METHODS

        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            base.Read(reader, version);
            // When this gate fails, every 1.0 field keeps its default: 0 for the integers, null
            // for the strings and DateTime.MinValue for OldRealDate.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;
            // These eight reads follow the stored field order. The 1.1 RealDateTime read starts
            // right after ReturnDeposit, so adding, removing or moving a read here misaligns it.
            IDSystem = reader.ReadInteger();
            IDHandOut = reader.ReadInteger();
            IDPerson = reader.ReadInteger();
            OldRealDate = reader.ReadDateTime();
            // The time of day arrives as a separate string read right after the date, not as part
            // of the DateTime.
            OldRealTime = reader.ReadString();
            Notes = reader.ReadString();
            Deposit = reader.ReadInteger();
            ReturnDeposit = reader.ReadInteger();
        }

        #endregion

    }
}
