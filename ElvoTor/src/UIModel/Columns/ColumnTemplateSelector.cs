/*
 * Chooses the template for a Telerik grid cell by checking whether the cell's column is bound to
 * one of the given properties and the row's value for that property appears in that property's
 * string list. On a match it returns the application's "ColumnBackgroundTemplate" resource,
 * otherwise an empty template, or null when there is no row item.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.UIModel.Columns
{
    public class ColumnTemplateSelector : DataTemplateSelector
    {
        private Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAfected;

        public ColumnTemplateSelector(Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAfected)
        {
            this.fieldsAfected = fieldsAfected;
        }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item == null)
                return null;

            // Assumes the container is a GridViewCell whose column is a GridViewDataColumn; the
            // binding path is what gets matched against property names.
            string columnPath = (((GridViewCell)container).Column as GridViewDataColumn).DataMemberBinding.Path.Path;;

            if (fieldsAfected == null)
            {
                return new DataTemplate();
            }

            // Both comparisons ignore case, so a column bound to "name" matches a property named
            // "Name" and a value "abc" matches "ABC". Any exception raised while checking an entry
            // is swallowed and the loop moves on to the next entry.
            for (int cont = 0; cont < fieldsAfected.Count; cont++)
            {
                try
                {
                    if (columnPath.ToUpper().Equals(fieldsAfected.ElementAt(cont).Key.Name.ToUpper()))
                    {
                        ObservableCollection<string> cellValues = fieldsAfected.ElementAt(cont).Value;
                        foreach (string value in cellValues)
                        {
                            if (value.ToUpper().Equals(fieldsAfected.ElementAt(cont).Key.GetValue(item).ToString().ToUpper()))
                            {
                                return Application.Current.FindResource("ColumnBackgroundTemplate") as DataTemplate;
                            }
                        }
                    }
                }
                catch
                {

                }
            }
            // Reached when no entry matches; an empty template is returned here, whereas a null
            // item returns null.
            return new DataTemplate();
        }
    }
}
