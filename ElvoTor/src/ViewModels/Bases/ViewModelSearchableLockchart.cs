using ElvoTor.UIModel.Columns;
using ElvoTor.Utils.Search;

namespace ElvoTor.ViewModels.Bases
{
    /// <summary>
    /// Searchable base of the lockchart, which shows two lists: the keys are searched through
    /// SearchContext and the cylinders through SearchContext2, with the same search text.
    /// </summary>
    public class ViewModelSearchableLockchart<KeyEntityType, CylinderEntityType> : ViewModelSearchable<KeyEntityType>
    {
        private SearchContext<CylinderEntityType> _SearchContext2;
        public SearchContext<CylinderEntityType> SearchContext2
        {
            get
            {
                if (_SearchContext2 == null)
                {
                    _SearchContext2 = new SearchContext<CylinderEntityType>();
                    _SearchContext2.SearchDone += (sender, e) => Changed(() => IsFiltered);
                }
                return _SearchContext2;
            }
            set => _SearchContext2 = value;
        }

        public ViewModelSearchableLockchart() : base(ColumnsSection.LockchartKeys)
        {
        }

        /// <summary>
        /// The cylinders are searched with the same text just before the keys are.
        /// </summary>
        public override void OnBeforeSearch(BeforeSearchEventArgs<KeyEntityType> e)
        {
            SearchContext2.Search(SearchTextLabel);
        }
    }
}
