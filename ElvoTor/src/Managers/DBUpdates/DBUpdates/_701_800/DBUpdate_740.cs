/*
 * Adds text templates found on disk that the HandOutTextTemplates table does not yet hold. It
 * first loads every stored template name, then scans the default templates folder twice, storing
 * RT_*.txt files with type 1 and RO_*.txt files with type 2. For each file, the name between the
 * prefix and the .txt extension is compared with the stored names, and only unmatched files are
 * read and inserted through CreateTemplate. Names inserted during the run are not added to the
 * loaded list, so an RT_ file and an RO_ file with the same short name are both inserted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Locations.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using Telerik.Windows.Documents.Model;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._701_800
{
    [DBUpdateInformation(740, "Add addittional hand in out text templates")]
    public class DBUpdate_740 : DBUpdateBase
    {
        public DBUpdate_740() { }

        public override void Execute(IDatabaseConnection connection)
        {
            List<string> templates = new List<string>();
            // Names are read from column 0 with no filter on template type, so both passes compare
            // against one shared list.
            IDatabaseRows rows = connection.CreateQuery("SELECT [Name] FROM [handOutTextTemplates].[HandOutTextTemplates]").ExecuteQuery();
            int cRows = rows.CountRows();

            for (int k = 0; k < cRows; k++)
            {
                templates.Add(rows.GetString(0));
                rows.NextRow();
            }

            rows.Close();

            ILocationManager locationManager = ServiceLocator.Current.GetService<ILocationManager>();
            // Directory.GetFiles returns full paths, which is why Path.GetFileName is taken before
            // the prefix is cut; only the top folder is searched.
            string[] txtTemplateNames = Directory.GetFiles(locationManager.GetDefaultHandOutInTemplatesLocation(), "RT_*.txt", SearchOption.TopDirectoryOnly);
            int cTxtTemplateNames = txtTemplateNames.Length;

            for (int i = 0; i < cTxtTemplateNames; i++)
            {
                string fileName = Path.GetFileName(txtTemplateNames[i]);
                // Keeps Length-7 characters starting at index 3, which strips "RT_" and ".txt".
                string shortName = fileName.Substring(3, fileName.Length - 7);

                if (ContainsTemplateName(shortName, templates))
                {
                    CreateTemplate(connection, shortName, 1, txtTemplateNames[i]);
                }
            }

            string[] rtfTemplateNames = Directory.GetFiles(locationManager.GetDefaultHandOutInTemplatesLocation(), "RO_*.txt", SearchOption.TopDirectoryOnly);
            cTxtTemplateNames = rtfTemplateNames.Length;

            for (int i = 0; i < cTxtTemplateNames; i++)
            {
                string fileName = Path.GetFileName(rtfTemplateNames[i]);
                // For example, RO_Letter.txt has 13 characters, so Substring(3, 6) gives Letter.
                string shortName = fileName.Substring(3, fileName.Length - 7);

                if (ContainsTemplateName(shortName, templates))
                {
                    CreateTemplate(connection, shortName, 2, rtfTemplateNames[i]);
                }
            }
        }

        /// <summary>
        /// Returns true when name is absent from the list and false when an exact, case-sensitive
        /// match exists; Execute creates a template only when the result is true.
        /// </summary>
        private bool ContainsTemplateName(string name, List<string> textTemplateNames)
        {
            int cTxtTemplateNames = textTemplateNames.Count;
            for (int j = 0; j < cTxtTemplateNames; j++)
            {
                if (textTemplateNames[j] == name) return false;
            }
            return true;

        }
        /// <summary>
        /// Reads the whole file, decodes it as UTF-8 and stores the text with the name and type, as
        /// update 477 stores its templates.
        /// </summary>
        private void CreateTemplate(IDatabaseConnection connection, string templateName, int templateType, string fileName)
        {
            string text = "";
            RadDocument document = new RadDocument();
            using (FileStream s = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                byte[] bts = new byte[s.Length];
                int len = s.Read(bts, 0, bts.Length);
                text = Encoding.UTF8.GetString(bts);
            }

            // Each file gets its own insert; a failure here throws out of Execute, and the
            // remaining files are not processed.
            connection
                .CreateQuery(Resources.LocalDatabase.Updates._401_450.DBUpdate_477)
                .AddParameter("name", DatabaseParameterFieldType.String, ElvoTor.DataModel.Sizes.DataModelSizes.HandOutInTextTemplates.Name, templateName)
                .AddParameter("templateType", DatabaseParameterFieldType.Byte, templateType)
                .AddParameter("templateText", DatabaseParameterFieldType.String, text)
                .Execute();

        }
    }
}
