/*
 * Builds the column definitions for the cylinder group list. Two methods each return a new
 * ObservableCollection of seven ColumnsInformation entries, and the two lists have identical
 * contents and order. Every entry uses the same number, 150, and the same first, second and fourth
 * flags (true, false, true). Only the third flag and the converter differ between entries. Headers
 * are looked up in the inherited LanguageManager each time a list is built.
 */
using ElvoTor.UIModel.Columns.ColumnGenerators.Base;
using ElvoTor.ValueConverters.Cylinders;
using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.Columns.ColumnGenerators
{
    /// <summary>
    /// Stateless apart from what ColumnGeneratorBase supplies; each method's result depends only on
    /// its literals and the LanguageManager lookups.
    /// </summary>
    public class CylinderGroupListColumnGenerator : ColumnGeneratorBase
    {
        /// <summary>
        /// Adds nothing to base construction; the generator needs no setup before either method is
        /// called.
        /// </summary>
        public CylinderGroupListColumnGenerator() : base()
        {
        }

        /// <summary>
        /// Name and Marking are the only entries whose third boolean is true; Checked, SecondName,
        /// AltMarking, Status and Type pass false there.
        /// </summary>
        public ObservableCollection<ColumnsInformation> AvailableColumns()
        {
            // A fresh collection is returned on each call, so callers never share one instance and
            // edits to one result do not leak into another.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.CylinderGroupList_Checked,         "Checked",         150, LanguageManager["lng_checked"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.CylinderGroupList_Name,            "Name",            150, LanguageManager["lng_name"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.CylinderGroupList_Marking,         "Marking",         150, LanguageManager["lng_marking"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.CylinderGroupList_SecondName,      "SecondName",      150, LanguageManager["lng_secondName"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.CylinderGroupList_AltMarking,      "AltMarking",      150, LanguageManager["lng_altMarking"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.CylinderGroupList_Status,          "Status",          150, LanguageManager["lng_status"], typeof(CylinderStatusToStringConverter), null, true, false, false, true),
               new ColumnsInformation(Columns.CylinderGroupList_Type,            "Type",            150, LanguageManager["lng_cylinderType"], null, null, true, false, false, true)
            };
        }

        /// <summary>
        /// Repeats the AvailableColumns list entry for entry, so the two lists stay equal only if
        /// both are edited together.
        /// </summary>
        public ObservableCollection<ColumnsInformation> DefaultColumns()
        {
            // Status is the only entry with a converter, given as the Type
            // CylinderStatusToStringConverter. The Type entry has no converter and uses the header
            // key lng_cylinderType.
            return new ObservableCollection<ColumnsInformation>()
            {
               new ColumnsInformation(Columns.CylinderGroupList_Checked,         "Checked",         150, LanguageManager["lng_checked"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.CylinderGroupList_Name,            "Name",            150, LanguageManager["lng_name"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.CylinderGroupList_Marking,         "Marking",         150, LanguageManager["lng_marking"], null, null, true, false, true, true),
               new ColumnsInformation(Columns.CylinderGroupList_SecondName,      "SecondName",      150, LanguageManager["lng_secondName"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.CylinderGroupList_AltMarking,      "AltMarking",      150, LanguageManager["lng_altMarking"], null, null, true, false, false, true),
               new ColumnsInformation(Columns.CylinderGroupList_Status,          "Status",          150, LanguageManager["lng_status"], typeof(CylinderStatusToStringConverter), null, true, false, false, true),
               new ColumnsInformation(Columns.CylinderGroupList_Type,            "Type",            150, LanguageManager["lng_cylinderType"], null, null, true, false, false, true)
            };
        }
    }
}
