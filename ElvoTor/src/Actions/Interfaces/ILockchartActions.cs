/*
 * Declares the lockchart list settings, job list and report settings views, the application of
 * dynamic-key access changes, and access autofill. Implementations are disposable.
 */
using ElvoTor.Actions.Base;
using ElvoTor.DataModel;
using ElvoTor.UIModel.Columns;
using ElvoTor.UIModel.Lockchart;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

namespace ElvoTor.Actions.Interfaces
{
    public interface ILockchartActions: IActionsBase, IDisposable
    {
        void ShowListSettings(ColumnsSection columnsSection, Dictionary<PropertyInfo, ObservableCollection<string>> fieldsAffected);

        void ShowJobList();

        void ShowReportSettings();

        bool ApplyDynamicKeyAccessesChanges(ElectronicKey dynamicKey, bool silentMode);

        /// <summary>
        /// Returns the LOAL list for a dynamic key. It also takes, by reference, the lists for
        /// added and removed delta entries, which the implementation may fill or replace.
        /// </summary>
        ObservableCollection<LOALListItem> GenerateDynamicKeyLOALList(ElectronicKey dynamicKey,
            ref List<LOALListItem> addDeltaLoalList, ref List<LOALListItem> removeDeltaLoalList);

        void AutofillAccesses();
    }
}
