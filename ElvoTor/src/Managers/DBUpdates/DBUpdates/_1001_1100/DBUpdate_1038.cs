/*
 * Converts numeric Title codes in dbo.Persons into display text, unless IsDBUpdateApplied reports
 * update 747 as applied. Execute reads every person through PersonFieldIndexer and keeps only
 * those whose Title parses as an integer. It maps codes 1 to 5 to text from the language manager
 * and any other code to an empty string. It then writes each converted title back with one UPDATE
 * per person. Titles that already hold text do not parse and are left unchanged.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.FieldIndexers;
using ElvoTor.DataModel;
using System;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Transform Title field values in [Persons] from type PersonTitle to string
    /// </summary>
    [DBUpdateInformation(1038, "Transform Title field values in [Persons] from type PersonTitle to string")]
    public class DBUpdate_1038 : DBUpdateBase
    {
        /// <summary>
        /// Update number passed to IsDBUpdateApplied. When that call returns true, the conversion
        /// is skipped entirely.
        /// </summary>
        private const int m_version = 747;

        public DBUpdate_1038()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1038.m_version;

            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            //
            // Load all persons for title translation
            //

            #region [SQL GetAllPersons]

            string SQLGetAllPersons = "SELECT * FROM dbo.Persons ORDER BY ID ASC";

            #endregion

            PersonFieldIndexer indexer = new PersonFieldIndexer();
            // The indexer maps the columns returned by SELECT * onto Person fields. Because of
            // ORDER BY ID ASC, persons are collected, and later updated, in ascending ID order.
            IDatabaseRows databaseRows = connection.CreateQuery(SQLGetAllPersons).ExecuteQuery(indexer);

            int rows = databaseRows.CountRows();
            // The text written comes from the language manager in effect when the update runs.
            Languages.Interfaces.ILanguageManager languages = ServiceLocator.Current.GetService<Languages.Interfaces.ILanguageManager>();
            System.Collections.Generic.List<Person> allPersons = new System.Collections.Generic.List<Person>();

            for (int i = 0; i < rows; i++)
            {
                // Read builds a Person from the current row. NextRow at the end of the pass moves
                // the cursor on.
                Person person = indexer.Read(databaseRows);

                // Only numeric titles are converted. For example, "3" parses to 3 and becomes the
                // TitleMiss string, while "Dr" does not parse, so that person is not collected and
                // no UPDATE is issued for the row.
                if (Int32.TryParse(person.Title, out int titleEnumValue))
                {
                    switch (titleEnumValue)
                    {
                        // Code 0 becomes an empty title, and so does any code outside 0 to 5, such
                        // as 9 or -1, through the default case.
                        case 0:
                            person.Title = "";
                            break;
                        case 1:
                            person.Title = languages["/CylinderKeyStrings/TitleMr"];
                            break;
                        case 2:
                            person.Title = languages["/CylinderKeyStrings/TitleMrs"];
                            break;
                        case 3:
                            person.Title = languages["/CylinderKeyStrings/TitleMiss"];
                            break;
                        case 4:
                            person.Title = languages["/CylinderKeyStrings/TitleMs"];
                            break;
                        case 5:
                            person.Title = languages["/CylinderKeyStrings/TitleDr"];
                            break;
                        default:
                            person.Title = "";
                            break;
                    }

                    // Only converted persons are queued, so the second loop writes exactly the
                    // rows whose title was numeric.
                    allPersons.Add(person);
                }

                bool nextRow = databaseRows.NextRow();
            }

            //
            // Translate the title value in the persons
            //

            for (int i = 0; i < allPersons.Count; i++)
            {
                // Updates start only after every row has been read, so the reader is no longer
                // being walked while these statements run.
                Person person = allPersons[i];

                // Each update targets a single row by IDSystem and ID. The title itself is passed
                // as a parameter, not concatenated into the SQL.
                connection.CreateQuery("UPDATE dbo.Persons SET Title = @Title WHERE IDSystem = " + person.IDSystem.ToString() + " AND ID = " + person.ID.ToString()).AddParameter("Title", Database.Types.DatabaseParameterFieldType.String, person.Title).Execute();
            }
        }
    }
}
