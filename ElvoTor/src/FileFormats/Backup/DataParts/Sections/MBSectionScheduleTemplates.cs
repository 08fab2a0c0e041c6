/*
 * Schedule templates of one system are backed up and restored here. GetData reads them through
 * ScheduleTemplatesTransceiver and copies each into an MBSectionScheduleTemplate. SaveData hands
 * every entry back under the target system id.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    /// <summary>
    /// Holds all schedule templates of one system, each as a ScheduleTemplate element.
    /// </summary>
    [XmlRoot("ScheduleTemplates")]
    public class MBSectionScheduleTemplates : MBDataPart
    {
        private List<MBSectionScheduleTemplate> scheduleTemplatesList;

        public MBSectionScheduleTemplates()
        {
            // Starting with an empty list lets GetData append and SaveData loop over zero entries
            // without a null check.
            this.ScheduleTemplates = new List<MBSectionScheduleTemplate>();
        }

        /// <summary>
        /// With no wrapper element, each template is a repeated ScheduleTemplate element directly
        /// under the ScheduleTemplates root.
        /// </summary>
        [XmlElement("ScheduleTemplate")]
        public List<MBSectionScheduleTemplate> ScheduleTemplates
        {
            get => this.scheduleTemplatesList;
            set => this.scheduleTemplatesList = value;
        }

        /// <summary>
        /// Appends without clearing, so repeated calls duplicate templates.
        /// </summary>
        public void GetData(MBContext context, int idSystem)
        {
            ObservableCollection<ScheduleTemplate> scheduleTemplates = ScheduleTemplatesTransceiver.GetScheduleTemplatesBySystem(idSystem);

            int count = scheduleTemplates.Count;
            for (int i = 0; i < count; i++)
            {
                ScheduleTemplate scheduleTemplate = scheduleTemplates[i];
                MBSectionScheduleTemplate sectionScheduleTemplate = new MBSectionScheduleTemplate();
                sectionScheduleTemplate.GetData(context, scheduleTemplate);
                this.ScheduleTemplates.Add(sectionScheduleTemplate);
            }
        }

        public void SaveData(MBContext context, int idSystem, string mksToImport)
        {
            int count = this.ScheduleTemplates.Count;
            for (int i = 0; i < count; i++)
            {
                // Entries are restored in list order under idSystem; an exception from one stops
                // the rest and leaves earlier templates already created.
                this.ScheduleTemplates[i].SaveData(context, idSystem);
            }
        }
    }
}
