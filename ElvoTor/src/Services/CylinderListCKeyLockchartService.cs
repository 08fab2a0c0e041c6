namespace ElvoTor.Services
{
    using System.Collections.ObjectModel;

    using ElvoTor.DataModel.Lists.CylinderList;
    using ElvoTor.Services.Interfaces;

    /// <summary>
    /// Tree-shaped cylinder list for the CKey lockchart. It is built as the change accesses
    /// lockchart list is, without the change accesses filter, in its own instance.
    /// </summary>
    public class CylinderListCKeyLockchartService : CylinderListChangeAccessesLockchartService, ICylinderListCKeyLockchartService
    {
        public ObservableCollection<CylinderListItemAdapter> GetCylinderCKeyListBySystem(int idSystem, bool showAll, bool reset, bool showOnlyElectronic, bool initial)
        {
            return this.GetCylinderListBySystem(idSystem, showAll, reset, showOnlyElectronic, initial);
        }
    }
}
