/*
 * Builds the body of a report showing a list of assigned persons and a list of assigned keys as
 * two Telerik tables stacked in one detail section. Generate stores the report and its data, sets
 * the page margins through composeReport, and builds both tables through composePersonTable. Only
 * then does it call composePersonHeader, which creates localized headings and places the headings
 * and tables in a new detail section appended to the report. The columns are fixed lists of field
 * names, and each header's text is looked up from the language manager.
 */
using System;
using Telerik.Reporting;
using Telerik.Reporting.Drawing;
using ElvoTor.Managers.Reports.DataModel;
using ElvoTor.Managers.Reports.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.UIModel.Columns;
using System.Collections.ObjectModel;

namespace ElvoTor.Managers.Reports.ReportBodies
{
	/// <summary>
	/// Report item bodies Generator
	/// </summary>
	public class PersonKeyListReportBodyGenerator
	{
        // =====================================================
        #region Variables
        // =====================================================

        private Report report;
        private DetailSection detail;
        private Table ptablePersons;
        private Table ptableKeys;

        private ReportInformation preportInformation;
        #endregion

        // =====================================================
        #region Constructors
        // =====================================================

		public PersonKeyListReportBodyGenerator()
		{
		}
        #endregion

        // =====================================================
        #region Private report composition methods
        // =====================================================

		public Report Generate( Report report, ReportInformation reportInformation )
		{
			// save passed by reference variables
			this.report = report;
			this.preportInformation = reportInformation;            
            
            composeReport();
            composePersonTable();
            // Must follow composePersonTable, because composePersonHeader sets docking on
            // ptablePersons and ptableKeys and adds them to the section, so both tables have to
            // exist first.
            composePersonHeader();            

            // add created detail section to report sections
            report.Items.Add( this.detail );
			return report;
		}

        private void composePersonHeader()
        {
            TextBox persons = new TextBox();
            persons.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            // The heading text comes from the language manager, so it follows the current language
            // rather than a fixed string.
            persons.Value = ServiceLocator.Current.GetService<ILanguageManager>()[DefaultLanguageData.Headers_Persons];
            persons.Style.Font.Size = Unit.Point(12);
            persons.Style.Font.Bold = true;
            persons.Style.VerticalAlign = VerticalAlign.Top;
            persons.Style.TextAlign = HorizontalAlign.Left;

            TextBox keys = new TextBox();
            keys.Size = new SizeU(Unit.Cm(7), Unit.Cm(0.6));
            keys.Value = ServiceLocator.Current.GetService<ILanguageManager>()[DefaultLanguageData.Headers_Keys];
            keys.Style.Font.Size = Unit.Point(12);
            keys.Style.Font.Bold = true;
            keys.Style.VerticalAlign = VerticalAlign.Top;
            keys.Style.TextAlign = HorizontalAlign.Left;

            this.detail = new DetailSection();
            // CanShrink lets the section collapse to its content height. KeepTogether asks the
            // renderer to keep the headings and both tables on one page when they fit.
            this.detail.CanShrink = true;
            this.detail.KeepTogether = true;
            
            // All four items dock Top inside one detail section, in the order they are added:
            // persons heading, persons table, keys heading, keys table.
            persons.Docking = DockingStyle.Top;
            ptablePersons.Docking = DockingStyle.Top;
            keys.Docking = DockingStyle.Top;
            ptableKeys.Docking = DockingStyle.Top;

            this.detail.Items.Add(persons);
            this.detail.Items.Add(ptablePersons);
            this.detail.Items.Add(keys);
            this.detail.Items.Add(this.ptableKeys);
        }

        private void composePersonTable()
        {
            this.ptablePersons = new Table();
            // Top padding separates the persons heading from this table, and bottom padding
            // separates the table from the keys heading docked after it.
            this.ptablePersons.Style.Padding.Top = Unit.Point(10.0);
            this.ptablePersons.Style.Padding.Bottom = Unit.Point(15);
            this.composePersonTable1();

            // The keys table gets only top padding because nothing is docked after it.
            this.ptableKeys = new Table();
            this.ptableKeys.Style.Padding.Top = Unit.Point(10.0);
            this.composeKeyTable1();
        }
        private void composePersonTable1()
        {
            // Row and Column groups
            TableGroup group = new TableGroup();

            ObjectDataSource TableDataSource1 = new ObjectDataSource();
            TableDataSource1.DataSource = typeof(ReportInformation);
            // The table binds through this member name, so it must match the AssignedPersons
            // property of ReportInformation.
            TableDataSource1.DataMember = "AssignedPersons";
            TableDataSource1.Name = "dataSource";

            this.ptablePersons.DataSource = TableDataSource1;
            this.ptablePersons.ColumnHeadersPrintOnEveryPage = true;

            // Each name in this fixed list is both the data field its cell binds to and, prefixed
            // with "$Fields.", the language key for its header.
            ObservableCollection<string> persFields = new ObservableCollection<string>();
            persFields.Add("FirstName");
            persFields.Add("LastName");
            persFields.Add("Identification");
            persFields.Add("Title");

            int pCount = persFields.Count;

            for (int i = 0; i < pCount; i++)
            {
                string fieldName = persFields[i];
                group = new TableGroup();
                TextBox header = new TextBox();
                // For example, "FirstName" looks up the key "$Fields.FirstName".
                header.Value = ServiceLocator.Current.GetService<ILanguageManager>()["$Fields." + persFields[i]];

                double size = 140;

                // Only index 3 (Title) gets 90 pt, while the first three columns get 140 pt each,
                // so the table is 3 × 140 + 90 = 510 pt wide. The body loop repeats this rule and
                // must stay in step with it.
                if (i > 2)
                {
                    size = 90;
                }

                this.ptablePersons.Body.Columns.Add(new TableBodyColumn());
                header.Size = new SizeU(Unit.Point(size), Unit.Cm(0.5));
                header.Style.Font.Size = Unit.Point(9);
                header.Style.Font.Bold = true;
                header.Style.TextAlign = HorizontalAlign.Left;
                header.Style.BorderStyle.Bottom = BorderType.Solid;
                header.Style.BorderWidth.Bottom = Unit.Point(0.5);
                header.Style.Padding.Left = Unit.Point(3.0);

                group.ReportItem = header;
                this.ptablePersons.ColumnGroups.Add(group);
                this.ptablePersons.Items.Add(header);
            }
            // One 1 cm body row sits under a row group with a null grouping, which is the detail
            // group, so the row repeats for each assigned person.
            this.ptablePersons.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));
            group = new TableGroup();
            group.Groupings.Add(new Grouping(null));
            this.ptablePersons.RowGroups.Add(group);

            for (int i = 0; i < pCount; i++)
            {
                    string fieldName = persFields[i];

                    TextBox content = new TextBox();

                    double size = 140;

                    if (i > 2)
                    {
                        size = 90;
                    }

                    

                    content.Size = new SizeU(Unit.Point(size), Unit.Cm(1));
                    // Cell i binds to the same field as header i through a Telerik expression, for
                    // example "= Fields.LastName" for column 1.
                    content.Value = "= Fields." + fieldName;
                    content.Style.Font.Size = Unit.Point(9);
                    content.Style.BorderStyle.Bottom = BorderType.Solid;
                    content.Style.BorderWidth.Bottom = Unit.Point(0.5);
                    content.Style.VerticalAlign = VerticalAlign.Top;
                    content.Style.TextAlign = HorizontalAlign.Left;
                    content.Style.Padding.Left = Unit.Point(3.0);

                    this.ptablePersons.Body.SetCellContent(0, i, content);
            }
        }
        private void composeKeyTable1()
        {
            // Row and Column groups
            TableGroup group = new TableGroup();

            ObjectDataSource TableDataSource1 = new ObjectDataSource();
            TableDataSource1.DataSource = typeof(ReportInformation);
            // The table binds through this member name, so it must match the AssignedKeys property
            // of ReportInformation.
            TableDataSource1.DataMember = "AssignedKeys";
            TableDataSource1.Name = "dataSource";

            this.ptableKeys.DataSource = TableDataSource1;
            this.ptableKeys.ColumnHeadersPrintOnEveryPage = true;

            // persFields here holds the six field names of the key table.
            ObservableCollection<string> persFields = new ObservableCollection<string>();
            persFields.Add("SerialNumber");
            persFields.Add("Identification");
            persFields.Add("Type");
            persFields.Add("Status");
            persFields.Add("Product");
            persFields.Add("AdditionalField");


            int pCount = persFields.Count;

            for (int i = 0; i < pCount; i++)
            {
                string fieldName = persFields[i];
                group = new TableGroup();
                TextBox header = new TextBox();
                header.Value = ServiceLocator.Current.GetService<ILanguageManager>()["$Fields." + persFields[i]];

                // SerialNumber, Identification and Type get 90 pt each, while Status, Product and
                // AdditionalField (index above 2) get 50 pt, giving 3 × 90 + 3 × 50 = 420 pt.
                double size = 90;

                if (i > 2)
                {
                    size = 50;
                }

                this.ptableKeys.Body.Columns.Add(new TableBodyColumn());
                header.Size = new SizeU(Unit.Point(size), Unit.Cm(0.5));
                header.Style.Font.Size = Unit.Point(9);
                header.Style.Font.Bold = true;
                header.Style.TextAlign = HorizontalAlign.Left;
                header.Style.BorderStyle.Bottom = BorderType.Solid;
                header.Style.BorderWidth.Bottom = Unit.Point(0.5);
                header.Style.Padding.Left = Unit.Point(3.0);

                group.ReportItem = header;
                this.ptableKeys.ColumnGroups.Add(group);
                this.ptableKeys.Items.Add(header);
            }
            // As in the persons table, one body row in the detail group repeats per assigned key.
            this.ptableKeys.Body.Rows.Add(new TableBodyRow(Unit.Cm(1)));
            group = new TableGroup();
            group.Groupings.Add(new Grouping(null));
            this.ptableKeys.RowGroups.Add(group);

            for (int i = 0; i < pCount; i++)
            {
                string fieldName = persFields[i];

                TextBox content = new TextBox();

                double size = 90;

                if (i > 2)
                {
                    size = 50;
                }



                content.Size = new SizeU(Unit.Point(size), Unit.Cm(1));
                content.Value = "= Fields." + fieldName;
                content.Style.Font.Size = Unit.Point(9);
                content.Style.BorderStyle.Bottom = BorderType.Solid;
                content.Style.BorderWidth.Bottom = Unit.Point(0.5);
                content.Style.VerticalAlign = VerticalAlign.Top;
                content.Style.TextAlign = HorizontalAlign.Left;
                content.Style.Padding.Left = Unit.Point(2.5);

                // Cells fill row 0 from left to right in the same order the column groups were
                // added, so each cell sits under its header.
                this.ptableKeys.Body.SetCellContent(0,  // body row index
                    i,  // body cell index
                    content);
            }
        }
        /// <summary>
        /// Sets the first margin value to 1.5 cm and the other three to 1 cm. Generate calls it
        /// before any table or section is built.
        /// </summary>
        private void composeReport()
        {
            this.report.PageSettings.Margins = new MarginsU(Unit.Cm(1.5), Unit.Cm(1), Unit.Cm(1), Unit.Cm(1));
        }
        #endregion
        #region Private definition methods

        #endregion
    }
}
