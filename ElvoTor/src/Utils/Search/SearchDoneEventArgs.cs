/*
 * Carries the criteria text and the result collection to SearchDone handlers. The collection is
 * the search context's own instance, either its source or its filtered list, not a copy.
 */
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Utils.Search
{
    public class SearchDoneEventArgs<T> : EventArgs
    {
        private ObservableCollection<T> _FilteredData;
        private string _SearchCriteria = "";

        public SearchDoneEventArgs(string searchCriteria, ObservableCollection<T> filteredData)
        {
            _SearchCriteria = searchCriteria;
            _FilteredData = filteredData;
        }

        public ObservableCollection<T> FilteredData
        {
            get
            {
                return _FilteredData;
            }
        }

        public string SearchCriteria
        {
            get
            {
                return _SearchCriteria;
            }
        }
    }
}
