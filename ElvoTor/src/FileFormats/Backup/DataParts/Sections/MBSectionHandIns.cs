/*
 * Gathers the hand-in records of one system into a list of MBSectionHandIn entries for a backup,
 * and writes them back on restore. GetData loads the records by system ID and lets each new entry
 * copy one record before appending it. SaveData hands each stored entry the target system ID so it
 * can persist itself.
 */
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("HandIns")]
    public class MBSectionHandIns : MBDataPart
    {
        public MBSectionHandIns() : base()
        {
            HandIns = new List<MBSectionHandIn>();
        }

        [XmlElement("HandIn")]
        public List<MBSectionHandIn> HandIns { get; set; }

        public void GetData(MBContext context, int idSystem)
        {
            var handIns = HandInsTransceiver.GetHandInsBySystem(idSystem);
            for (int i = 0, loopTo = handIns.Count - 1; i <= loopTo; i++)
            {
                var origHandIn = handIns[i];
                var handIn = new MBSectionHandIn();
                handIn.GetData(context, origHandIn);
                HandIns.Add(handIn);
            }
        }

        /// <summary>
        /// Entries are restored in list order, and each receives the caller's idSystem.
        /// </summary>
        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0, loopTo = HandIns.Count - 1; i <= loopTo; i++)
                HandIns[i].SaveData(context, idSystem);
        }
    }
}
