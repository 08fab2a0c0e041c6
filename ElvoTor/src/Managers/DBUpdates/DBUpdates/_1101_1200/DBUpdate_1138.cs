/*
 * Migration step 1138 reloads one hand-out template from the default template folder into the
 * database. It lists the top-level files whose names match HandOutInTemplateDefaultExtension
 * followed by a wildcard. It derives each template name by cutting four characters from the front
 * and four from the end, and acts only on ChangeMasterKeyInChangeColumnFrenchDefault. That file is
 * read whole as UTF-8 and stored as the TemplateText of the row with the same Name.
 */
using System.IO;
using System.Text;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.DBFieldNames;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1138, "Update french hand out template")]
    public class DBUpdate_1138 : DBUpdateBase
    {
        public DBUpdate_1138()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string[] files = Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetDefaultHandOutInTemplatesLocation(),
                $"{LocationManager.HandOutInTemplateDefaultExtension}*", SearchOption.TopDirectoryOnly);

            int fileCount;

            fileCount = files.Length;

            for (int i = 0; i < fileCount; i++)
            {
                string fileName = Path.GetFileName(files[i]);
                // Names shorter than 8 characters are skipped because Substring(4, Length - 8)
                // would get a negative length; a 12-character name, for example, yields its
                // characters 4 to 7.
                if (fileName.Length < 8)
                    continue;
                string name = fileName.Substring(4, fileName.Length - 8);

                if (name != "ChangeMasterKeyInChangeColumnFrenchDefault")
                    continue;

                string template = "";
                using (FileStream fs = new FileStream(files[i], FileMode.Open, FileAccess.Read))
                {
                    // The buffer is sized to the whole file and filled by a single Read call
                    // before decoding.
                    int blocksize = (int)fs.Length;
                    byte[] data = new byte[blocksize];
                    int read = fs.Read(data, 0, data.Length);

                    template = Encoding.UTF8.GetString(data);
                }

                // Only rows whose Name equals the derived name change; if none match, the
                // statement updates nothing.
                IDatabaseQuery query = connection.CreateQuery("UPDATE [handOutTextTemplates].[HandOutTextTemplates] SET [TemplateText] = @templateText WHERE [Name] = @name");
                IDatabaseQuery param = query.AddParameter(HandOutInTextTemplatesFieldNames.NAME, DatabaseParameterFieldType.String, DataModelSizes.HandOutInTextTemplates.Name, name);
                param = query.AddParameter(HandOutInTextTemplatesFieldNames.TEMPLATESTRING, DatabaseParameterFieldType.String, template);

                int r = query.Execute();
            }
        }
    }
}
