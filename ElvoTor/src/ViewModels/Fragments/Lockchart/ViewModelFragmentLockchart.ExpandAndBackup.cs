/*
 * Expands, restores and flips the lockchart's key and cylinder trees for this view model, and
 * checks for pending cylinder jobs. The expand-style methods share the IsExpanding flag: each
 * returns early while it is set, sets it, runs its tree work through the WPF dispatcher, then
 * refreshes IsLowResolution and raises Changed before clearing it. On any exception they show an
 * error dialog and clear the flag. OpenAllKeyList and OpenAllCylinderList do the actual opening,
 * and the filter target or the flipped setting decides which of them runs.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Services.Interfaces;
using ElvoTor.Context;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Jobs;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using ElvoTor.ViewModels.Bases;
using ElvoTor.DataModel;


namespace ElvoTor.ViewModels.Fragments.Lockchart
{
    public partial class ViewModelFragmentLockchart : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
    {
        /// <summary>
        /// All four services default to null and go to the base constructor. The TreeType
        /// assignments below read the service properties, so those must be non-null by then or
        /// construction throws.
        /// </summary>
        public ViewModelFragmentLockchart(
            IKeyListService<KeyListItemAdapter> keyListService = null,
            IKeyListLockchartService keyListLockchartService = null,
            ICylinderListService<CylinderListItemAdapter> cylinderListService = null,
            ICylinderListLockchartService cylinderListLockchartService = null
        ) : base(keyListService, keyListLockchartService, cylinderListService, cylinderListLockchartService)
        {
            this.KeyListLockchartService.TreeType = SystemTreeType.Normal;
            this.CylinderListLockchartService.TreeType = SystemTreeType.Normal;

            // Hide/show button settings are initialised only when the program runs in ISOLUTION
            // system mode.
            if (ElvoTor.Context.ProgramContext.CurrentSystemMode == ElvoTor.Types.ProgramStatus.SystemMode.ISOLUTION)
                InitHideShowButtonSettings();
        }

        protected override void SetCoreCommands()
        {
            base.SetCoreCommands();

            // A selection change in either tree resets SearchResultPosition to 0, so a position
            // kept from an earlier selection is not reused.
            KeyListLockchartService.SelectedItemChangedEvent += (object sender, EventArgs e) =>
            {
                SearchTextBox.SearchResultPosition = 0;
            };
            CylinderListLockchartService.SelectedItemChangedEvent += (object sender, EventArgs e) =>
            {
                SearchTextBox.SearchResultPosition = 0;
            };
            KeyListLockchartService.ClearSensitiveCaches = true;
            CylinderListLockchartService.ClearSensitiveCaches = true;

			// The handler reacts to every confirmed dialog but acts only when the dialog's Id is
			// LockchartLoadedFail. It then calls SetDefaultConfigData with false.
			MessageDialogManager.ConfirmedEvent += (object o, EventArgs e) =>
			{
				if (MessageDialogManager.Id == MessageDialogIDs.LockchartLoadedFail)
				{
					SetDefaultConfigData(false);
				}
			};

		}

		/// <summary>
		/// SelectedFilterTarget chooses the lists: All opens both, Key opens only keys and Cylinder
		/// opens only cylinders. For example, with Key only OpenAllKeyList runs, yet both
		/// SetDataMode calls still reset both services to Normal.
		/// </summary>
		protected override async void OnExpandAll(bool isUIUpdate)
        {
            await Task.Run(async () =>
            {
                try
                {
                    if (IsExpanding) return;
                    LogManager.LogTechnical("OnExpandAllFirstInit Start");
                    IsExpanding = true;
                    await Task.Delay(10);
                    // With an async lambda, Dispatcher.Invoke returns that lambda's Task. Awaiting
                    // it keeps IsExpanding set until both opens and the data-mode resets have
                    // finished on the UI thread.
                    await Application.Current.Dispatcher.Invoke(async () =>
                    {
                        if (SelectedFilterTarget == SelectionKeyCylinderType.All || SelectedFilterTarget == SelectionKeyCylinderType.Key)
                            await OpenAllKeyList(isUIUpdate);
                        if (SelectedFilterTarget == SelectionKeyCylinderType.All || SelectedFilterTarget == SelectionKeyCylinderType.Cylinder)
                            await OpenAllCylinderList(isUIUpdate);
                        KeyListLockchartService.SetDataMode(KeyItems, KeyListDataMode.Normal);
                        CylinderListLockchartService.SetDataMode(CylinderItems, CylinderListDataMode.Normal);
                    });
                    await Task.Delay(10);
                    // IsLowResolution is copied from the program context's UI state, and Changed
                    // is raised explicitly so bindings pick up the new value.
                    IsLowResolution = ElvoTor.Context.ProgramContext.Current.UI.IsLowResolution;
                    Changed(nameof(IsLowResolution));
                    LogManager.LogTechnical("OnExpandAllFirstInit Changed done");
                    await Task.Delay(10);
                    IsExpanding = false;
                }
                catch
                {
                    // Clearing the flag in the catch matters, because otherwise every later expand
                    // call would return early.
                    MessageDialogManager.ShowError(LanguageManager[62794]);
                    IsExpanding = false;
                }
            });
        }

        /// <summary>
        /// This ignores the filter target and always opens both lists. After IsExpanding is
        /// cleared, it makes a second dispatcher pass that opens key-line nodes and then the key
        /// list again.
        /// </summary>
        public async void ExpandAllAndOpenKeyLines(bool isUIUpdate)
        {
            await Task.Run(async () =>
            {
                try
                {
                    if (IsExpanding) return;
                    IsExpanding = true;
                    await Task.Delay(10);
                    await Application.Current.Dispatcher.Invoke(async () =>
                    {
                        await OpenAllKeyList(isUIUpdate);
                        await OpenAllCylinderList(isUIUpdate);
                        KeyListLockchartService.SetDataMode(KeyItems, KeyListDataMode.Normal);
                        CylinderListLockchartService.SetDataMode(CylinderItems, CylinderListDataMode.Normal);
                    });
                    await Task.Delay(10);
                    IsLowResolution = ElvoTor.Context.ProgramContext.Current.UI.IsLowResolution;
                    Changed(nameof(IsLowResolution));
                    await Task.Delay(10);
                    IsExpanding = false;
                    await Task.Delay(10);

                    await Application.Current.Dispatcher.Invoke(async () =>
                    {
                    // The flipped setting here comes from UserConfigurationService and selects
                    // FlippedKeyLineItems instead of KeyLineItems. Only entries that are
                    // KeyListItemKeyLineAdapter are opened; all others are skipped.
                    if (!UserConfigurationService.UserConfiguration.Lockchart.Flipped)
                    {
                        for (int i = 0; i < KeyLineItems.Count; i++)
                        {
                            if (KeyLineItems[i] is KeyListItemKeyLineAdapter)
                                ServiceLocator.Current.GetService<IKeyListLockchartService>().OpenNode(KeyLineItems[i] as KeyListItemKeyLineAdapter);
                        }
                    }
                    else
                    {
                        for (int i = 0; i < FlippedKeyLineItems.Count; i++)
                        {
                            if (FlippedKeyLineItems[i] is KeyListItemKeyLineAdapter)
                                ServiceLocator.Current.GetService<IKeyListLockchartService>().OpenNode(FlippedKeyLineItems[i] as KeyListItemKeyLineAdapter);
                        }
                    }
                    // OpenAllKeyList runs again after the key-line nodes are opened, inside the
                    // same dispatcher call.
                    await OpenAllKeyList(isUIUpdate);
                    });
                }
                catch
                {
                    MessageDialogManager.ShowError(LanguageManager[62794]);
                    IsExpanding = false;
                }
            });
        }

        /// <summary>
        /// This runs on the caller's thread rather than Task.Run. It returns only when neither list
        /// has finished loading. With the key list loaded and the cylinder list not, it still
        /// proceeds.
        /// </summary>
        public async void OnExpandAllFirstInit()
        {
            try
            {
                
                if (!IsKeyListLoadFinish && !IsCylinderListLoadFinish) return;
                if (IsExpanding) return;
                IsExpanding = true;
                // The search text is cleared, and IsLowResolution below is forced to false instead
                // of being read from the context.
                SearchTextBox.Text = "";

                LogManager.LogTechnical("OnExpandAllFirstInit Start");
                await Task.Delay(10);
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    await Task.Delay(10);
                    IsLowResolution = false;
                    Changed(nameof(IsLowResolution));
                    LogManager.LogTechnical("OnExpandAllFirstInit Changed done");
                    await Task.Delay(10);
                });
                IsExpanding = false;

            }
            catch
            {
                MessageDialogManager.ShowError(LanguageManager[62794]);
                IsExpanding = false;
            }
        }

        /// <summary>
        /// No lists are opened here; under the same IsExpanding guard, only IsLowResolution is
        /// refreshed from the context.
        /// </summary>
        protected override async void Backup()
        {
            try
            {
                if (IsExpanding) return;
                IsExpanding = true;
                await Task.Delay(10);
                await Application.Current.Dispatcher.Invoke(async () =>
                {
                    await Task.Delay(10);
                    IsLowResolution = ElvoTor.Context.ProgramContext.Current.UI.IsLowResolution;
                    Changed(nameof(IsLowResolution));
                    LogManager.LogTechnical("Lockchart Backup Changed done");
                    await Task.Delay(10);
                });
                IsExpanding = false;
            }

            catch
            {
                MessageDialogManager.ShowError(LanguageManager[62794]);
                IsExpanding = false;
            }

        }

		/// <summary>
		/// The flipped state is read from ProgramContext UI and decides which list is opened. This
		/// method does not check or set IsExpanding.
		/// </summary>
		public async void Skeleton()
		{
			if (ElvoTor.Context.ProgramContext.Current.UI.Lockchart.Flipped)
				await OpenAllCylinderList(true);
			else
				await OpenAllKeyList(true);
		}


		/// <summary>
		/// Every node is collapsed and awaited before anything is reopened. The low-resolution
		/// setting is then applied to the view model and the cylinder service, and only the list
		/// matching flipped is opened.
		/// </summary>
		public async override void ShowFlipped(bool flipped)
        {
            await CollapseAllDataAsync();
            IsLowResolution = UI.Lockchart.LowResolution;
            CylinderListLockchartService.IsLowResolution = UI.Lockchart.LowResolution;

            if(flipped)
            {
                await OpenAllCylinderList(true);
            }
            else
            {
                await OpenAllKeyList(true);
            }
        }

        /// <summary>
        /// The result is true only when the lockchart config backup file exists at its path.
        /// Nothing is awaited, so the check runs synchronously.
        /// </summary>
        protected async override Task<bool> CheckExistFile()
        {
            if (File.Exists(BackupFileHelper.Current.GetFile(BackupType.LockchartConfig).FilePath) == false)
                return false;
            else
                return true;
        }

        /// <summary>
        /// On a background task, the current system's cylinder jobs are filtered to Pending. If
        /// there is at least one, IJobActions receives cylinder tasks over the SystemKey port; with
        /// none, nothing is called.
        /// </summary>
        protected async override void CheckPendingJobs()
        {
            await Task.Run(() =>
            {
                List<Job> pendingJobs = ServiceLocator.Current.GetService<ICylinderJobsService>().GetCylinderJobsBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList().FindAll(c => c.Status == JobStatus.Pending);
                if (pendingJobs.Count > 0)
                {
                    ServiceLocator.Current.GetService<IJobActions>().ReceiveCylinderTasksFromCKey(CLIQAPIPDPort.SystemKey);
                }
            });
        }
    }
}
