/*
 * Reloads the "Hand out" text template from the default templates folder into the database. It
 * lists the top-level .rtf files and strips a four-character prefix and the ".rtf" ending from
 * each name. For every file whose remaining name is exactly "Hand out", it reads the whole file as
 * UTF-8 and overwrites [TemplateText] of the row with that [Name]. No row is inserted, so nothing
 * changes when no such row exists.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.IO;
using System.Text;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1101_1200
{
    [DBUpdateInformation(1152, "Update deutsche hand out template")]
    public class DBUpdate_1152 : DBUpdateBase
    {
        public DBUpdate_1152()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            string[] templates = Directory.GetFiles(ServiceLocator.Current.GetService<ILocationManager>().GetDefaultHandOutInTemplatesLocation(), "*.rtf", SearchOption.TopDirectoryOnly);

            for (int i = 0, count = templates.Length; i < count; i++)
            {
                string fileName = Path.GetFileName(templates[i]);
                // A name shorter than eight characters can't hold both the prefix and the
                // extension, and Substring would throw on it.
                if (fileName.Length < 8)
                {
                    continue;
                }
                // Example: "ABC-Hand out.rtf" has length 16, so Substring(4, 8) gives "Hand out".
                string templateName = fileName.Substring(4, fileName.Length - 8);

                // Update the DEU HandOut Template
                if (templateName == "Hand out")
                {
                    string data = "";

                    using (FileStream stream = new FileStream(templates[i], FileMode.Open, FileAccess.Read))
                    {
                        byte[] byteArray = new byte[stream.Length];
                        int bytesLoaded = stream.Read(byteArray, 0, byteArray.Length);
                        data = Encoding.UTF8.GetString(byteArray);
                    }

                    // Each matching file runs this UPDATE for the same name. If several prefixes
                    // carry "Hand out", the file enumerated last leaves its text.
                    IDatabaseQuery query = connection.CreateQuery("UPDATE [handOutTextTemplates].[HandOutTextTemplates] SET [TemplateText] = @templateText WHERE [Name] = @name");
                    IDatabaseQuery nameParameter = query.AddParameter("name", Managers.Database.Types.DatabaseParameterFieldType.String, DataModelSizes.HandOutInTextTemplates.Name, templateName);
                    IDatabaseQuery templateParameter = query.AddParameter("templateText", Managers.Database.Types.DatabaseParameterFieldType.String, data);
                    int rowsChanged = query.Execute();
                }
            }

        }



    }

}
