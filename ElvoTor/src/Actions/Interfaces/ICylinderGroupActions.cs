/*
 * Declares cylinder group handling: card and menu, listing cylinders with no group or the grouped
 * and ungrouped ones for a given group, and creating, updating or deleting a group.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.UIModel.Cylinders;
using System.Collections.ObjectModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface ICylinderGroupActions
    {
        void ShowCard();
        void ShowContextMenu();
        ObservableCollection<CylinderInCylinderGroupItem> GetUngroupedCylinders(int idSystem);
        ObservableCollection<CylinderInCylinderGroupItem> GetGroupedAndUngroupedCylinders(CylinderGroup cylinderGroup);
        /// <summary>
        /// Create and update both take the full mapped and unmapped cylinder list and return bool.
        /// </summary>
        bool CreateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders);
        bool UpdateCylinderGroup(CylinderGroup cylinderGroup, ObservableCollection<CylinderInCylinderGroupItem> MappedAndUnmappedCylinders);
        /// <summary>
        /// showMessage defaults to true.
        /// </summary>
        void DeleteCylinderGroup(CylinderListItemCylinderGroupAdapter cylinderGroup, bool showMessage = true);
    }
}
