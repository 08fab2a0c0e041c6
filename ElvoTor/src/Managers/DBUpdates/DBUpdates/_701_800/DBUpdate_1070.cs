/*
 * Adds hand-in and hand-out text templates from the default templates folder that the database
 * does not hold yet. It first reads every existing template name, then makes two passes over the
 * top-level .rtf files. Files without the "HOU-" prefix are written with template type 1, and
 * files with it with type 2. A template's name is the file name minus its four-character prefix
 * and ".rtf", and its text is the whole file read as UTF-8, written through the SQL held in
 * resource DBUpdate_477.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Telerik.Windows.Documents.Model;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(1070, "Add addittional hand in out text templates")]
    public class DBUpdate_1070 : DBUpdateBase
    {
        public DBUpdate_1070()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            List<string> currentTemplates = new List<string>();

            // The name list is read once and is not extended as templates are written, so a name
            // that turns up in both passes is written in both.
            IDatabaseRows rows = connection.CreateQuery("SELECT [Name] FROM [handOutTextTemplates].[HandOutTextTemplates]").ExecuteQuery();
            int rowCount = rows.CountRows();
            // The count taken up front bounds the loop; each step reads column 0 of the current
            // row and then advances.
            for (int i = 0; i < rowCount; i++)
            {
                currentTemplates.Add(rows.GetString(0));
                rows.NextRow();
            }
            rows.Close();

            ILocationManager locationManager = ServiceLocator.Current.GetService<ILocationManager>();

            string[] templates = Directory.GetFiles(locationManager.GetDefaultHandOutInTemplatesLocation(), "*.rtf", SearchOption.TopDirectoryOnly);
            int count = templates.Length;
            for (int i = 0; i < count; i++)
            {
                string fileName = Path.GetFileName(templates[i]);
                // The prefix test ignores case, so any "hou-" file is left for the second pass. A
                // name under eight characters can't hold a prefix plus ".rtf".
                if (fileName.Length < 8 || fileName.StartsWith("HOU-", System.StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                // Example: "ABC-Visitor.rtf" has length 15, so Substring(4, 7) gives "Visitor".
                string templateName = fileName.Substring(4, fileName.Length - 8);

                if (TemplateDoesNotExsists(templateName, currentTemplates))
                {
                    UpdateOrInsertTemplate(connection, templateName, 1, templates[i]);
                }

            }

            // Files matching this pattern carry "HOU-" and ".rtf", eight characters in all, so
            // Substring(4, Length - 8) stays in range without a length check.
            templates = Directory.GetFiles(locationManager.GetDefaultHandOutInTemplatesLocation(), "HOU-*.rtf", SearchOption.TopDirectoryOnly);
            count = templates.Length;
            for (int i = 0; i < count; i++)
            {
                string fileName = Path.GetFileName(templates[i]);
                string templateName = fileName.Substring(4, fileName.Length - 8);

                if (TemplateDoesNotExsists(templateName, currentTemplates))
                {
                    UpdateOrInsertTemplate(connection, templateName, 2, templates[i]);
                }
            }

        }

        /// <summary>
        /// A linear search using string ==, which is ordinal and case-sensitive. It returns true
        /// only when no stored name equals templateName exactly.
        /// </summary>
        private bool TemplateDoesNotExsists(string templateName, List<string> currentTemplates)
        {
            int count = currentTemplates.Count;
            for (int i = 0; i < count; i++)
            {
                if (currentTemplates[i] == templateName)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reads the whole file at path as UTF-8 text. It then runs the resource SQL with
        /// parameters name, templateType (a byte, 1 or 2 as chosen by Execute) and templateText.
        /// </summary>
        private void UpdateOrInsertTemplate(IDatabaseConnection connection, string templateName, int type, string path)
        {

            string data = "";

            RadDocument document = new RadDocument();
            using (FileStream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
            {
                byte[] byteArray = new byte[stream.Length];
                int bytesLoaded = stream.Read(byteArray, 0, byteArray.Length);
                data = Encoding.UTF8.GetString(byteArray);
            }

            // The SQL text comes from the resources of update 477, so any change to that resource
            // also changes what this update runs.
            IDatabaseQuery query = connection.CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_477);
            IDatabaseQuery nameParameter = query.AddParameter("name", Managers.Database.Types.DatabaseParameterFieldType.String, DataModelSizes.HandOutInTextTemplates.Name, templateName);
            IDatabaseQuery typeParameter = query.AddParameter("templateType", Managers.Database.Types.DatabaseParameterFieldType.Byte, type);
            IDatabaseQuery templateParameter = query.AddParameter("templateText", Managers.Database.Types.DatabaseParameterFieldType.String, data);
            int rowsChanged = query.Execute();
        }

    }
}
