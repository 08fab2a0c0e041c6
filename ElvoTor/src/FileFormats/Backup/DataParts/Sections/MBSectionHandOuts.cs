/*
 * Collects the hand-out records of one system as MBSectionHandOut entries for a backup and
 * restores them again. GetData reads the records by system ID, converts each in turn and appends
 * it to HandOuts. SaveData makes each entry create its record under the given system ID.
 */
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections.Generic;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("HandOuts")]
    public class MBSectionHandOuts : MBDataPart
    {
        public MBSectionHandOuts() : base()
        {
            HandOuts = new List<MBSectionHandOut>();
        }

        [XmlElement("HandOut")]
        public List<MBSectionHandOut> HandOuts { get; set; }

        /// <summary>
        /// Appends to the existing list rather than replacing it, and a system with no hand-outs
        /// leaves the list unchanged.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var handOuts = HandOutsTransceiver.GetHandOutsBySystem(idSystem);
            for (int i = 0, loopTo = handOuts.Count - 1; i <= loopTo; i++)
            {
                var origHandOut = handOuts[i];
                var handOut = new MBSectionHandOut();
                handOut.GetData(context, origHandOut);
                HandOuts.Add(handOut);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            for (int i = 0, loopTo = HandOuts.Count - 1; i <= loopTo; i++)
                HandOuts[i].SaveData(context, idSystem);
        }
    }
}
