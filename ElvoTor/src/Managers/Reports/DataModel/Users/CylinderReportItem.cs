/*
 * Turns one cylinder list entry into string and Unit fields for a Telerik report and an Excel
 * export. The constructor copies text fields from the adapter and turns status and type into text
 * and colour strings through the WPF value converters. It also looks up the cylinder in the
 * cylinders service to get its firmware versions. Background colour, padding and the Excel type
 * columns are chosen from the entry's item type. Colours are stored as the string form of a WPF
 * Color, so the report binds to them as plain text, and every value is computed once in the
 * constructor.
 */
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Utils;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ValueConverters.Cylinders;
using ElvoTor.ValueConverters.Firmwares;
using System;
using Telerik.Reporting.Drawing;
using SystemWindowsApplication = System.Windows.Application;
using System.Windows.Media;
using SystemWindowsMediaSolidColorBrush = System.Windows.Media.SolidColorBrush;

namespace ElvoTor.Managers.Reports.DataModel.Users
{
    public class CylinderReportItem
    {
        #region Properties

        public string Name { get; set; }
        public string SecondName { get; set; }
        public string Marking { get; set; }
        public string AltMarking { get; set; }
        public string Status { get; set; }
        public string Type { get; set; }
        public string Type2 { get; set; }
        /// <summary>
        /// The three Excel type columns are filled by item type: a group fills column 1, a cylinder
        /// fills columns 1 and 2, and a grouped cylinder fills columns 2 and 3, one column to the
        /// right of its group.
        /// </summary>
        public string Type1Excel { get; set; }
        public string Type2Excel { get; set; }
        public string Type3Excel { get; set; }
        public string TypeColor { get; set; }
        public string Type2Color { get; set; }
        public string Type1ColorExcel { get; set; }
        public string Type2ColorExcel { get; set; }
        public string Type3ColorExcel { get; set; }
        public string Color { get; set; }
        public string LengthA { get; set; }
        public string LengthB { get; set; }
        public string ArticleNumber { get; set; }
        public string BackgroundColor { get; set; }
        public string BackgroundColorForExcel { get; set; }
        public string ForegroundColor { get; set; }
        /// <summary>
        /// Both paddings are Telerik units in points, set near the end of the constructor: 10 and 5
        /// for a grouped cylinder, 0 and 3 otherwise.
        /// </summary>
        public Unit PaddingLeft { get; set; }
        public Unit PaddingLeftExternal { get; set; }
        public string FirmwareVersionA { get; set; }
        public string FirmwareVersionB { get; set; }

        #endregion Properties

        #region Constructors

        public CylinderReportItem(CylinderListItemAdapter cylinderAdapter)
        {
            // Converters are called directly, outside any binding, with null target type and
            // culture, and their object result is cast to the expected type.
            this.Status = (string)new CylinderStatusToStringConverter().Convert(cylinderAdapter.Status, null, null, null);
            this.Name = cylinderAdapter.Name;
            this.SecondName = cylinderAdapter.SecondName;
            this.AltMarking = cylinderAdapter.AltMarking;
            this.Marking = cylinderAdapter.Marking;
            this.Color = cylinderAdapter.Color;
            this.LengthA = cylinderAdapter.LengthA;
            this.LengthB = cylinderAdapter.LengthB;
            this.ArticleNumber = cylinderAdapter.ArticleNumber;

            // The parameter "A" or "B" picks which side of the cylinder type the converter
            // describes, so Type holds side A and Type2 holds side B.
            this.Type = (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(cylinderAdapter.Type, null, "A", null);
            this.Type2 = (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(cylinderAdapter.Type, null, "B", null);

            // The lookup runs for every item type, groups included, but only cylinder and
            // grouped-cylinder entries read firmware from the result.
            var cylinderFirmware = ServiceLocator.Current.GetService<ICylindersService>().GetCylinderByID(cylinderAdapter.IDSystem, cylinderAdapter.ID.ID);

            // For a group entry both firmware fields stay null.
            if (cylinderAdapter.ID.ItemType == CylinderListItemType.Cylinder || cylinderAdapter.ID.ItemType == CylinderListItemType.CylinderGrouped)
            {
                this.FirmwareVersionA = (string)new FirmwareVersionToStringConverter().Convert(cylinderFirmware.FirmwareVersionA, null, null, null);
                this.FirmwareVersionB = (string)new FirmwareVersionToStringConverter().Convert(cylinderFirmware.FirmwareVersionB, null, null, null);
            }

            if (cylinderAdapter.ID.ItemType == CylinderListItemType.CylinderGroup)
            {
                this.Type1Excel = (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(cylinderAdapter.Type, null, "A", null);
                this.Type1ColorExcel = ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "A", null)).Color.ToString();
            }

            if (cylinderAdapter.ID.ItemType == CylinderListItemType.Cylinder)
            {
                this.Type1Excel = (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(cylinderAdapter.Type, null, "A", null);
                this.Type2Excel = (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(cylinderAdapter.Type, null, "B", null);

                // A blank side B is stored as String.Empty, so the Excel cell is empty;
                // Type2ColorExcel then stays null.
                if (String.IsNullOrWhiteSpace(this.Type2Excel))
                {
                    this.Type2Excel = String.Empty;
                }
                else
                {
                    // The side B brush is checked for null before its Color is read, because a
                    // type may have no side B.
                    if ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "B", null) != null)
                    {
                        this.Type2ColorExcel = ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "B", null)).Color.ToString();
                    }
                }

                // Side A is cast and read with no null check, so the converter must return a
                // SolidColorBrush for side A.
                this.Type1ColorExcel = ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "A", null)).Color.ToString();
            }

            if (cylinderAdapter.ID.ItemType == CylinderListItemType.CylinderGrouped)
            {
                // A grouped cylinder writes side A into column 2 and side B into column 3, keeping
                // its letters under its group's column 1.
                this.Type2Excel = (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(cylinderAdapter.Type, null, "A", null);
                this.Type3Excel = (string)new CylinderListTypeTypeToOneLetterStringConverter().Convert(cylinderAdapter.Type, null, "B", null);

                if (String.IsNullOrWhiteSpace(this.Type3Excel))
                {
                    this.Type3Excel = String.Empty;
                }
                else
                {
                    if ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "B", null) != null)
                    {
                        this.Type3ColorExcel = ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "B", null)).Color.ToString();
                    }
                }

                this.Type2ColorExcel = ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "A", null)).Color.ToString();
            }

            // The second argument picks the colour variant: false for the report, true for the
            // Excel export.
            this.BackgroundColor = new CylinderUtils().CylinderTypeToBackgroundColorForReport(cylinderAdapter.ID.ItemType, false).Color.ToString();
            this.BackgroundColorForExcel = new CylinderUtils().CylinderTypeToBackgroundColorForReport(cylinderAdapter.ID.ItemType, true).Color.ToString();

            // Broken or Lost status overrides the item-type background with the application's
            // "mediumRed" resource in both outputs; FindResource throws if that key is not
            // defined.
            if (cylinderAdapter.Status == CylinderStatus.Broken || cylinderAdapter.Status == CylinderStatus.Lost)
            {
                this.BackgroundColor = ((SystemWindowsMediaSolidColorBrush)SystemWindowsApplication.Current.FindResource("mediumRed")).Color.ToString();
                this.BackgroundColorForExcel = this.BackgroundColor;
            }

            // TypeColor and Type2Color are set for every item type, unlike the Excel colour
            // columns above.
            this.TypeColor = ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "A", null)).Color.ToString();

            if ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "B", null) != null)
            {
                this.Type2Color = ((SystemWindowsMediaSolidColorBrush)new CylinderListTypeTypeToBrushConverter().Convert(cylinderAdapter.Type, null, "B", null)).Color.ToString();
            }

            // Grouped cylinders are indented under their group by the larger paddings.
            if (cylinderAdapter.ID.ItemType == CylinderListItemType.CylinderGrouped)
            {
                this.PaddingLeftExternal = Unit.Point(10);
                this.PaddingLeft = Unit.Point(5);
            }
            else
            {
                this.PaddingLeftExternal = Unit.Point(0);
                this.PaddingLeft = Unit.Point(3);
            }

            // The text colour follows the status, whatever the item type.
            this.ForegroundColor = ((SystemWindowsMediaSolidColorBrush)new CylinderStatusToBrushConverter().Convert(cylinderAdapter.Status, null, null, null)).Color.ToString();
        }

        #endregion Constructors
    }
}
