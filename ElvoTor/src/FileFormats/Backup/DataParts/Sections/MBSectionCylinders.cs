/*
 * Maps a system's cylinders to and from an XML "Cylinders" element with one "Cylinder" child per
 * entry. GetData builds the list from CylindersTransceiver for a system id, and SaveData passes
 * each entry a system id to save under.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using ElvoTor.FileFormats.Backup.DataParts.Base;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("Cylinders")]
    public class MBSectionCylinders : MBDataPart
    {
        public MBSectionCylinders() : base()
        {
            // Starting with an empty list lets GetData append without a null check.
            this.Cylinders = new List<MBSectionCylinder>();
        }

        [XmlElement("Cylinder")]
        public List<MBSectionCylinder> Cylinders { get; set; }

        /// <summary>
        /// Entries are appended to the current list rather than replacing it, so a second call
        /// repeats every cylinder.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            var cylinders = CylindersTransceiver.GetCylindersBySystem(idSystem);

            int count = cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                var cylinder = cylinders[i];

                var mbCylinder = new MBSectionCylinder();
                mbCylinder.GetData(context, cylinder);
                this.Cylinders.Add(mbCylinder);
            }
        }

        public void SaveData(MBContext context, int idSystem)
        {
            int count = this.Cylinders.Count;
            for (int i = 0; i < count; i++)
            {
                // Entries are saved in list order.
                this.Cylinders[i].SaveData(context, idSystem);
            }
        }
    }
}
