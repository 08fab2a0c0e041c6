/*
 * Holds one hand-out/in text template as a flat record for the backup. GetData copies the ID,
 * name, type and text from an existing HandOutInTextTemplate. SaveData rebuilds a template from
 * those fields and creates it through CreateHandOutInTextTemplateExtended. The stored ID is set on
 * the rebuilt template before that create call.
 */
using ElvoTor.DataModel;
using ElvoTor.FileFormats.Backup.DataParts.Base;
using ElvoTor.Types.Configuration;

namespace ElvoTor.FileFormats.Backup.DataParts.Sections
{
    public class MBSectionHandOutInTextTemplate : MBDataPart
    {
        public MBSectionHandOutInTextTemplate()
        {
            ID = 0;
            Name = "";
            Type = 0;
            TemplateText = "";
        }

        public int ID { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Holds the HandOutInTextTemplateType as a byte, and GetData and SaveData cast between the
        /// two, so the backup stores the enum's numeric value; for example, a member with value 2
        /// is written as 2 and read back as that member.
        /// </summary>
        public byte Type { get; set; }

        public string TemplateText { get; set; }

        #region GetData/SaveData

        public void GetData(MBContext context, HandOutInTextTemplate template)
        {
            ID = template.ID;
            Name = template.Name;
            Type = (byte)template.TemplateType;
            TemplateText = template.TemplateText;
        }

        public void SaveData(MBContext context)
        {
            HandOutInTextTemplate template = new HandOutInTextTemplate();
            template.ID = ID;
            template.Name = Name;
            template.TemplateType = (HandOutInTextTemplateType)Type;
            template.TemplateText = TemplateText;

            HandOutInTextTemplatesTransceiver.CreateHandOutInTextTemplateExtended(template);
        }

        #endregion
    }
}
