/*
 * Expands every closed group node in the lockchart's cylinder list or key list, then rebuilds the
 * cylinder axis shown in the chart. Both methods read list settings from the user configuration
 * and return early when their list is filtered. They share the isExpandingNodes flag, so a call to
 * either one returns at once while the other's expansion runs. For cylinders, the groups are
 * opened inline and one axis collection is rebuilt, horizontal or vertical depending on whether
 * the chart is flipped. For keys, the expansion is handed to the progress view with
 * ExpandClosedKeyNodes as the work to run, while notifications are paused.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.DataModel.Lists.KeyList;
using ElvoTor.Managers.Notifications.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Keys;
using ElvoTor.Types.Lists;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.Cylinders;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.ViewModels.Bases;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ElvoTor.ViewModels.Fragments.Lockchart
{
  public partial class ViewModelFragmentLockchart
    : ViewModelSearchableLockchart<KeyListItemAdapter, CylinderListItemAdapter>
  {
    /// <summary>
    /// async void, so callers cannot await it; the cylinder collection and selection change after
    /// the method's awaits.
    /// </summary>
    private async void OpenCylinderListNodes()
    {
      CylinderFilterScope cylinderFilterScope = new CylinderFilterScope();
      // Returns without work when the cylinder list is filtered or an expansion is already marked
      // as running.
      if (this.CylinderListLockchartService.CylinderListDataMode == CylinderListDataMode.Filtered || this.isExpandingNodes)
        return;
      SelectionKeyCylinderStates selectionStates = SelectionKeyCylinderStates.AllElements;
      SelectionStructure selectionStructure = SelectionStructure.CLIQStructure;
      // The two settings are read once and turned into the filters used below; any value not named
      // in the checks keeps AllElements and CLIQStructure.
      int lockchartShowStates = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStates;
      int lockchartShowStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
      if (lockchartShowStates == 2 || lockchartShowStates == 3)
        selectionStates = SelectionKeyCylinderStates.ActiveElements;
      // A value of 7 gives PhysicalElements here, while 8 gives ElectronicElements;
      // PhysicalElements adds no filter in the loops below.
      if (lockchartShowStructure == 4 || lockchartShowStructure == 5 || lockchartShowStructure == 7)
        selectionStructure = SelectionStructure.PhysicalElements;
      if (lockchartShowStructure == 2 || lockchartShowStructure == 6 || lockchartShowStructure == 8)
        selectionStructure = SelectionStructure.ElectronicElements;
      cylinderFilterScope.CylinderUtils = new CylinderUtils();
      await Task.Delay(20);
      this.isExpandingNodes = true;
      // The data mode is switched to Normal before the groups are walked, so the loop works on the
      // unfiltered item list.
      this.CylinderListLockchartService.SetDataMode(this.cylinderListItems, CylinderListDataMode.Normal);
      for (int index = 0; index < this.cylinderListItems.Count; ++index)
      {
        // Count is read again on each pass, so items added to the list while groups open are also
        // visited.
        if (this.cylinderListItems[index].ID.ItemType == CylinderListItemType.CylinderGroup && ((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index]).NodeState == ListNodeState.Closed)
        {
          ((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index]).ClickNodeCommand.Execute((object) true);
          ((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index]).NodeState = ListNodeState.Opened;
          // NodeState is set to Opened both before and after UpdateEntity, so the group ends up
          // Opened whatever that call leaves.
          this.CylinderListLockchartService.UpdateEntity((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index], CylinderListItemType.CylinderGroup, (object) 0);
          ((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index]).NodeState = ListNodeState.Opened;
        }
      }
      this.isExpandingNodes = false;
      await Task.Delay(20);
      // When the chart is not flipped, the cylinders run along the horizontal axis and
      // horizontalCylinderItems is rebuilt; otherwise verticalCylinderItems is rebuilt.
      if (!this.LockchartController.Flipped)
      {
        // A new collection replaces the old one rather than clearing it, so the axis list is built
        // fresh on each call.
        this.horizontalCylinderItems = new ObservableCollection<object>();
        for (int index = 0; index < this.cylinderListItems.Count; ++index)
        {
          if (this.cylinderListItems[index].ID.ItemType != CylinderListItemType.CylinderGroup)
          {
            // With active-only states, a plain cylinder whose status is Broken or Lost is left off
            // the axis.
            if (selectionStates == SelectionKeyCylinderStates.ActiveElements && (this.cylinderListItems[index].Status == CylinderStatus.Broken || this.cylinderListItems[index].Status == CylinderStatus.Lost))
              continue;
            if (selectionStructure == SelectionStructure.ElectronicElements && !this.IsElectronicCylinderItem(this.cylinderListItems[index]))
              continue;
          }
          else
          {
            // Group rows are always added; the group's cylinders are only filtered to decide its
            // node state. For example, under active-only states a group whose two cylinders are
            // both Lost ends up with an empty list and gets NodeState None.
            List<Cylinder> groupCylinders = this.CylindersService.GetCylindersByCylinderGroup(((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index]).UnderlyingCylinderGroup).ToList<Cylinder>();
            if (selectionStates == SelectionKeyCylinderStates.ActiveElements)
              groupCylinders = groupCylinders.FindAll(CylinderPredicates.ActiveHorizontalPredicate ?? (CylinderPredicates.ActiveHorizontalPredicate = new Predicate<Cylinder>(CylinderPredicates.Instance.IsActiveHorizontal)));
            if (selectionStructure == SelectionStructure.ElectronicElements)
            {
              List<Cylinder> cylinderList = groupCylinders;
              // This predicate is cached on the per-call cylinderFilterScope, so it is created at
              // most once per call.
              Predicate<Cylinder> match = cylinderFilterScope.ElectronicHorizontalPredicate;
              if (match == null)
                match = cylinderFilterScope.ElectronicHorizontalPredicate = new Predicate<Cylinder>(cylinderFilterScope.IsElectronicHorizontal);
              groupCylinders = cylinderList.FindAll(match);
            }
            if (groupCylinders.Count == 0)
              ((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index]).NodeState = ListNodeState.None;
          }
          this.horizontalCylinderItems.Add((object) this.cylinderListItems[index]);
        }
        this.Changed("StaggerFlippedOffset");
        // Selects the first item only when one survived filtering, because groups are always
        // added but plain cylinders can all be skipped.
        if (this.horizontalCylinderItems.Count > 0)
          this.SelectedHorizontalItem = (object) this.horizontalCylinderItems[0];
        // The change is raised again after the property is set; when nothing survived filtering,
        // the old selected item stays.
        this.Changed("SelectedHorizontalItem");
      }
      else
      {
        this.verticalCylinderItems = new ObservableCollection<object>();
        for (int index = 0; index < this.cylinderListItems.Count; ++index)
        {
          if (this.cylinderListItems[index].ID.ItemType != CylinderListItemType.CylinderGroup)
          {
            if (selectionStates == SelectionKeyCylinderStates.ActiveElements && (this.cylinderListItems[index].Status == CylinderStatus.Broken || this.cylinderListItems[index].Status == CylinderStatus.Lost))
              continue;
            if (selectionStructure == SelectionStructure.ElectronicElements && !this.IsElectronicCylinderItem(this.cylinderListItems[index]))
              continue;
          }
          else
          {
            List<Cylinder> groupCylinders = this.CylindersService.GetCylindersByCylinderGroup(((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index]).UnderlyingCylinderGroup).ToList<Cylinder>();
            if (selectionStates == SelectionKeyCylinderStates.ActiveElements)
              groupCylinders = groupCylinders.FindAll(CylinderPredicates.ActiveVerticalPredicate ?? (CylinderPredicates.ActiveVerticalPredicate = new Predicate<Cylinder>(CylinderPredicates.Instance.IsActiveVertical)));
            if (selectionStructure == SelectionStructure.ElectronicElements)
            {
              List<Cylinder> cylinderList = groupCylinders;
              Predicate<Cylinder> match = cylinderFilterScope.ElectronicVerticalPredicate;
              if (match == null)
                match = cylinderFilterScope.ElectronicVerticalPredicate = new Predicate<Cylinder>(cylinderFilterScope.IsElectronicVertical);
              groupCylinders = cylinderList.FindAll(match);
            }
            if (groupCylinders.Count == 0)
              ((CylinderListItemCylinderGroupAdapter) this.cylinderListItems[index]).NodeState = ListNodeState.None;
          }
          this.verticalCylinderItems.Add((object) this.cylinderListItems[index]);
        }
        // The vertical axis raises StaggerOffset, while the horizontal branch raises
        // StaggerFlippedOffset.
        this.Changed("StaggerOffset");
        // Here the selectedVerticalItem field is set directly, so the SelectedVerticalItem change
        // is raised by hand on the next line.
        if (this.verticalCylinderItems.Count > 0)
          this.selectedVerticalItem = this.verticalCylinderItems[0];
        this.Changed("SelectedVerticalItem");
      }
    }

    /// <summary>
    /// async void like the cylinder method; it returns after showing the progress view.
    /// </summary>
    private async void OpenKeyListNodes()
    {
      if (this.isExpandingNodes)
        return;
      SelectionStructure selectionStructure = SelectionStructure.CLIQStructure;
      int lockchartShowStructure = ServiceLocator.Current.GetService<IUserConfigurationService>().UserConfiguration.Lists.LockchartShowStructure;
      // The mapping differs from the cylinder one. For example, value 2 gives ElectronicElements
      // for cylinders but PhysicalElements for keys.
      if (lockchartShowStructure == 1 || lockchartShowStructure == 2 || lockchartShowStructure == 7)
        selectionStructure = SelectionStructure.PhysicalElements;
      if (lockchartShowStructure == 3 || lockchartShowStructure == 5 || lockchartShowStructure == 8)
        selectionStructure = SelectionStructure.ElectronicElements;
      // An electronic-only structure, like a filtered key list, skips key expansion completely.
      if (this.KeyListLockchartService.KeyListDataMode == KeyListDataMode.Filtered || selectionStructure == SelectionStructure.ElectronicElements)
        return;
      this.isExpandingNodes = true;
      // Notifications are stopped before the list is prepared and started again after
      // ShowProgressView returns.
      ServiceLocator.Current.GetService<INotificationsManager>().Stop();
      this.PrepareKeyListForExpansion();
      await Task.Delay(20);
      this.KeyListLockchartService.SetDataMode(this.keyListItems, KeyListDataMode.Normal);
      // ExpandClosedKeyNodes is passed as the action for the OpenNodes progress task, with
      // localized loading texts for the title and message.
      ServiceLocator.Current.GetService<IProgressViewActions>().ShowProgressView(ViewProgressTaskIDs.OpenNodes, this.LanguageManager["MessageLoadingKeyList"], false, this.LanguageManager["MessageLoadingProcess"], new Action(this.ExpandClosedKeyNodes), true);
      ServiceLocator.Current.GetService<INotificationsManager>().Start();
      // The flag is cleared once ShowProgressView has returned.
      this.isExpandingNodes = false;
    }
  }
}
