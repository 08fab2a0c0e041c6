/*
 * Declares mechanical-key operations: menu and card display, single and batch creation, update and
 * deletion. It also covers broken, lost and returned-to-system marks, event log and access report
 * views, and cylinder-access queries. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.UIModel.CylinderAccesses;
using System;
using System.Collections.ObjectModel;

namespace ElvoTor.Actions.Interfaces
{
    public interface IMechanicalKeyActions : IActionsBase, IDisposable
    {
        void ShowContextMenu();
        void ShowCard();
        void CreateMechanicalKey(MechanicalKey mechanicalKey);

        void UpdateMechanicalKey(MechanicalKey MechanicalKey);

        void ShowEventLogsCard(MechanicalKey MechanicalKey);

        /// <summary>
        /// Batch creation takes a quantity, the target key line id, a name, a starting point and an
        /// interval.
        /// </summary>
        void CreateMultipleMechanicalKey(int qtyMechKeys, int idKeyLine,string name, int initialPoint, int interval);

        void DeleteMechanicalKey(KeyListItemMechanicalKeyAdapter mechanicalKey);

        ObservableCollection<CylinderAccessItem> GetCylinderAccesses(MechanicalKey mechanicalKey);
        /// <summary>
        /// The report variant adds flags that select A-side and B-side accesses.
        /// </summary>
        ObservableCollection<CylinderAccessItem> GetCylinderAccessesForReports(MechanicalKey mechanicalKey, bool aSide, bool bSide); 
        void MarkKeyAsBroken(MechanicalKey mechanicalKey);
        /// <summary>
        /// The message for a lost key is optional and defaults to null.
        /// </summary>
        void MarkKeyAsLost(MechanicalKey mechanicalKey, string message = null);
        void ReturnToSystem(MechanicalKey mechanicalKey);
        void ShowMechanicalKeyAccessCylinderListReport(MechanicalKey mechanicalKey);
    }
}
