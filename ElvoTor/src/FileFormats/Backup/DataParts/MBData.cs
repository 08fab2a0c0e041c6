/*
 * Holds the data part of a backup as section objects under an XML root element named Data for
 * XmlSerializer. The parameterless constructor creates all five sections, while the integer
 * constructor creates only Systems.
 */
using ElvoTor.FileFormats.Backup.DataParts.Sections;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts
{
    [XmlRoot("Data")]
    public class MBData
    {
        public MBData()
        {
            Configuration = new MBSectionConfiguration();
            Counters = new MBSectionCounters();
            HandOutInTextTemplates = new MBSectionHandOutInTextTemplates();
            Systems = new MBSectionSystems();
            GeneralColumns = new MBSectionGeneralColumns();
        }

        /// <summary>
        /// Leaves Configuration, Counters, HandOutInTextTemplates and GeneralColumns null, so code
        /// using an object built this way must check those sections before reading them.
        /// </summary>
        public MBData(int idSystem)
        {
            Systems = new MBSectionSystems();
        }

        #region MBData Members
        public MBSectionConfiguration Configuration { get; set; }
        public MBSectionCounters Counters { get; set; }
        public MBSectionHandOutInTextTemplates HandOutInTextTemplates { get; set; }
        /// <summary>
        /// General columns for the tables.
        /// </summary>
        public MBSectionGeneralColumns GeneralColumns { get; set; }
        public MBSectionSystems Systems { get; set; }
        #endregion
    }
}
