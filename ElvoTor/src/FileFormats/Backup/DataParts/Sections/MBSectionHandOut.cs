/*
 * Holds one hand-out record in a text-friendly form for the backup: its enum fields as bytes and
 * its three timestamps as strings. GetData copies a HandOut into these properties, formatting each
 * DateTime with the same pattern argument under the invariant culture. SaveData reverses the
 * mapping, parsing the strings with that same argument, and creates the record through
 * HandOutsTransceiver. The round trip depends on the format and parse calls receiving the same
 * pattern.
 */
using System;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionHandOut : MBDataPart
    {
        /// <summary>
        /// The date strings start empty and must be filled, by GetData or by deserialization,
        /// before SaveData runs, because ParseExact throws FormatException on an empty string.
        /// </summary>
        public MBSectionHandOut() : base()
        {
            IDSystem = default;
            ID = default;
            KeyType = default;
            IDKey = default;
            IDPerson = default;
            PersonType = default;
            HandOutDateTime = "";
            HandInDateTime = "";
            IDUser = default;
            HandOutText = "";
            CreationDateTime = "";
            IDHandIn = default;
        }

        public int IDSystem { get; set; }

        public int ID { get; set; }

        public byte KeyType { get; set; }

        public int IDKey { get; set; }

        public int IDPerson { get; set; }

        public byte PersonType { get; set; }

        public string HandOutDateTime { get; set; }

        public string HandInDateTime { get; set; }

        public int IDUser { get; set; }

        public string HandOutText { get; set; }

        public string CreationDateTime { get; set; }

        public int IDHandIn { get; set; }

        public void GetData(MBContext context, HandOut handOut)
        {
            IDSystem = handOut.IDSystem;
            ID = handOut.ID;
            // Enum values are narrowed to byte so they serialize as small numbers; SaveData casts
            // them back.
            KeyType = (byte)handOut.KeyType;
            IDKey = handOut.IDKey;
            IDPerson = handOut.IDPerson;
            PersonType = (byte)handOut.PersonType;
            // InvariantCulture keeps the text independent of the machine's regional settings, so a
            // backup written on one machine parses the same way on another.
            HandOutDateTime = handOut.HandOutDateTime.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
            HandInDateTime = handOut.HandInDateTime.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
            IDUser = handOut.IDUser;
            HandOutText = handOut.HandOutText;
            CreationDateTime = handOut.CreationDateTime.ToString(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
            IDHandIn = handOut.IDHandIn;
        }

        public void SaveData(MBContext context, int idSystem)
        {
            var handOut = new HandOut();
            // The record is placed in the caller's system, not the IDSystem stored in the backup.
            // ID and IDHandIn are copied unchanged.
            handOut.IDSystem = idSystem;
            handOut.ID = ID;
            // Casting a byte to the enum does no range check, so a value that names no
            // HandOutKeyType member is kept as is.
            handOut.KeyType = (ElvoTor.Types.HandOutIn.HandOutKeyType)KeyType;
            handOut.IDKey = IDKey;
            handOut.IDPerson = IDPerson;
            handOut.PersonType = (ElvoTor.Types.HandOutIn.HandOutPersonType)PersonType;
            handOut.HandOutDateTime = DateTime.ParseExact(HandOutDateTime, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
            handOut.HandInDateTime = DateTime.ParseExact(HandInDateTime, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
            handOut.IDUser = IDUser;
            handOut.HandOutText = HandOutText;
            handOut.CreationDateTime = DateTime.ParseExact(CreationDateTime, A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(172398), System.Globalization.CultureInfo.InvariantCulture);
            handOut.IDHandIn = IDHandIn;
            HandOutsTransceiver.CreateHandOut(handOut);
        }
    }
}
