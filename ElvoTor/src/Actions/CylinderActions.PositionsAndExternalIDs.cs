/*
 * Renumbers the cylinder list of a system and rewrites cylinder external IDs from a stored
 * backward-storage document. It also holds two checks: whether a key may work on a cylinder, and
 * whether a cylinder's list sizes fit a door cylinder. MakeCylinderPositions runs in one
 * transaction. It first parks every list item above the current highest position, then reloads the
 * list and hands out positions from 1, with each group followed by its cylinders.
 * ReplaceExternalIDsCross reads per-row field lists from the system's stored document, matches
 * each row to a cylinder and saves a new external ID. Both take a flag that, when true, suppresses
 * the progress view and dialogs.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers.BackwardsStorage.DataModel;
using ElvoTor.Managers.BackwardsStorage.Interfaces;
using ElvoTor.Managers.BackwardsStorage.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using DependencyInjection = ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;

#nullable disable
namespace ElvoTor.Actions
{
  public partial class CylinderActions : ActionsBase, ICylinderActions, IActionsBase, IDisposable
  {
    /// <summary>
    /// Renumbers positions in two passes inside one transaction scope. When oto is true, the
    /// IDSystem argument replaces the current system's ID and no progress view or message is
    /// touched, even on failure. Otherwise the RemakingCylinderPositions task is closed with a
    /// message on success or is handed the exception on failure. Exceptions are logged and never
    /// rethrown.
    /// </summary>
    private void MakeCylinderPositions(bool oto, int IDSystem)
    {
      // Stays 0 when there is no current system and oto is false.
      int systemId = 0;
      if (ProgramContext.Current.System.CurrentSystem != null)
        systemId = ProgramContext.Current.System.CurrentSystem.ID;
      if (oto)
        systemId = IDSystem;
      IProgressViewActions progressViewActions = DependencyInjection.ServiceLocator.Current.GetService<IProgressViewActions>();
      try
      {
        ICylindersService cylindersService = DependencyInjection.ServiceLocator.Current.GetService<ICylindersService>();
        ICylinderGroupsService cylinderGroupsService = DependencyInjection.ServiceLocator.Current.GetService<ICylinderGroupsService>();
        using (TransactionScope scope = DatabaseManager.GenerateTransactionScope())
        {
          List<CylinderListItemAdapter> cylinderListItems = DependencyInjection.ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(systemId);
          // Sorting only serves to find the highest position; the first pass walks the unsorted
          // list. Example: positions 1, 4 and 7 give highestPosition 7, and an empty list gives 0.
          List<CylinderListItemAdapter> orderedCylinderListItems = cylinderListItems.OrderBy<CylinderListItemAdapter, int>(x => x.Position).ToList<CylinderListItemAdapter>();
          int highestPosition = orderedCylinderListItems.Count > 0 ? orderedCylinderListItems[orderedCylinderListItems.Count - 1].Position : 0;
          // First pass: each item in turn gets highestPosition + shiftOffset, so with a highest
          // position of 7 three items get 8, 9 and 10. None of these temporary positions equals a
          // position held before the pass.
          int shiftOffset = 1;
          foreach (CylinderListItemAdapter cylinderListItemAdapter in cylinderListItems)
          {
            if (cylinderListItemAdapter is CylinderListItemCylinderGroupAdapter)
            {
              CylinderGroup underlyingCylinderGroup = (cylinderListItemAdapter as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
              underlyingCylinderGroup.Position = highestPosition + shiftOffset;
              DependencyInjection.ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>().UpdateCylinderGroup(underlyingCylinderGroup);
              ++shiftOffset;
            }
            else if (cylinderListItemAdapter is CylinderListItemCylinderGroupedAdapter)
            {
              Cylinder underlyingCylinder = (cylinderListItemAdapter as CylinderListItemCylinderGroupedAdapter).UnderlyingCylinder;
              underlyingCylinder.Position = highestPosition + shiftOffset;
              DependencyInjection.ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(underlyingCylinder);
              ++shiftOffset;
            }
            else
            {
              Cylinder cylinder = (cylinderListItemAdapter as CylinderListItemCylinderAdapter).UnderlyingCylinder;
              cylinder.Position = highestPosition + shiftOffset;
              // A standalone cylinder keeps its group ID only if the list holds a group item with
              // that ID or a grouped item with the cylinder's own ID. Otherwise the link is
              // cleared to 0 before saving.
              if (cylinder.IDCylinderGroup != 0 && cylinderListItems.Find(x =>
              {
                if (x.ID.ItemType == CylinderListItemType.CylinderGroup && x.ID.ID == cylinder.IDCylinderGroup)
                  return true;
                return x.ID.ItemType == CylinderListItemType.CylinderGrouped && x.ID.ID == cylinder.ID;
              }) == null)
                cylinder.IDCylinderGroup = 0;
              DependencyInjection.ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
              ++shiftOffset;
            }
          }
          // Both services are reset between the passes, and the list is then fetched again, so the
          // second pass works on a freshly read list.
          cylinderGroupsService.Reset(systemId, true);
          cylindersService.Reset(systemId, true);
          CylinderListItemAdapter listItem;
          List<CylinderListItemAdapter> shiftedCylinderListItems = DependencyInjection.ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(systemId);
          // Second pass: positions restart at 1 and follow the order in which the list service
          // returns the items.
          int nextPosition = 1;
          foreach (CylinderListItemAdapter shiftedListItem in shiftedCylinderListItems)
          {
            listItem = shiftedListItem;
            if (listItem is CylinderListItemCylinderGroupAdapter)
            {
              listItem = shiftedListItem;
              CylinderGroup underlyingCylinderGroup = (listItem as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
              // The group's cylinders are sorted by the positions the first pass gave them and are
              // numbered right after the group. Example: a group at 1 with two cylinders gives the
              // cylinders 2 and 3, and the next item starts at 4.
              List<Cylinder> groupCylinders = cylindersService.GetCylindersByCylinderGroup(underlyingCylinderGroup).OrderBy<Cylinder, int>(x => x.Position).ToList<Cylinder>();
              underlyingCylinderGroup.Position = nextPosition;
              // CylinderQty is recounted from the cylinders the service returns for this group.
              underlyingCylinderGroup.CylinderQty = groupCylinders.Count;
              DependencyInjection.ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>().UpdateCylinderGroup(underlyingCylinderGroup);
              ++nextPosition;
              for (int index = 0; index < groupCylinders.Count; ++index)
              {
                groupCylinders[index].Position = nextPosition;
                DependencyInjection.ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(groupCylinders[index]);
                ++nextPosition;
              }
            }
            else if (listItem is CylinderListItemCylinderAdapter)
            {
              listItem = shiftedListItem;
              Cylinder underlyingCylinder = (listItem as CylinderListItemCylinderAdapter).UnderlyingCylinder;
              underlyingCylinder.Position = nextPosition;
              // A cylinder still linked to a group is neither saved nor counted here, because its
              // number comes from its group's branch above. Only unlinked cylinders take the next
              // position.
              if (underlyingCylinder.IDCylinderGroup == 0)
              {
                DependencyInjection.ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(underlyingCylinder);
                ++nextPosition;
              }
            }
          }
          // Reached only if both passes finish without an exception. Otherwise the scope is
          // disposed without Complete and the transaction is rolled back, so neither pass is kept.
          scope.Complete();
        }
        // After commit the group service is reset with false and the cylinder service with true,
        // unlike the pair of resets inside the transaction.
        cylinderGroupsService.Reset(systemId, false);
        cylindersService.Reset(systemId, true);
        if (!oto)
        {
          progressViewActions.CloseViewProgress(ViewProgressTaskIDs.RemakingCylinderPositions);
          MessageDialogManager.ShowInformation(LanguageManager[1389569]);
        }
      }
      catch (Exception ex)
      {
        LogManager.LogException(ex);
        if (!oto)
          progressViewActions.ThrowProgressException(ViewProgressTaskIDs.RemakingCylinderPositions, ex);
      }
    }

    /// <summary>
    /// Rewrites the external IDs of cylinders in the current system from the stored
    /// backward-storage document. Each document row is matched to at most one cylinder by a single
    /// field, and a match gets an ID built from the row's IDCenter. The oto flag suppresses the
    /// FixingCylinderExternalIDs progress task and message. Exceptions are logged, not rethrown.
    /// </summary>
    private void ReplaceExternalIDsCross(bool oto)
    {
      IProgressViewActions progressViewActions = DependencyInjection.ServiceLocator.Current.GetService<IProgressViewActions>();
      IBackwardsStorageManager backwardsStorageManager = DependencyInjection.ServiceLocator.Current.GetService<IBackwardsStorageManager>();
      ICylindersService cylindersService = DependencyInjection.ServiceLocator.Current.GetService<ICylindersService>();
      ICylindersTransceiver cylindersTransceiver = DependencyInjection.ServiceLocator.Current.GetService<ICylindersTransceiver>();
      // Holds the IDCenter of every matched row in match order; it drives the numeric suffix given
      // to A2B rows.
      List<string> matchedIDCenters = new List<string>();
      try
      {
        BackwardsStorageDocument documentInDatabase = backwardsStorageManager.GetDocumentInDatabase(ProgramContext.Current.System.CurrentSystem.ID, null);
        // An XML document changes nothing, but the same closing message is shown as after a
        // completed run.
        if (documentInDatabase.DocumentType == BackwardsStorageDocumentType.XML)
        {
          if (!oto)
          {
            progressViewActions.CloseViewProgress(ViewProgressTaskIDs.FixingCylinderExternalIDs);
            MessageDialogManager.ShowInformation(LanguageManager[1389656]);
          }
        }
        else
        {
          List<Cylinder> systemCylinders = cylindersService.GetCylindersBySystem(ProgramContext.Current.System.CurrentSystem.ID).ToList<Cylinder>();
          List<string> barCodes = new List<string>();
          List<string> idCenters = new List<string>();
          List<string> cylinderIDsInSoftware = new List<string>();
          List<string> positions = new List<string>();
          List<string> externalIDs = new List<string>();
          List<string> masterKeyDefinitionIDs = new List<string>();
          // Rows come from the document's own items when its last document is empty or XML, and
          // otherwise from the last document. IDCenter is read only for the ELS and A2B types, and
          // IDMasterKeyDefinition only for A2B, so for other types those lists stay empty.
          if (documentInDatabase.IsLastDocumentEmpty() || documentInDatabase.LastDocumentType == BackwardsStorageDocumentType.XML)
          {
            barCodes = documentInDatabase.GetItemsField<string>("BarCode");
            cylinderIDsInSoftware = documentInDatabase.GetItemsField<string>("CylinderIDInSoftware");
            positions = documentInDatabase.GetItemsField<string>("Position");
            externalIDs = documentInDatabase.GetItemsField<string>("ExternalID");
            if (documentInDatabase.DocumentType == BackwardsStorageDocumentType.ELS)
              idCenters = documentInDatabase.GetItemsField<string>("IDCenter");
            if (documentInDatabase.DocumentType == BackwardsStorageDocumentType.A2B)
            {
              idCenters = documentInDatabase.GetItemsField<string>("IDCenter");
              masterKeyDefinitionIDs = documentInDatabase.GetItemsField<string>("IDMasterKeyDefinition");
            }
          }
          else
          {
            barCodes = documentInDatabase.LastGetItemsField<string>("BarCode");
            cylinderIDsInSoftware = documentInDatabase.LastGetItemsField<string>("CylinderIDInSoftware");
            positions = documentInDatabase.LastGetItemsField<string>("Position");
            externalIDs = documentInDatabase.LastGetItemsField<string>("ExternalID");
            if (documentInDatabase.LastDocumentType == BackwardsStorageDocumentType.ELS)
              idCenters = documentInDatabase.LastGetItemsField<string>("IDCenter");
            if (documentInDatabase.LastDocumentType == BackwardsStorageDocumentType.A2B)
            {
              idCenters = documentInDatabase.LastGetItemsField<string>("IDCenter");
              masterKeyDefinitionIDs = documentInDatabase.LastGetItemsField<string>("IDMasterKeyDefinition");
            }
          }
          // Holds the latest match across iterations; a skipped row leaves it unchanged, and Find
          // yields null when nothing matches.
          Cylinder cylinder = new Cylinder();
          bool allRowsHaveBarCode = false;
          // True also for an empty list, in which case the loop below does nothing.
          if (barCodes.FindAll(x => x != "").Count<string>() == barCodes.Count)
            allRowsHaveBarCode = true;
          // A field is used only if this row's value is non-empty and at most one row in the whole
          // list has a non-empty value for it; the count runs over all rows, not over equal
          // values. With barcodes on every row, CylinderIDInSoftware against Marking is tried
          // first, then position, and otherwise the row is skipped. Without barcodes on every row,
          // barcode against AltMarking, then position, then external ID are tried in that order.
          for (int index = 0; index < barCodes.Count; ++index)
          {
            if (allRowsHaveBarCode)
            {
              if (cylinderIDsInSoftware[index] != "" && cylinderIDsInSoftware.Where<string>(x => x != "").Count<string>() <= 1)
              {
                cylinder = systemCylinders.Find(x => x.Marking == cylinderIDsInSoftware[index]);
              }
              else
              {
                if (!(positions[index] != "") || positions.Where<string>(x => x != "").Count<string>() > 1)
                  continue;
                // Positions are compared as text, so the cylinder's integer position is turned
                // into a string first.
                cylinder = systemCylinders.Find(x => x.Position.ToString() == positions[index]);
              }
            }
            else if (barCodes[index] != "" && barCodes.Where<string>(x => x != "").Count<string>() <= 1)
              cylinder = systemCylinders.Find(x => x.AltMarking == barCodes[index]);
            else if (positions[index] != "" && positions.Where<string>(x => x != "").Count<string>() <= 1)
            {
              cylinder = systemCylinders.Find(x => x.Position.ToString() == positions[index]);
            }
            else
            {
              if (!(externalIDs[index] != "") || externalIDs.Where<string>(x => x != "").Count<string>() > 1)
                continue;
              cylinder = systemCylinders.Find(x => x.IDExternal == externalIDs[index]);
            }
            if (cylinder != null)
            {
              matchedIDCenters.Add(idCenters[index]);
              // The suffix is added only when master key definitions are present and this row's
              // value is neither null nor -1. It counts earlier matches with the same IDCenter:
              // rows matched with centers C1, C1 and C2 get C1_0, C1_1 and C2_0. Otherwise the ID
              // is the bare IDCenter.
              if (masterKeyDefinitionIDs.Count > 0 && masterKeyDefinitionIDs[index] != null)
              {
                if (!masterKeyDefinitionIDs[index].Equals("-1"))
                  cylinder.IDExternal = idCenters[index] + "_" + (matchedIDCenters.FindAll(y => y == idCenters[index]).Count - 1).ToString();
                else
                  cylinder.IDExternal = idCenters[index];
              }
              else
                cylinder.IDExternal = idCenters[index];
              // Each matched row is saved on its own, with no transaction around the loop.
              cylindersTransceiver.UpdateCylinderExternalID(cylinder);
            }
          }
          if (!oto)
          {
            progressViewActions.CloseViewProgress(ViewProgressTaskIDs.FixingCylinderExternalIDs);
            MessageDialogManager.ShowInformation(LanguageManager[1389656]);
          }
        }
      }
      catch (Exception ex)
      {
        LogManager.LogException(ex);
        if (!oto)
          progressViewActions.ThrowProgressException(ViewProgressTaskIDs.FixingCylinderExternalIDs, ex);
      }
    }
    /// <summary>
    /// Decides whether a key may work on a cylinder. Master keys always pass. For other keys, the
    /// authentication's key access table is looked up by the cylinder's AccessesIndex and the given
    /// side, and only CKeyOFF refuses, showing a message unless ignorepopup is set.
    /// </summary>
    private bool CheckCKeyAccess(CKey ckey, Cylinder cylinder, LockchartAccessSide kpChangeAccesses, bool ignorepopup)
    {
      if (ckey.Type == ElvoTor.Types.CKeys.CKeyType.Master)
        return true;
      if (ProgramContext.Current.Authentication.CKeyAccesses.GetAccess(cylinder.AccessesIndex, kpChangeAccesses) == ElvoTor.Types.Accesses.AccessType.CKeyOFF)
      {
        if (!ignorepopup)
          MessageDialogManager.ShowInformation(LanguageManager[75357]);
        return false;
      }
      return true;
    }
    /// <summary>
    /// Checks a cylinder's list sizes against a door cylinder. A checked side fails if the
    /// cylinder's LOAK current size exceeds the door cylinder's LOAK maximum, or if its LOUK
    /// current size exceeds a LOUK maximum read from the cylinder itself, not from the door
    /// cylinder. EE checks sides A and B against the same sides, and types not named in the switch
    /// return true.
    /// </summary>
    private bool isCompatible(Cylinder cylinder, Cylinder doorCylinder)
    {
      if (cylinder.Type == ElvoTor.Types.Cylinders.CylinderType.EE)
      {
        if (cylinder.ListSizesA.LOAKCurrentSize > doorCylinder.ListSizesA.LOAKMaxSize)
          return false;
        if (cylinder.ListSizesA.LOUKCurrentSize > cylinder.ListSizesA.LOUKMaxSize)
          return false;
        if (cylinder.ListSizesB.LOAKCurrentSize > doorCylinder.ListSizesB.LOAKMaxSize)
          return false;
        if (cylinder.ListSizesB.LOUKCurrentSize > cylinder.ListSizesB.LOUKMaxSize)
          return false;
      }
      else
      {
        switch (cylinder.Type)
        {
          case ElvoTor.Types.Cylinders.CylinderType.EM:
          case ElvoTor.Types.Cylinders.CylinderType.E_:
            // An EM or E_ cylinder uses its side A. It is compared with the door's side A when the
            // door is EM or E_, and with side B otherwise, in which case the LOUK limit is also
            // taken from the cylinder's own side B.
            if (doorCylinder.Type == ElvoTor.Types.Cylinders.CylinderType.EM || doorCylinder.Type == ElvoTor.Types.Cylinders.CylinderType.E_)
            {
              if (cylinder.ListSizesA.LOAKCurrentSize > doorCylinder.ListSizesA.LOAKMaxSize)
                return false;
              if (cylinder.ListSizesA.LOUKCurrentSize > cylinder.ListSizesA.LOUKMaxSize)
                return false;
              break;
            }
            if (cylinder.ListSizesA.LOAKCurrentSize > doorCylinder.ListSizesB.LOAKMaxSize)
              return false;
            if (cylinder.ListSizesA.LOUKCurrentSize > cylinder.ListSizesB.LOUKMaxSize)
              return false;
            break;
          case ElvoTor.Types.Cylinders.CylinderType.ME:
          case ElvoTor.Types.Cylinders.CylinderType._E:
            // ME and _E mirror this with side B, falling back to the door's side A and the
            // cylinder's own side A limit for other door types.
            if (doorCylinder.Type == ElvoTor.Types.Cylinders.CylinderType._E || doorCylinder.Type == ElvoTor.Types.Cylinders.CylinderType.ME)
            {
              if (cylinder.ListSizesB.LOAKCurrentSize > doorCylinder.ListSizesB.LOAKMaxSize)
                return false;
              if (cylinder.ListSizesB.LOUKCurrentSize > cylinder.ListSizesB.LOUKMaxSize)
                return false;
              break;
            }
            if (cylinder.ListSizesB.LOAKCurrentSize > doorCylinder.ListSizesA.LOAKMaxSize)
              return false;
            if (cylinder.ListSizesB.LOUKCurrentSize > cylinder.ListSizesA.LOUKMaxSize)
              return false;
            break;
        }
      }
      return true;
    }
  }
}
