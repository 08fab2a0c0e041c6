/*
 * Event argument types for a search: ResetSearchEventArgs carries no data, and
 * BeforeSearchEventArgs gives handlers a source collection and an empty-filter flag that the
 * raiser and the handlers can read and set.
 */
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Utils.Search
{
    public class ResetSearchEventArgs<T> : EventArgs
    {
        public ResetSearchEventArgs()
        {
        }        
    }


    public class BeforeSearchEventArgs<T> : EventArgs
    {
        private ObservableCollection<T> dataToApply;
        private ObservableCollection<T> sourceData;
        private bool emptyFilterScreen;
        
        public BeforeSearchEventArgs()
        {
            this.dataToApply = new ObservableCollection<T>();
        }
        public ObservableCollection<T> SourceData
        {
            get
            {
                return this.sourceData;
            }
            set
            {
                this.sourceData = value;
            }
        }

        /// <summary>
        /// True when the filter screen is empty. It holds whatever the raiser or a handler last
        /// set, and is false until then.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return this.emptyFilterScreen;
            }

            set
            {
                this.emptyFilterScreen = value;
            }
        }
    }
}
