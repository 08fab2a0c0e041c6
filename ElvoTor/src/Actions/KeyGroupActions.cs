using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Managers;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.Keys;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Cylinders;
using ElvoTor.UIModel.CylinderAccesses;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.LockchartAccesses;
using ElvoTor.Views.Keys;
using System;
using System.Collections.ObjectModel;
using System.Transactions;

namespace ElvoTor.Actions
{
    /// <summary>
    /// Provides methods for managing key groups within the application.
    /// </summary>
    /// <remarks>The KeyGroupActions class offers functionality for interacting with key groups, including
    /// displaying key group views and retrieving associated cylinder accesses.</remarks>
    public class KeyGroupActions : ActionsBase, IKeyGroupActions
    {
        /// <summary>
        /// Parameterless constructor; everything used below is inherited or resolved through
        /// ServiceLocator inside each method.
        /// </summary>
        public KeyGroupActions()
        {

        }

        /// <summary>
        /// Displays the context menu for key group operations in the application interface.
        /// </summary>
        public void ShowContextMenu()
        {
            ViewContextMenuKeyGroup viewContextMenu = ViewManager.ShowViewDialog<ViewContextMenuKeyGroup>("key-group.context.menu");
        }

        /// <summary>
        /// Presents the card associated with the current key group in the application interface.
        /// </summary>
        public void ShowCard()
        {
            ViewKeyGroupCard viewCard = ViewManager.ShowViewDialog<ViewKeyGroupCard>("key-group.card");
        }

        /// <summary>
        /// Retrieves the collection of cylinder access items associated with the specified key group.
        /// </summary>
        /// <remarks>Returns an empty collection if no access items are found or if an error occurs
        /// during retrieval. The method determines access based on the lock chart access type for each cylinder in the
        /// specified system. Errors are logged and a message is displayed to the user if a failure
        /// occurs.</remarks>
        /// <param name="keyGroup">The key group for which to obtain cylinder access information.</param>
        /// <returns>An ObservableCollection<CylinderAccessItem> containing the access details for each cylinder accessible by the
        /// specified key group. The collection is empty if no accesses are found.</returns>
        public ObservableCollection<CylinderAccessItem> GetCylinderAccesses(KeyGroup keyGroup)
        {
            var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
            var accessesService = ServiceLocator.Current.GetService<IAccessesService>();
            var cylinderUtils = new CylinderUtils();
            var lockchartAccessesUtils = new LockchartAccessesUtils();
            ObservableCollection<CylinderAccessItem> accessItems = new ObservableCollection<CylinderAccessItem>();
            try
            {
                // One access record per key group, looked up by system, the key group type and the
                // key group's ID. All cylinders of the same system are read against it.
                Accesses accesses = accessesService.GetAccessesByID(keyGroup.IDSystem, AccessesKeyType.KeyGroup, keyGroup.ID);
                ObservableCollection<Cylinder> cylinders = cylindersService.GetCylindersBySystem(keyGroup.IDSystem);
                int cylindersCount = cylinders.Count;
                for (int i = 0; i < cylindersCount; i++)
                {
                    Cylinder cylinder = cylinders[i];
                    // A cylinder's AccessesIndex is its slot inside the key group's access record,
                    // so each cylinder reads its own entry from this one record.
                    int accessIndex = cylinder.AccessesIndex;
                    AccessTypes accessType = accesses.GetAccess(accessIndex);
                    // Cylinders whose slot is empty never reach the lock chart check and are never
                    // listed.
                    if (!accessType.IsEmpty())
                    {
                        CanKeyOpenCylinderType canKeyOpen = lockchartAccessesUtils.CanElectronicKeyOpenCylinder(cylinder, accessType);
                        // None is the default and also the result for a plain Yes, which carries
                        // no side. Any enum value not handled below also keeps None.
                        CylinderSide cylinderSide = CylinderSide.None;
                        switch (canKeyOpen)
                        {
                            case CanKeyOpenCylinderType.Yes:
                            cylinderSide = CylinderSide.None;
                            break;

                            case CanKeyOpenCylinderType.Both:
                            cylinderSide = CylinderSide.Both;
                            break;

                            case CanKeyOpenCylinderType.ASide:
                            cylinderSide = CylinderSide.ASide;
                            break;

                            case CanKeyOpenCylinderType.BSide:
                            cylinderSide = CylinderSide.BSide;
                            break;
                        }
                        // Only No is dropped. Yes, Both, ASide and BSide each produce an item, so
                        // an item with side None means the key opens the cylinder with no side
                        // given.
                        if (canKeyOpen != CanKeyOpenCylinderType.No)
                        {
                            accessItems.Add(new CylinderAccessItem(cylinder, cylinderSide));
                        }
                    }
                }
                return (accessItems);
            }
            catch (Exception ex)
            {
                // The collection built so far is returned after the error is shown and logged.
                // Callers never receive null from this method.
                MessageDialogManager.ShowError(LanguageManager["#error-failed-get-key-group-access-list"]);
                LogManager.LogException(ex);
                return (accessItems);
            }
        }
    }
}
