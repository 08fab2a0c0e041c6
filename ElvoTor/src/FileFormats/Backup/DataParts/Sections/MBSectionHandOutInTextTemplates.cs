/*
 * Groups all hand-out/in text templates under one HandOutInTextTemplates XML element, one Template
 * child each. GetData asks HandOutInTextTemplatesTransceiver for the templates and appends one
 * MBSectionHandOutInTextTemplate per template in the returned order. SaveData walks the list in
 * that same order and lets each entry create its own template.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    [XmlRoot("HandOutInTextTemplates")]
    public class MBSectionHandOutInTextTemplates : MBDataPart
    {
        public MBSectionHandOutInTextTemplates()
        {
            Templates = new List<MBSectionHandOutInTextTemplate>();
        }

        [XmlElement("Template")]
        public List<MBSectionHandOutInTextTemplate> Templates { get; set; }

        #region GetData/SaveData

        /// <summary>
        /// Appends to Templates without clearing it first, so calling GetData twice on one instance
        /// lists each template twice.
        /// </summary>
        public void GetData(MBContext context)
        {
            var templates = HandOutInTextTemplatesTransceiver.GetHandOutInTextTemplates();

            int count = templates.Count;
            for (int i = 0; i < count; i++)
            {
                HandOutInTextTemplate template = templates[i];

                MBSectionHandOutInTextTemplate sectionHandOutInTextTemplate = new MBSectionHandOutInTextTemplate();
                sectionHandOutInTextTemplate.GetData(context, template);
                Templates.Add(sectionHandOutInTextTemplate);
            }
        }

        public void SaveData(MBContext context)
        {
            int count = Templates.Count;
            for (int i = 0; i < count; i++)
            {
                Templates[i].SaveData(context);
            }
        }

        #endregion
    }
}
