namespace ElvoTor.Services
{
    using System.Collections.ObjectModel;

    using ElvoTor.DataModel.Lists.CylinderList;
    using ElvoTor.Services.Interfaces;
    using ElvoTor.Types.Cylinders;
    using ElvoTor.Types.Lockchart;

    /// <summary>
    /// Cylinder list behind the main lockchart. The CLIQ structure is the cylinder list's tree of
    /// groups and cylinders; the physical and electronic structures are flat lists of cylinders.
    /// </summary>
    public class CylinderListLockchartService : CylinderListService, ICylinderListLockchartService
    {
        private SelectionStructure _previousStructure = SelectionStructure.CLIQStructure;

        public CylinderListDataMode CylinderListDataMode => this.GetDataMode();

        public ObservableCollection<CylinderListItemAdapter> GetCylinderListForReport()
        {
            return (this.GetDataMode() == CylinderListDataMode.Filtered) ? this.GetCylinderListFilterForReport() : this.Entities;
        }

        public ObservableCollection<CylinderListItemAdapter> GetCylinderListBySystem(int idSystem, SelectionKeyCylinderStates filterState, bool reset, SelectionStructure filterStructure)
        {
            if (this.GetDataMode() != CylinderListDataMode.Normal)
            {
                return this.GetCylinderListFilterForReport();
            }

            // Leaving a flat structure rebuilds the tree from the services.
            if (this._previousStructure != filterStructure)
            {
                this._previousStructure = filterStructure;
                this.DataLoaded = false;
                reset = true;
            }

            if (filterStructure == SelectionStructure.CLIQStructure)
            {
                return this.GetCylinderListBySystem(idSystem, filterState, reset);
            }

            if (reset)
            {
                this.ClearEntities();
                var cylinders = this.CylindersService.GetCylindersBySystem(idSystem);
                for (int i = 0; i < cylinders.Count; i++)
                {
                    if (filterState == SelectionKeyCylinderStates.ActiveElements &&
                        (cylinders[i].Status == CylinderStatus.Broken || cylinders[i].Status == CylinderStatus.Lost || cylinders[i].Status == CylinderStatus.Planned))
                    {
                        continue;
                    }

                    if (filterStructure == SelectionStructure.ElectronicElements &&
                        (cylinders[i].Type == CylinderType.MM || cylinders[i].Type == CylinderType.M_ || cylinders[i].Type == CylinderType._M || cylinders[i].Type == CylinderType.None))
                    {
                        continue;
                    }

                    this.AddEntity(new CylinderListItemCylinderAdapter(cylinders[i]));
                }
            }

            return this.Entities;
        }

        /// <summary>
        /// Replaces the row with the same ID and type, keeping the row's node state. A cylinder
        /// that left a group (idOldCylGroup) is looked up as a grouped row.
        /// </summary>
        public void UpdateEntity(CylinderListItemAdapter adapter, CylinderListItemType type, int idOldCylGroup = 0)
        {
            for (int i = 0; i < this.Entities.Count; i++)
            {
                if (this.Entities[i].ID.ID == adapter.ID.ID && this.Entities[i].ID.ItemType == type)
                {
                    var oldState = this.Entities[i].NodeState;
                    this.Entities[i] = adapter;
                    this.Entities[i].NodeState = oldState;
                    break;
                }
            }
        }

        public void UpdateCylinderFromCylinderGroup(int idOldCylinderGroup, int idNewCylinderGroup)
        {
            this.UpdateCylinderFromCylinderGroup(idOldCylinderGroup, idNewCylinderGroup, Context.ProgramContext.Current.System.CurrentSystem.ID);
        }
    }
}
