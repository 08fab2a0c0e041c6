/*
 * Seeds hand-out-in text templates from files in a folder supplied by the location manager.
 * Execute resolves ILocationManager through the service locator and lists the CSV and then the XML
 * template files there. For each file it derives a template name from the file name and calls
 * CreateTemplate, which reads the file and inserts one row through the DBUpdate_477 script. CSV
 * files get type code 1 and XML files get type code 2.
 */
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.IO;
using System.Text;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._401_500
{
    [DBUpdateInformation(_id: 477, _description: "Create default hand out in text templates")]
    public class DBUpdate_477 : DBUpdateBase
    {
        public DBUpdate_477()
        {

        }

        /// <summary>
        /// Reads one template file whole, decodes it as UTF-8, and inserts the name, type code and
        /// text as a single row.
        /// </summary>
        private void CreateTemplate(IDatabaseConnection connection, string templateName, int templateType, string templatePath)
        {
            string templateData = "";

            // The stream is opened read-only and disposed in finally, so the file handle is
            // released even if reading or decoding throws.
            FileStream handOutInTextTemplateFileStream = new FileStream(templatePath, FileMode.Open, FileAccess.Read);
            try
            {
                byte[] buffer = new byte[handOutInTextTemplateFileStream.Length];
                int numBytesRead = handOutInTextTemplateFileStream.Read(buffer, 0, buffer.Length); ;
                templateData = Encoding.UTF8.GetString(buffer);
            }
            finally
            {
                handOutInTextTemplateFileStream.Dispose();
            }

            // Parameter names come from ConfigurationSettingsList constants. The name is bounded
            // by DataModelSizes.HandOutInTextTemplates.Name, the type is sent as a byte, and the
            // data is sent without an explicit size.
            connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_477)
                .AddParameter(
                    ConfigurationSettingsList.FILE_GENERATION.HANDOUT_IN_TEXT_TEMPLATE_NAME,
                    DatabaseParameterFieldType.String,
                    DataModelSizes.HandOutInTextTemplates.Name,
                    templateName
                )
                .AddParameter(
                    ConfigurationSettingsList.FILE_GENERATION.HANDOUT_IN_TEXT_TEMPLATE_TYPE,
                    DatabaseParameterFieldType.Byte,
                    templateType
                )
                .AddParameter(
                    ConfigurationSettingsList.FILE_GENERATION.HANDOUT_IN_TEXT_TEMPLATE_DATA,
                    DatabaseParameterFieldType.String,
                    templateData
                )
                .Execute();
        }

        public override void Execute(IDatabaseConnection connection)
        {
            ILocationManager iLocationManager = ServiceLocator.Current.GetService<ILocationManager>();

            // Only top-level files whose names start with CSV and end in .csv are taken.
            string[] templateFilePaths = Directory.GetFiles(iLocationManager.GetDefaultHandOutInTemplatesLocation(), "CSV*.csv", SearchOption.TopDirectoryOnly);
            int numOfTemplates = templateFilePaths.Length;
            for(int i=0; i< numOfTemplates; i++)
            {
                string absoluteFileName = Path.GetFileName(templateFilePaths[i]);
                // Drops four leading characters and the four-character extension, so
                // "CSV_Default.csv" (15 characters) gives Substring(4, 7) = "Default". A name
                // shorter than 8 characters makes Substring throw.
                string templateName = absoluteFileName.Substring(4, absoluteFileName.Length - 8);
                CreateTemplate(connection, templateName, 1, templateFilePaths[i]);
            }

            templateFilePaths = Directory.GetFiles(iLocationManager.GetDefaultHandOutInTemplatesLocation(), "XML*.xml", SearchOption.TopDirectoryOnly);
            numOfTemplates = templateFilePaths.Length;
            for (int i = 0; i < numOfTemplates; i++)
            {
                string absoluteFileName = Path.GetFileName(templateFilePaths[i]);
                // Only three leading characters are dropped here, so "XMLDefault.xml" gives
                // "Default", while "XML_Default.xml" keeps the separator as "_Default".
                string templateName = absoluteFileName.Substring(3, absoluteFileName.Length - 7);
                CreateTemplate(connection, templateName, 2, templateFilePaths[i]);
            }
        }
    }
}
