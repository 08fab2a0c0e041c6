using System.Collections.ObjectModel;

namespace ElvoTor.UIModel.PersonKeyCylinder
{
    /// <summary>
    /// The keys a person holds and the cylinders those keys open.
    /// </summary>
    public class PersonKeyCylinderItem
    {
        public ObservableCollection<PersonKeyItem> Keys { get; set; }
        public ObservableCollection<PersonCylinderItem> Cylinders { get; set; }
    }
}
