/*
 * Prepares column-driven search. GetSearchableColumns builds the list offered to the user, headed
 * by an All entry, and SynchronizeSearchContext turns the chosen columns into SearchContext
 * fields. SynchronizeCells then passes the context's matched values to the column model. Dotted
 * binding paths are resolved at most one level deep.
 */
using ElvoTor.Managers.Fragments.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Types.Fragments;
using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;

namespace ElvoTor.Utils.Search
{
    public class SearchEngine
    {
        public SearchEngine()
        {
        }

        public ObservableCollection<ColumnsInformation> GetSearchableColumns(ColumnsDataModel columns)
        {
            ObservableCollection<ColumnsInformation> searchableColumns = new ObservableCollection<ColumnsInformation>();

            // Index 0 is always the localized All entry, even when no column is searchable.
            searchableColumns.Add(new ColumnsInformation(Columns.Unknown, "", 0, ServiceLocator.Current.GetService<ILanguageManager>()["Localizable.All"]));

            foreach (var column in columns.Fields)
            {
                var slot = ServiceLocator.Current.GetService<IFragmentManager>().GetSlot("Main");

                if (slot != null)
                {
                    if (slot.CurrentFragment != null)
                    {
                        // The Status column is left out while the Main slot shows a HandOut
                        // fragment; when there is no slot or no fragment, every searchable column
                        // stays.
                        if (column.BindingPath == "Status" && slot.CurrentFragment.FragmentType == FragmentType.HandOut)
                        {
                            continue;
                        }
                    }
                }

                if (column.IsSearcheable)
                {
                    searchableColumns.Add(column);
                }
            }

            return searchableColumns;
        }

        public void SynchronizeSearchContext<EntityType>(ObservableCollection<ColumnsInformation> fields, SearchContext<EntityType> searchContext)
        {
            // Existing fields are dropped first, so a null list leaves the context searching
            // nothing.
            searchContext.RemoveAllFieldsToSearch();

            if (fields == null)
            {
                return;
            }

            int searchableColumns = fields.Count;

            for (int i = 0; i < searchableColumns; i++)
            {
                // Columns.Unknown is the "All" entry added by GetSearchableColumns, not a real property.
                if (fields[i].Field == Columns.Unknown)
                {
                    continue;
                }

                string fieldName = fields[i].BindingPath;

                // A path that is a direct property name of the entity is added as is.
                PropertyInfo propInfo = typeof(EntityType).GetProperty(fieldName);

                if (propInfo != null)
                {
                    searchContext.AddFieldToSearch(typeof(EntityType), fields[i].BindingPath);
                    continue;
                }

                // For a dotted path such as "Cylinder.Name", the first segment is looked up on the
                // entity; any segment after the second is ignored.
                if (fieldName.Contains('.'))
                {
                    fieldName = fieldName.Split('.')[0];
                }

                propInfo = typeof(EntityType).GetProperty(fieldName);

                if (propInfo == null)
                {
                    continue;
                }

                // A sealed property type is searched as the whole top-level property; otherwise
                // the second segment is registered with the property's type as its owner.
                if (propInfo.PropertyType.IsSealed == true)
                {
                    searchContext.AddFieldToSearch(typeof(EntityType), fieldName);
                }
                else
                {
                    var type = propInfo.PropertyType;

                    propInfo = type.GetProperty(fields[i].BindingPath.Split('.')[1]);

                    searchContext.AddFieldToSearch(type, fields[i].BindingPath.Split('.')[1]);
                }
            }
        }

        public void SynchronizeCells<EntityType>(ColumnsDataModel fields, SearchContext<EntityType> searchContext)
        {
            // Shares the same dictionary instance, so the columns see the values of later searches
            // without this being called again.
            fields.FieldsAfected = searchContext.FieldsAfected;
        }
    }
}
