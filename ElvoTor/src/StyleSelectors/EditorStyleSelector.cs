/*
 * Chooses the cell-editor style for a Telerik grid column by reading the column's Tag as a Columns
 * value and mapping it to a named application resource. Each style is looked up in
 * Application.Current's resources on first request and then kept in a static field, so every
 * instance of the selector shares one cache for the life of the process. A column whose Tag is
 * null, or whose value has no case, gets the Default_CustomCellTemplate style. Every key requested
 * must exist in application resources when SelectStyle first needs it, because FindResource throws
 * when a key cannot be found.
 */
using System.Windows;
using ElvoTor.UIModel.Columns;
using Telerik.Windows.Controls;

namespace ElvoTor.StyleSelectors
{
    /// <summary>
    /// WPF style selector for GridViewDataColumn items; it is stateless apart from the static style
    /// cache declared below.
    /// </summary>
    public class EditorStyleSelector : System.Windows.Controls.StyleSelector
    {
        /// <summary>
        /// Backing field for CustomEditor. Each Style property below pairs with a nullable static
        /// field like this one and fills it on first read.
        /// </summary>
        private static Style? _defaultEditor;
        /// <summary>
        /// The ?? returns the cached field when set; otherwise the assignment stores the lookup
        /// result and yields it. The ! only silences the nullability warning: if the resource is
        /// not a Style, "as" gives null, the field stays null, and the lookup runs again on the
        /// next read.
        /// </summary>
        private static Style CustomEditor => _defaultEditor ?? (_defaultEditor = Application.Current.FindResource("Default_CustomCellTemplate") as Style)!;

        /// <summary>
        /// The next three styles serve the CKeys, CKeyUsers and Users name columns; their property
        /// names end in ListEditor rather than matching the enum member names.
        /// </summary>
        private static Style? _CKeys_ListEditor;
        private static Style CKeys_ListEditor => _CKeys_ListEditor ?? (_CKeys_ListEditor = Application.Current.FindResource("CKeys_ListEditor") as Style)!;

        private static Style? _CKeyUsers_ListEditor;
        private static Style CKeyUsers_ListEditor => _CKeyUsers_ListEditor ?? (_CKeyUsers_ListEditor = Application.Current.FindResource("CKeyUsers_ListEditor") as Style)!;

        private static Style? _Users_ListEditor;
        private static Style Users_ListEditor => _Users_ListEditor ?? (_Users_ListEditor = Application.Current.FindResource("Users_ListEditor") as Style)!;

        /// <summary>
        /// Cylinder list styles, one per column; each resource key matches both the property name
        /// and the Columns member that selects it.
        /// </summary>
        private static Style? _CylinderList_Name;
        private static Style CylinderList_Name => _CylinderList_Name ?? (_CylinderList_Name = Application.Current.FindResource("CylinderList_Name") as Style)!;

        private static Style? _CylinderList_SecondName;
        private static Style CylinderList_SecondName => _CylinderList_SecondName ?? (_CylinderList_SecondName = Application.Current.FindResource("CylinderList_SecondName") as Style)!;

        private static Style? _CylinderList_Marking;
        private static Style CylinderList_Marking => _CylinderList_Marking ?? (_CylinderList_Marking = Application.Current.FindResource("CylinderList_Marking") as Style)!;

        private static Style? _CylinderList_AltMarking;
        private static Style CylinderList_AltMarking => _CylinderList_AltMarking ?? (_CylinderList_AltMarking = Application.Current.FindResource("CylinderList_AltMarking") as Style)!;

        private static Style? _CylinderList_Color;
        private static Style CylinderList_Color => _CylinderList_Color ?? (_CylinderList_Color = Application.Current.FindResource("CylinderList_Color") as Style)!;

        private static Style? _CylinderList_LengthA;
        private static Style CylinderList_LengthA => _CylinderList_LengthA ?? (_CylinderList_LengthA = Application.Current.FindResource("CylinderList_LengthA") as Style)!;

        private static Style? _CylinderList_LengthB;
        private static Style CylinderList_LengthB => _CylinderList_LengthB ?? (_CylinderList_LengthB = Application.Current.FindResource("CylinderList_LengthB") as Style)!;

        /// <summary>
        /// Key list styles for the name, marking and alternate marking columns, loaded the same
        /// lazy way as the others.
        /// </summary>
        private static Style? _KeyList_Name;
        private static Style KeyList_Name => _KeyList_Name ?? (_KeyList_Name = Application.Current.FindResource("KeyList_Name") as Style)!;

        private static Style? _KeyList_Marking;
        private static Style KeyList_Marking => _KeyList_Marking ?? (_KeyList_Marking = Application.Current.FindResource("KeyList_Marking") as Style)!;

        private static Style? _KeyList_AltMarking;
        private static Style KeyList_AltMarking => _KeyList_AltMarking ?? (_KeyList_AltMarking = Application.Current.FindResource("KeyList_AltMarking") as Style)!;

        /// <summary>
        /// Employee list styles for first, middle and last name and number; the visitor and person
        /// groups below follow the same four-column layout.
        /// </summary>
        private static Style? _EmployeeList_FirstName;
        private static Style EmployeeList_FirstName => _EmployeeList_FirstName ?? (_EmployeeList_FirstName = Application.Current.FindResource("EmployeeList_FirstName") as Style)!;

        private static Style? _EmployeeList_MiddleName;
        private static Style EmployeeList_MiddleName => _EmployeeList_MiddleName ?? (_EmployeeList_MiddleName = Application.Current.FindResource("EmployeeList_MiddleName") as Style)!;

        private static Style? _EmployeeList_LastName;
        private static Style EmployeeList_LastName => _EmployeeList_LastName ?? (_EmployeeList_LastName = Application.Current.FindResource("EmployeeList_LastName") as Style)!;

        private static Style? _EmployeeList_Number;
        private static Style EmployeeList_Number => _EmployeeList_Number ?? (_EmployeeList_Number = Application.Current.FindResource("EmployeeList_Number") as Style)!;

        /// <summary>
        /// Visitor list styles; these are separate resources from the employee ones, so each list
        /// can be styled on its own.
        /// </summary>
        private static Style? _VisitorList_FirstName;
        private static Style VisitorList_FirstName => _VisitorList_FirstName ?? (_VisitorList_FirstName = Application.Current.FindResource("VisitorList_FirstName") as Style)!;

        private static Style? _VisitorList_MiddleName;
        private static Style VisitorList_MiddleName => _VisitorList_MiddleName ?? (_VisitorList_MiddleName = Application.Current.FindResource("VisitorList_MiddleName") as Style)!;

        private static Style? _VisitorList_LastName;
        private static Style VisitorList_LastName => _VisitorList_LastName ?? (_VisitorList_LastName = Application.Current.FindResource("VisitorList_LastName") as Style)!;

        private static Style? _VisitorList_Number;
        private static Style VisitorList_Number => _VisitorList_Number ?? (_VisitorList_Number = Application.Current.FindResource("VisitorList_Number") as Style)!;

        /// <summary>
        /// Person list styles, the last group of cached resources before the selection logic.
        /// </summary>
        private static Style? _PersonList_FirstName;
        private static Style PersonList_FirstName => _PersonList_FirstName ?? (_PersonList_FirstName = Application.Current.FindResource("PersonList_FirstName") as Style)!;

        private static Style? _PersonList_MiddleName;
        private static Style PersonList_MiddleName => _PersonList_MiddleName ?? (_PersonList_MiddleName = Application.Current.FindResource("PersonList_MiddleName") as Style)!;

        private static Style? _PersonList_LastName;
        private static Style PersonList_LastName => _PersonList_LastName ?? (_PersonList_LastName = Application.Current.FindResource("PersonList_LastName") as Style)!;
        
        private static Style? _PersonList_Number;
        private static Style PersonList_Number => _PersonList_Number ?? (_PersonList_Number = Application.Current.FindResource("PersonList_Number") as Style)!;

        /// <summary>
        /// Called by WPF for each column that needs a style; the result is always one of the cached
        /// resources, never built here. Example: a column tagged Columns.KeyList_Marking receives
        /// the KeyList_Marking style.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // The direct cast means item must be a GridViewDataColumn; any other object throws
            // InvalidCastException rather than falling back to the default style.
            GridViewDataColumn option = (GridViewDataColumn)item;

            // Columns created without a Tag skip the switch and take the default editor at the end
            // of the method.
            if (option.Tag != null)
            {
                // Unboxing cast: Tag must hold a boxed Columns value. A Tag of another type, for
                // example a string, throws InvalidCastException here.
                switch ((Columns)option.Tag)
                {
                    // Each case returns its property, so the first use of a column type triggers
                    // the resource lookup and later uses read the cached field.
                    case Columns.CKeys_Name:
                        {
                            return CKeys_ListEditor;
                        }

                    // CKeyUsers name columns get their own list editor, separate from the CKeys
                    // one above.
                    case Columns.CKeyUsers_Name:
                        {
                            return CKeyUsers_ListEditor;
                        }

                    case Columns.Users_Name:
                        {
                            return Users_ListEditor;
                        }

                    // The seven cylinder cases map one-to-one onto the cylinder styles, from name
                    // through LengthB.
                    case Columns.CylinderList_Name:
                        {
                            return CylinderList_Name;
                        }

                    case Columns.CylinderList_SecondName:
                        {
                            return CylinderList_SecondName;
                        }

                    case Columns.CylinderList_Marking:
                        {
                            return CylinderList_Marking;
                        }

                    case Columns.CylinderList_AltMarking:
                        {
                            return CylinderList_AltMarking;
                        }

                    case Columns.CylinderList_Color:
                        {
                            return CylinderList_Color;
                        }

                    case Columns.CylinderList_LengthA:
                        {
                            return CylinderList_LengthA;
                        }

                    case Columns.CylinderList_LengthB:
                        {
                            return CylinderList_LengthB;
                        }

                    // Key list cases cover only name, marking and alternate marking; other key
                    // list columns, if any, reach the default branch.
                    case Columns.KeyList_Name:
                        {
                            return KeyList_Name;
                        }

                    case Columns.KeyList_Marking:
                        {
                            return KeyList_Marking;
                        }

                    case Columns.KeyList_AltMarking:
                        {
                            return KeyList_AltMarking;
                        }

                    // Employee, visitor and person cases each map the same four fields to their
                    // own group's style.
                    case Columns.EmployeeList_FirstName:
                        {
                            return EmployeeList_FirstName;
                        }

                    case Columns.EmployeeList_MiddleName:
                        {
                            return EmployeeList_MiddleName;
                        }

                    case Columns.EmployeeList_LastName:
                        {
                            return EmployeeList_LastName;
                        }

                    case Columns.EmployeeList_Number:
                        {
                            return EmployeeList_Number;
                        }

                    case Columns.VisitorList_FirstName:
                        {
                            return VisitorList_FirstName;
                        }

                    case Columns.VisitorList_MiddleName:
                        {
                            return VisitorList_MiddleName;
                        }

                    case Columns.VisitorList_LastName:
                        {
                            return VisitorList_LastName;
                        }

                    case Columns.VisitorList_Number:
                        {
                            return VisitorList_Number;
                        }

                    case Columns.PersonList_FirstName:
                        {
                            return PersonList_FirstName;
                        }

                    case Columns.PersonList_MiddleName:
                        {
                            return PersonList_MiddleName;
                        }

                    case Columns.PersonList_LastName:
                        {
                            return PersonList_LastName;
                        }

                    case Columns.PersonList_Number:
                        {
                            return PersonList_Number;
                        }

                    // Any Columns value without a case here, including numeric values with no
                    // named member, gets the shared default editor.
                    default:
                        {
                            return CustomEditor;
                        }
                }
            }
            // Reached only when Tag is null; the result is the same default style as the switch's
            // default branch.
            return CustomEditor;
        }
    }
}
