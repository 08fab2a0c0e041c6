/*
 * Handles the cylinder list toolbar buttons and keeps the list's rows in step with cylinder,
 * group, license, window and firmware messages. Deleting one selected row hands it to the cylinder
 * or group action service. Deleting several asks one question, sorts the rows into cylinders and
 * groups, deletes the cylinders under a progress view and the groups directly. Each change handler
 * puts CylinderListService into Normal data mode, applies the change, passes DataItems to
 * SearchContext again, raises the DataItems notification and sets SelectedItem. RegisterMessages
 * and UnRegisterMessages must stay paired with the same handler methods.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Managers.MessageDialogs.Types;
using ElvoTor.Messages.Cylinders;
using ElvoTor.Messages.CylinderGroups;
using ElvoTor.Messages.Systems;
using ElvoTor.Messages.Configuration;
using ElvoTor.Messages.Windows;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Parameters.Reports;
using ElvoTor.Parameters.Firmwares;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using ElvoTor.Views.Firmware;
using Telerik.Windows.Data;
using Telerik.Windows.Controls;
using System.Linq;
using System;
using System.Collections.ObjectModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace ElvoTor.ViewModels.Fragments.Cylinders
{
    public partial class ViewModelFragmentCylinderList : ViewModelSearchable<CylinderListItemAdapter>
    {
        private void ButtonDelete_Click(object sender)
        {
            // The visibility check comes before the read-only check, so a hidden delete button
            // shows no read-only message.
            if (!CheckButtonDeleteVisible(sender))
                return;
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            // One selected row is deleted on its own and passes true for the flags that the batch
            // paths below pass as false. The row type decides whether the cylinder or the group
            // action service handles it.
            if (SelectedGridItems.Count == 1)
            {
                if (SelectedItem is CylinderListItemCylinderAdapter)
                {
                    ServiceLocator.Current.GetService<ICylinderActions>()
                        .DeleteCylinder((CylinderListItemCylinderAdapter)SelectedItem, true, true);
                }
                else if (SelectedItem is CylinderListItemCylinderGroupedAdapter)
                {
                    ServiceLocator.Current.GetService<ICylinderActions>()
                        .DeleteCylinder((CylinderListItemCylinderGroupedAdapter)SelectedItem, true, true);
                }
                else if (SelectedItem is CylinderListItemCylinderGroupAdapter)
                {
                    ServiceLocator.Current.GetService<ICylinderGroupActions>()
                        .DeleteCylinderGroup((CylinderListItemCylinderGroupAdapter)SelectedItem, true);
                }
            }
            else
            {
                // The question is asked once for the whole batch. Any answer other than Yes
                // returns before anything is deleted and before the closing information.
                if (MessageDialogManager.ShowQuestion_No_Yes(LanguageManager[Message.ms_00040893]) !=
                    MessageDialogButtonType.Yes)
                {
                    return;
                }

                // Both lists use the base adapter type. "cylinders" collects plain and grouped
                // cylinder rows, so one loop in DeleteMultipleCylinders handles both kinds.
                var cylinders = new ObservableCollection<CylinderListItemAdapter>();
                var cylinderGroups = new ObservableCollection<CylinderListItemAdapter>();

                // A row whose ItemType is none of the three checked values is skipped. Every check
                // casts the row to CylinderListItemAdapter, so a row of another type throws
                // InvalidCastException.
                for (int j = 0; j < SelectedGridItems.Count; j++)
                {
                    if (((CylinderListItemAdapter)SelectedGridItems[j]).ID.ItemType ==
                        CylinderListItemType.Cylinder)
                    {
                        cylinders.Add((CylinderListItemCylinderAdapter)SelectedGridItems[j]);
                    }

                    if (((CylinderListItemAdapter)SelectedGridItems[j]).ID.ItemType ==
                        CylinderListItemType.CylinderGrouped)
                    {
                        cylinders.Add((CylinderListItemCylinderGroupedAdapter)SelectedGridItems[j]);
                    }

                    if (((CylinderListItemAdapter)SelectedGridItems[j]).ID.ItemType ==
                        CylinderListItemType.CylinderGroup)
                    {
                        cylinderGroups.Add((CylinderListItemCylinderGroupAdapter)SelectedGridItems[j]);
                    }
                }

                // The progress view opens only when at least one cylinder row was collected. The
                // group list goes along so that the callback sends no update message for a group
                // that is being deleted itself.
                if (cylinders.Count > 0)
                {
                    ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(
                        ViewProgressTaskIDs.DeleteCylinderElements, LanguageManager[Message.ms_00040996], false,
                        LanguageManager[Message.ms_00041027],
                        () => DeleteMultipleCylinders(cylinders, cylinderGroups));
                }

                // Groups are deleted with false as their flag, unlike the true used for a single
                // row. The ItemType test repeats the one used when the list was filled.
                for (int i = 0; i < cylinderGroups.Count; i++)
                {
                    if (cylinderGroups[i].ID.ItemType == CylinderListItemType.CylinderGroup)
                    {
                        ServiceLocator.Current.GetService<ICylinderGroupActions>()
                            .DeleteCylinderGroup((CylinderListItemCylinderGroupAdapter)cylinderGroups[i], false);
                    }
                }

                // This fallback runs only when neither list got a row, for example when
                // SelectedGridItems is empty. In that case SelectedItem, if set, is deleted
                // instead, with the same flags as the batch.
                if (cylinders.Count == 0)
                {
                    if (cylinderGroups.Count == 0)
                    {
                        if (SelectedItem is not null)
                        {
                            if (SelectedItem.ID.ItemType == CylinderListItemType.Cylinder)
                            {
                                ServiceLocator.Current.GetService<ICylinderActions>()
                                    .DeleteCylinder((CylinderListItemCylinderAdapter)SelectedItem, false, true);
                            }

                            if (SelectedItem.ID.ItemType == CylinderListItemType.CylinderGrouped)
                            {
                                ServiceLocator.Current.GetService<ICylinderActions>()
                                    .DeleteCylinder((CylinderListItemCylinderGroupedAdapter)SelectedItem, false, true);
                            }

                            if (SelectedItem.ID.ItemType == CylinderListItemType.CylinderGroup)
                            {
                                ServiceLocator.Current.GetService<ICylinderGroupActions>()
                                    .DeleteCylinderGroup((CylinderListItemCylinderGroupAdapter)SelectedItem, false);
                            }
                        }
                    }
                }

                // The information message appears after every batch that got a Yes, including one
                // where nothing was deleted.
                MessageDialogManager.ShowInformation(LanguageManager[Message.ms_00041118]);
            }
        }

        /// <summary>
        /// Deletes the collected cylinder rows inside the DeleteCylinderElements progress task,
        /// then sends a group update for each grouped cylinder whose group is not being deleted.
        /// With four cylinders, the bar is set to 0, 1, 2 and 3 before each deletion and closes
        /// without reaching 4.
        /// </summary>
        private void DeleteMultipleCylinders(ObservableCollection<CylinderListItemAdapter> cylinders,
            ObservableCollection<CylinderListItemAdapter> cylinderGroups)
        {
            var progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();

            progressViewActions.SetProgressViewText(ViewProgressTaskIDs.DeleteCylinderElements,
                LanguageManager[Message.ms_00041027], "");
            progressViewActions.SetProgressViewBarMode(ViewProgressTaskIDs.DeleteCylinderElements, true, false);

            for (int i = 0; i < cylinders.Count; i++)
            {
                // Called before each deletion, so cancellation is checked between items and never
                // part way through one.
                progressViewActions.CancelIfNeeded(ViewProgressTaskIDs.DeleteCylinderElements);
                progressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.DeleteCylinderElements, 0,
                    cylinders.Count, i);

                if (cylinders[i].ID.ItemType == CylinderListItemType.Cylinder)
                {
                    ServiceLocator.Current.GetService<ICylinderActions>()
                        .DeleteCylinder((CylinderListItemCylinderAdapter)cylinders[i], false, false);
                }

                if (cylinders[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                {
                    ServiceLocator.Current.GetService<ICylinderActions>()
                        .DeleteCylinder((CylinderListItemCylinderGroupedAdapter)cylinders[i], false,
                            false);
                }
            }

            // This second pass runs only after every deletion. It sends one message per grouped
            // cylinder, so a group that lost three members gets three CylinderGroupUpdatedMessage
            // messages.
            for (int i = 0; i < cylinders.Count; i++)
            {
                if(cylinders[i].ID.ItemType == CylinderListItemType.CylinderGrouped)
                {
                    // The group is found from the row's system ID and from the group ID stored on
                    // the underlying cylinder.
                    var cylinderGroup = ServiceLocator.Current.GetService<ICylinderGroupsService>().GetCylinderGroupByID(
                        cylinders[i].IDSystem,
                        ((CylinderListItemCylinderGroupedAdapter)cylinders[i]).UnderlyingCylinder.IDCylinderGroup);

                    // A count of zero means the group is not among the selected group rows. Only
                    // then is its update message sent, with null as the second argument.
                    if(cylinderGroups.Where(x => x.ID.ItemType == CylinderListItemType.CylinderGroup && ((CylinderListItemCylinderGroupAdapter)x).ID.ID == cylinderGroup.ID).Count() <= 0)
                        MessageManager.Send(new CylinderGroupUpdatedMessage(cylinderGroup, null));
                }
            }

            // Closes the progress view opened by ButtonDelete_Click under the same task ID.
            progressViewActions.CloseViewProgress(ViewProgressTaskIDs.DeleteCylinderElements);
        }

        private void ButtonSetupReport_Click(object sender)
        {
            // The current ShowAllChecked state is handed over through ParameterManager before the
            // report generation call.
            ParameterManager.AddParameter(new SetupReportShowAllParameter(ShowAllChecked));

            ServiceLocator.Current.GetService<Managers.Reports.Interfaces.IReportManager>()
                .GenerateCylinderListReport(true);
        }

        private void ButtonUpdateFirmware_Click(object sender)
        {
            // The read-only check comes before the visibility check, so the read-only message
            // shows even when the firmware button is hidden.
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!UpdateFirwareVisible)
                return;

            // The element type parameter is stored before the upgrade dialog is shown.
            ParameterManager.AddParameter(new UpgradeFirmwareParameter(UpgradeFirmwareElementType.Cylinder));

            var viewUpgradeFirmwareCard = ViewManager.ShowViewDialog<ViewUpgradeFirmwareCard>(nameof(ViewUpgradeFirmwareCard));
        }

        private void ButtonCylinderFirmwareUpgradeSessions_Click(object sender)
        {
            if (ProgramContext.Current.IsReadOnlyMode)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (!UpdateFirwareVisible)
                return;

            CylinderFirmwareUpgradeSessionsActions.ShowCylinderFirmwareUpgradeSessions();
        }

        private void ButtonCreateCylinderListPositions_Click(object sender)
        {
            // Only LoginMode.User is blocked here, not IsReadOnlyMode, though it shows the same
            // read-only message.
            if (ProgramContext.Current.LoginMode == Types.Login.LoginMode.User)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[Message.ms_00041199]) !=
                MessageDialogButtonType.Yes)
            {
                return;
            }

            // After the positions are rebuilt, the list service is reset for the current system
            // and the search is started again. The task is discarded, so the click returns without
            // waiting for the search.
            ServiceLocator.Current.GetService<ICylinderActions>().RemakeCylinderListPositions(false, 0);
            CylinderListService.Reset(ProgramContext.Current.System.CurrentSystem.ID, false);
            _ = ExecuteSearchAsync(true);
        }

        private void ButtonFixExternalIDs_Click(object sender)
        {
            if (ProgramContext.Current.LoginMode == Types.Login.LoginMode.User)
            {
                MessageDialogManager.ShowReadOnlyMode();
                return;
            }

            if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[Message.ms_00041276]) !=
                MessageDialogButtonType.Yes)
            {
                return;
            }

            // A system backup runs before the external IDs are changed.
            ServiceLocator.Current.GetService<IBackupActions>().DoSystemBackup(true, "");
            ServiceLocator.Current.GetService<ICylinderActions>().FixCylinderExternalIDs(false);
        }

        private void RegisterMessages()
        {
            // Each of the ten subscriptions has an Unsubscribe call in UnRegisterMessages that
            // uses the same method group. A handler added here without one stays subscribed.
            MessageManager.Subscribe<CylinderUpdatedMessage>(On_CylinderUpdatedMessage, false);
            MessageManager.Subscribe<CylinderCreatedMessage>(On_CylinderCreatedMessage, false);
            MessageManager.Subscribe<CylinderDeletedMessage>(On_CylinderDeletedMessage, false);
            MessageManager.Subscribe<MultipleCylinderCreatedMessage>(On_MultipleCylinderCreatedMessage, false);

            MessageManager.Subscribe<CylinderGroupCreatedMessage>(On_CylinderGroupCreatedMessage, false);
            MessageManager.Subscribe<CylinderGroupDeletedMessage>(On_CylinderGroupDeletedMessage, false);
            MessageManager.Subscribe<CylinderGroupUpdatedMessage>(On_CylinderGroupUpdatedMessage, false);

            MessageManager.Subscribe<LicenseChangedMessage>(On_LicenseChangedMessage, false);
            MessageManager.Subscribe<MainWindowSizeChangedMessage>(On_MainWindowSizeChangedMessage, false);
            MessageManager.Subscribe<EncryptedFirmwaresChangedMessage>(On_EncryptedFirmwaresChangedMessage, false);
        }

        private void UnRegisterMessages()
        {
            MessageManager.Unsubscribe<CylinderUpdatedMessage>(On_CylinderUpdatedMessage);
            MessageManager.Unsubscribe<CylinderCreatedMessage>(On_CylinderCreatedMessage);
            MessageManager.Unsubscribe<CylinderDeletedMessage>(On_CylinderDeletedMessage);
            MessageManager.Unsubscribe<MultipleCylinderCreatedMessage>(On_MultipleCylinderCreatedMessage);
            MessageManager.Unsubscribe<CylinderGroupCreatedMessage>(On_CylinderGroupCreatedMessage);
            MessageManager.Unsubscribe<CylinderGroupDeletedMessage>(On_CylinderGroupDeletedMessage);
            MessageManager.Unsubscribe<CylinderGroupUpdatedMessage>(On_CylinderGroupUpdatedMessage);
            MessageManager.Unsubscribe<LicenseChangedMessage>(On_LicenseChangedMessage);
            MessageManager.Unsubscribe<MainWindowSizeChangedMessage>(On_MainWindowSizeChangedMessage);
            MessageManager.Unsubscribe<EncryptedFirmwaresChangedMessage>(On_EncryptedFirmwaresChangedMessage);
        }

        private void On_LicenseChangedMessage(LicenseChangedMessage message)
        {
            // A license change is treated like a new program context.
            OnNewProgramContextAvailable();
        }

        private void On_EncryptedFirmwaresChangedMessage(EncryptedFirmwaresChangedMessage message)
        {
            // The flag is cleared before the notification for UpdateFirwareVisible is raised, so
            // it is already false when bindings read the property again.
            _updateFirmwareVisbilityIsSet = false;
            Changed("UpdateFirwareVisible");
        }

        /// <summary>
        /// async void handler: a message without a cylinder is ignored. Otherwise the
        /// conditional-format search runs after any matching row is updated.
        /// </summary>
        private async void On_CylinderUpdatedMessage(
            CylinderUpdatedMessage message)
        {
            if (message.Cylinder is null)
                return;

            if (WasSearchExecuted)
            {
                // Only plain Cylinder rows are matched, not grouped ones. The match uses ==
                // against the message's cylinder object, and the lookup runs only once a search
                // has been executed.
                var item = DataItems.FirstOrDefault(x => x.ID.ItemType == CylinderListItemType.Cylinder && ((CylinderListItemCylinderAdapter)x).UnderlyingCylinder == message.Cylinder);
                if (item is not null)
                    ((CylinderListItemCylinderAdapter)item).UpdateValues(message.Cylinder);
            }

            await ResearchWhenContionalFormatAndNotFilteredAsync();
        }

        private void On_CylinderCreatedMessage(CylinderCreatedMessage message)
        {
            var item = new CylinderListItemCylinderAdapter(message.Cylinder);

            // Normal data mode is set before the new row is inserted. SearchContext is then given
            // DataItems again, and the new row is selected.
            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
            CylinderListService.CreateCylinder(item);

            SearchContext.SetSourceData(DataItems);

            Changed(nameof(DataItems));
            this.SelectedItem = item;
        }

        private void On_CylinderDeletedMessage(CylinderDeletedMessage message)
        {
            // The row is removed through the list service, and the search source and notification
            // are refreshed before a new selection is chosen.
            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
            CylinderListService.DeleteCylinder(message.Cylinder);

            SearchContext.SetSourceData(DataItems);

            Changed(nameof(DataItems));

            // Selects the last row, in list order, whose Position is at or below the deleted
            // cylinder's position. With rows at positions 1, 2, 3 and 5 and a deleted position of
            // 4, the row at 3 is selected. If no row qualifies, the selection becomes null.
            CylinderListItemAdapter selected = null;
            for(int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].Position <= message.Cylinder.Position)
                    selected = DataItems[i];
            }
            this.SelectedItem = selected;
        }

        private void On_MultipleCylinderCreatedMessage(MultipleCylinderCreatedMessage message)
        {
            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
            // The service returns one row for the created cylinders, and that row is selected at
            // the end.
            var item = CylinderListService.CreateMultipleCylinder(message.Cylinders);

            // When the result is a grouped cylinder, the row of its cylinder group is looked up and
            // updated as a group so the group row reflects its new members.
            if(item is CylinderListItemCylinderGroupedAdapter)
            {
                // First throws if the group row is not in DataItems. The group row must
                // already be present after CreateMultipleCylinder.
                var foundItem = DataItems.First(
                    x => x.ID.ItemType == CylinderListItemType.CylinderGroup &&
                         x.ID.ID ==
                         ((CylinderListItemCylinderGroupedAdapter)item).UnderlyingCylinder.IDCylinderGroup);
                CylinderListService.UpdateCylinderGroup((CylinderListItemCylinderGroupAdapter)foundItem);
            }

            SearchContext.SetSourceData(DataItems);

            Changed(nameof(DataItems));
            this.SelectedItem = item;
        }

        private void On_CylinderGroupCreatedMessage(CylinderGroupCreatedMessage message)
        {
            // The cylinder and group services are reset for the group's system before the list
            // changes. The list service itself is reset with true only after SearchContext has the
            // new data.
            CylindersService.Reset(message.CylinderGroup.IDSystem, false);
            CylinderGroupsService.Reset(message.CylinderGroup.IDSystem, false);

            var item = new CylinderListItemCylinderGroupAdapter(message.CylinderGroup);

            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
            CylinderListService.CreateCylinderGroup(item);

            SearchContext.SetSourceData(DataItems);

            CylinderListService.Reset(message.CylinderGroup.IDSystem, true);

            Changed(nameof(DataItems));
            // Single throws unless exactly one group row has the new group's ID.
            this.SelectedItem = DataItems.Single(
                x => x.ID.ItemType == CylinderListItemType.CylinderGroup &&
                     ((CylinderListItemCylinderGroupAdapter)x).ID.ID == message.CylinderGroup.ID);
        }

        private void On_CylinderGroupDeletedMessage(CylinderGroupDeletedMessage message)
        {
            CylinderListService.SetDataMode(DataItems, CylinderListDataMode.Normal);
            // A deleted group is removed through the list service, and the following row is
            // selected by the same position rule used for deleted cylinders.
            CylinderListService.DeleteCylinderGroup(message.CylinderGroup);

            SearchContext.SetSourceData(DataItems);

            Changed(nameof(DataItems));
            // Picks the last row in list order whose Position is at or below the deleted group's
            // position, or null if there is none.
            CylinderListItemAdapter selected = null;
            for (int i = 0; i < DataItems.Count; i++)
            {
                if (DataItems[i].Position <= message.CylinderGroup.Position)
                    selected = DataItems[i];
            }
            this.SelectedItem = selected;
        }
    }
}
