/*
 * Filters a collection of T by case-insensitive substring match against a chosen set of properties
 * and reports the result through SearchDone. Fields are registered with AddFieldToSearch, and the
 * data is set with SetSourceData or by a BeforeSearch handler. Search then clears the previous
 * results and lets BeforeSearch swap the source. For blank criteria it hands back the whole
 * source; otherwise it runs FilterSourceData. While filtering, every matching value is also
 * collected per property in FieldsAfected, which SearchEngine.SynchronizeCells passes to the
 * column model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Person;
using ElvoTor.Types.User;
using ElvoTor.DataModel.SubModel.Cylinders;

namespace ElvoTor.Utils.Search
{
    // ------------------- SearchContext -------------------
    public class SearchContext<T> : IDisposable 
    {
        /// <summary>
        /// The constructor doesn't create this; it stays null until SetSourceData or a BeforeSearch
        /// handler supplies it, and filtering needs it set.
        /// </summary>
        protected ObservableCollection<T> _SourceData;
        /// <summary>
        /// One collection is reused by every search: it is cleared at the start of Search and
        /// passed by reference in SearchDoneEventArgs, so a reference a handler keeps changes on
        /// the next search.
        /// </summary>
        protected ObservableCollection<T> _FilteredData;

        public delegate void SearchDoneEventHandler(object sender, SearchDoneEventArgs<T> e);
        public event SearchDoneEventHandler SearchDone;

        public delegate void BeforeSearchEventHandler(object sender, BeforeSearchEventArgs<T> e);
        public event BeforeSearchEventHandler BeforeSearch;

        /// <summary>
        /// Fields are checked in the order they were added, and the first one that matches adds the
        /// item.
        /// </summary>
        protected List<SearchFieldDescriptor> _FieldDescriptors;
        protected string _SearchCritera = "";

        public SearchContext()
        {
            _FilteredData = new ObservableCollection<T>();
            _FieldDescriptors = new List<SearchFieldDescriptor>();

            _FieldsAfected = new Dictionary<PropertyInfo, ObservableCollection<string>>();
        }

        private void OnSearchDone(SearchDoneEventArgs<T> e)
        {
            this.SearchDone(this, e);
        }

        private void OnBeforeSearchEventArgs(BeforeSearchEventArgs<T> e)
        {
            this.BeforeSearch(this, e);
        }

        public void Dispose()
        {
            // After Dispose the filtered collection is null, so Search can no longer run.
            _FilteredData.Clear();
            _FilteredData = null;
        }

        /// <summary>
        /// Stores the caller's collection itself; nothing is copied.
        /// </summary>
        public void SetSourceData(ObservableCollection<T> sourceData)
        {
            if (_SourceData != null)
            {
                _SourceData = null;
            }

            _SourceData = sourceData;
        }



        /// <summary>
        /// Created once and only ever cleared, so a reference taken through FieldsAfected stays
        /// current across searches.
        /// </summary>
        private Dictionary<PropertyInfo, ObservableCollection<string>> _FieldsAfected;
        public Dictionary<PropertyInfo, ObservableCollection<string>> FieldsAfected
        {
            get { return _FieldsAfected; }
        }

        public void Search(string searchCriteria)
        {
            _SearchCritera = searchCriteria;
            
            _FilteredData.Clear();
            _FieldsAfected.Clear();

            BeforeSearchEventArgs<T> beforeSearchEventArgs = new BeforeSearchEventArgs<T>();
            // IsEmpty is true only for null or ""; criteria made only of spaces report false here
            // but still skip filtering below.
            beforeSearchEventArgs.IsEmpty = (string.IsNullOrEmpty(searchCriteria));

            if (BeforeSearch != null)
            {
                OnBeforeSearchEventArgs(beforeSearchEventArgs);

                // A handler can replace the source by setting SourceData; leaving it null keeps
                // the current one.
                if(beforeSearchEventArgs.SourceData != null)
                {
                    _SourceData = beforeSearchEventArgs.SourceData;
                }
            }
           
            // Blank criteria return the source collection itself, unfiltered, and leave
            // FieldsAfected empty; if no source is set, no event is raised.
            if (string.IsNullOrEmpty(_SearchCritera) || string.IsNullOrEmpty(_SearchCritera.Trim()))
            {
                if (SearchDone != null && _SourceData != null)
                {
                    OnSearchDone(new SearchDoneEventArgs<T>(searchCriteria, this._SourceData));
                }

                return;
            }

            FilterSourceData();
            OnSearchDone(new SearchDoneEventArgs<T>(searchCriteria, this._FilteredData));
        }
        
        /// <summary>
        /// The property is looked up on entityType, which may be the entity or the type of one of
        /// its properties; adding the same name twice keeps both entries.
        /// </summary>
        public void AddFieldToSearch(Type entityType, string fieldName)
        {
            PropertyInfo entityProperty = entityType.GetProperty(fieldName);
            SearchFieldDescriptor searchFieldDescriptor = null;

            searchFieldDescriptor = new SearchFieldDescriptor(fieldName,entityProperty);
           
            _FieldDescriptors.Add(searchFieldDescriptor);
        }

        /// <summary>
        /// Removes only the first descriptor with that name; an unknown name does nothing.
        /// </summary>
        public void RemoveFieldToSearch(string fieldName)
        {
            int searchableFields = _FieldDescriptors.Count;

            for (int i = 0; i < searchableFields; i++)
            {
                if (_FieldDescriptors[i].FieldName == fieldName)
                {
                    _FieldDescriptors.RemoveAt(i);
                    break;
                }
            }
        }

        public void RemoveAllFieldsToSearch()
        {
            _FieldDescriptors.Clear();
        }

        private void FilterSourceData()
        {
            // The filter and every field value are upper-cased and trimmed, so " abc" matches the
            // value "xAbC".
            string upperFilter = _SearchCritera.ToUpper().Trim();
            string currentParsedField = "";


            // Both counts are read once, so neither collection may change while the loop runs.
            int sourceDataSize = _SourceData.Count;
            int searchableFields = _FieldDescriptors.Count;
            

            for (int i = 0; i < sourceDataSize; i++)
            {
                bool isFiltered = false;
                for (int j = 0; j < searchableFields; j++)
                {
                    string upperFieldValue = "";

                    // A property declared on the item's runtime base type is read directly; any
                    // other descriptor is resolved by name against the item's own properties.
                    if (_FieldDescriptors[j].PropertyInfo.DeclaringType == _SourceData[i].GetType().BaseType)
                    {
                        // Take the value of the property
                        upperFieldValue = (_FieldDescriptors[j].PropertyInfo.GetValue(_SourceData[i]) ?? string.Empty)
                            .ToString().ToUpper().Trim();
                    }
                    else
                    {
                        // Iterate the enitty of the _SourceData
                        var properties = _SourceData[i].GetType().GetProperties();

                        // A KeyLostAffectedCylinderItem is searched through its Cylinder's
                        // properties instead of its own.
                        if (_SourceData[i] is KeyLostAffectedCylinderItem)
                        {
                            properties = (_SourceData[i] as KeyLostAffectedCylinderItem).Cylinder.GetType().GetProperties();
                        }

                        for (int k = 0; k < properties.Length; k++)
                        {
                            if (properties[k].Name == _FieldDescriptors[j].FieldName)
                            {
                                // The Status of a Person is compared by its localized display
                                // text, not the enum name, so the user can type the word shown on
                                // screen. Any status other than Active or Inactive uses the
                                // Undefined text.
                                if (_SourceData[i] is Person)
                                {
                                    if (_FieldDescriptors[j].FieldName == "Status")
                                    {
                                        if ((_SourceData[i] as Person).Status == PersonStatus.Active)
                                        {
                                            upperFieldValue = ServiceLocator.Current.GetService<ILanguageManager>()["Database.Entity.PersonStatus.Active"].ToUpper();
                                            break;
                                        }
                                        else if ((_SourceData[i] as Person).Status == PersonStatus.Inactive)
                                        {
                                            upperFieldValue = ServiceLocator.Current.GetService<ILanguageManager>()["Database.Entity.PersonStatus.Inactive"].ToUpper();
                                            break;
                                        }
                                        else
                                        {
                                            upperFieldValue = ServiceLocator.Current.GetService<ILanguageManager>()["Localizable.Undefined"].ToUpper();
                                        }
                                        break;
                                    }
                                }

                                // The same display-text rule applies to the Status of a User.
                                if (_SourceData[i] is User)
                                {
                                    if (_FieldDescriptors[j].FieldName == "Status")
                                    {
                                        if ((_SourceData[i] as User).Status == UserStatus.Active)
                                        {
                                            upperFieldValue = ServiceLocator.Current.GetService<ILanguageManager>()["Database.Entity.UserStatus.Active"].ToUpper();
                                            break;
                                        }
                                        else if ((_SourceData[i] as User).Status == UserStatus.Inactive)
                                        {
                                            upperFieldValue = ServiceLocator.Current.GetService<ILanguageManager>()["Database.Entity.UserStatus.Inactive"].ToUpper();
                                            break;
                                        }
                                        else
                                        {
                                            upperFieldValue = ServiceLocator.Current.GetService<ILanguageManager>()["Localizable.Undefined"].ToUpper();
                                        }
                                        break;
                                    }
                                }

                                if (_SourceData[i] is KeyLostAffectedCylinderItem)
                                {                                    
                                    // The value is read from the Cylinder by the matched name, and
                                    // null is treated as an empty string.
                                    upperFieldValue = ((_SourceData[i] as KeyLostAffectedCylinderItem).Cylinder.GetType()
                                                            .GetProperty(properties[k].Name)
                                                            .GetValue((_SourceData[i] as KeyLostAffectedCylinderItem).Cylinder) ?? string.Empty)
                                                            .ToString().ToUpper().Trim();
                                    break;
                                }

                                // Take the value of the property
                                upperFieldValue = (_SourceData[i].GetType().GetProperty(properties[k].Name)
                                    .GetValue(_SourceData[i]) ?? string.Empty)
                                    .ToString().ToUpper().Trim();

                                break;
                            }
                        }
                    }
                    // The recorded value is the upper-cased, trimmed form, not the original text.
                    currentParsedField = upperFieldValue;

                    // Each item is added at most once, but its later fields are still examined for
                    // FieldsAfected.
                    if (!isFiltered)
                    {
                        // Status fields match by prefix instead of substring: if the texts were
                        // "ACTIVE" and "INACTIVE", the filter "ACTIVE" would select only the
                        // first.
                        bool isStatusField = (_SourceData[i] is Person || _SourceData[i] is User) &&
                                             _FieldDescriptors[j].FieldName == "Status";

                        if (isStatusField)
                        {
                            if (upperFieldValue.StartsWith(upperFilter))
                            {
                                _FilteredData.Add(_SourceData[i]);
                                isFiltered = true;
                            }
                        }
                        else if (upperFieldValue.Contains(upperFilter))
                        {
                            _FilteredData.Add(_SourceData[i]);
                            isFiltered = true;                           
                        }
                    }

                    // FieldsAfected uses plain Contains for every field, status fields included,
                    // and gets one entry per matching item, so equal values repeat. Empty values
                    // never match, because blank criteria never reach this loop.
                    if (upperFieldValue.Contains(upperFilter))
                    {
                        if (!FieldsAfected.ContainsKey(_FieldDescriptors[j].PropertyInfo))
                        {
                            FieldsAfected.Add(_FieldDescriptors[j].PropertyInfo, new ObservableCollection<string>() { currentParsedField });
                        }
                        else
                        {
                            ObservableCollection<string> availableFields;
                            _FieldsAfected.TryGetValue(_FieldDescriptors[j].PropertyInfo, out availableFields);
                            availableFields.Add(currentParsedField);
                        }

                    }
                }
            }
        }
    }
}
