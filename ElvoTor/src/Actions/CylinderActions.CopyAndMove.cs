/*
 * Copies authorizations between cylinders and moves cylinders and cylinder groups up or down one
 * place in a system's list. Copying first checks that the authenticated key has A- or B-side
 * access. It then opens a selection dialog and reads the chosen target from the parameter manager.
 * The copy itself runs inside a progress view. Each move opens a transaction scope and reloads
 * positions from the services. It parks one entry far outside the normal range, shifts the others
 * into the freed slots, then drops the parked entry into the slot left over. When showAll is false
 * and the entry passed over is Lost or Broken, the move repeats so the entry also passes it.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Managers;
using ElvoTor.Parameters.Cylinders;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Cylinders;
using ElvoTor.Types.Lockchart;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Views.Cylinders;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Reflection;
using System.Transactions;
using System.Windows;

namespace ElvoTor.Actions
{
   public partial class CylinderActions : ActionsBase, ICylinderActions
   {
      public void CopyCylinderAuthorizations(Cylinder cylinder)
      {
         // Side B is checked only when side A fails, so the message appears only for a key that
         // has neither side.
         if (!CheckCKeyAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.A, true))
         {
            if (!CheckCKeyAccess(ProgramContext.Current.Authentication.AuthenticatedCKey, cylinder, LockchartAccessSide.B, true))
            {
               MessageDialogManager.ShowInformation(LanguageManager[LanguageSupport.ID.Please_log_in_or_import_a_key_with_access_to_the_A_or_B_side]);
               return;
            }
         }

         // Registers the source cylinder as a setup parameter before the selection dialog opens.
         ParameterManager.AddParameter(new CylinderCopyAuthorizationSetupParameter(cylinder));
         var copyAuthorizationListView = ViewManager.ShowViewDialog<ViewSelectCylinderCopyAuthorizationList>(A.cf307839f74d29e44295ef1d31e5aee88.c45007e800a0fd57640906eef20e5f5c3(1326788));
         
         // If no selected parameter exists once the dialog closes, nothing was chosen, so the
         // method returns without showing the progress view or copying.
         if (!ParameterManager.ExistsParameter<CylinderCopyAuthorizationSelectedParameter>())
         {
            return;
         }

         var selectedCylinder = ParameterManager.GetParameter<CylinderCopyAuthorizationSelectedParameter>();

         var progressViewActions = Utils.DependencyInjection.ServiceLocator.Current.GetService<IProgressViewActions>();

         try
         {

            // The callback does the work through the overload that takes both the source and the
            // chosen target cylinder, so any failure surfaces from this call.
            progressViewActions.ShowProgressView(
               ViewProgressTaskIDs.CopyCylinderAuthorizations,
               LanguageManager[LanguageSupport.ID.Copying],
               false,
               LanguageManager[LanguageSupport.ID.Please_wait_while_the_cylinder_authorizations_are_copied],
               () =>
               {
                  CopyCylinderAuthorizations(cylinder, selectedCylinder.Cylinder);
               }, true);
         }
         catch (TargetInvocationException ex)
         {
            // A TargetInvocationException wraps the exception thrown by an invoked method, so the
            // inner exception is logged because it holds the real cause; any other exception is
            // logged as it is.
            LogManager.LogException(ex.InnerException);
            MessageDialogManager.ShowError(LanguageManager[LanguageSupport.ID.Unable_to_copy_cylinder_authorizations_See_log_for_details]);
         }
         catch (Exception ex)
         {
            LogManager.LogException(ex);
            MessageDialogManager.ShowError(LanguageManager[LanguageSupport.ID.Unable_to_copy_cylinder_authorizations_See_log_for_details]);
         }
      }

      /// <summary>
      /// Moves a cylinder one slot down in one of three ways: it swaps with the next cylinder of
      /// its own group, swaps with a following standalone cylinder, or jumps over a whole group
      /// that starts right below it.
      /// </summary>
      public void MoveCylinderDown(CylinderListItemAdapter cylinderAdapter, bool showAll)
      {
         var cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
         var cylinderGroupService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

         using (var scope = DatabaseManager.GenerateTransactionScope())
         {
            // Sorting by position makes the neighbour simply the next index. The cylinder is
            // reloaded by ID, so a recursive call sees the position the previous pass saved.
            var cylinders = cylinderService.GetCylindersBySystem(cylinderAdapter.IDSystem).OrderBy(x => x.Position).ToList();
            var cylinderListItemCylinderAdapterUnderlying = cylinderService.GetCylinderByID(cylinderAdapter.IDSystem, cylinderAdapter.ID.ID);

            var listCylinderListItems = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(cylinderAdapter.IDSystem);

            // A nonzero group ID means the cylinder sits inside a group, where it can only trade
            // places with the next cylinder in position order.
            if (cylinderListItemCylinderAdapterUnderlying.IDCylinderGroup != 0)
            {
               // The cylinder must not be last in the sorted list, or this index runs past the
               // end.
               var overlappingCylinder = cylinders[cylinders.IndexOf(cylinderListItemCylinderAdapterUnderlying) + 1];
               var cylinderGroup = cylinderGroupService.GetCylinderGroupByID(cylinderListItemCylinderAdapterUnderlying.IDSystem, cylinderListItemCylinderAdapterUnderlying.IDCylinderGroup);
               // Parking: a cylinder at 5 goes to -999995, the neighbour at 6 drops to 5, then the
               // parked cylinder takes 6. The two cylinders never share a slot in between.
               cylinderListItemCylinderAdapterUnderlying.Position -= 1000000;
               cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

               overlappingCylinder.Position--;
               cylinderService.UpdateCylinder(overlappingCylinder);

               cylinderListItemCylinderAdapterUnderlying.Position = overlappingCylinder.Position + 1;
               cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

               if (!showAll)
               {
                  // With a group at 10 holding 3 cylinders (11 to 13), landing on 12 is still
                  // below 13, so another pass is possible; landing on 13 ends the moves.
                  if (cylinderListItemCylinderAdapterUnderlying.Position < cylinderGroup.Position + cylinderGroup.CylinderQty)
                  {
                     if (overlappingCylinder.Status == CylinderStatus.Lost || overlappingCylinder.Status == CylinderStatus.Broken)
                     {
                        MoveCylinderDown(cylinderAdapter, showAll);
                     }
                  }
               }
            }
            else
            {

               // This branch takes the swap path only when the list item right below is not a
               // group header and the next cylinder by position has no group. Otherwise a group
               // starts right below.
               if (!listCylinderListItems.Find(x => x.Position == cylinderAdapter.Position + 1).Type.Equals(CylinderListItemTypeType.G) &&
                 cylinders[cylinders.IndexOf(cylinderListItemCylinderAdapterUnderlying) + 1].IDCylinderGroup == 0)
               {
                  //this cylinder is the overlapping cylinder
                  var movingCylinder = (listCylinderListItems.Find(x => x.Position == cylinderAdapter.Position + 1) as CylinderListItemCylinderAdapter).UnderlyingCylinder;

                  // The same parking trick as the grouped case keeps the two positions from
                  // overlapping while the neighbour moves up.
                  cylinderListItemCylinderAdapterUnderlying.Position -= 1000000;
                  cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

                  movingCylinder.Position--;
                  cylinderService.UpdateCylinder(movingCylinder);

                  cylinderListItemCylinderAdapterUnderlying.Position = movingCylinder.Position + 1;
                  cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

                  // Position < Count stops the repeat before the cylinder reaches the last list
                  // slot.
                  if (!showAll && cylinderListItemCylinderAdapterUnderlying.Position < listCylinderListItems.Count)
                  {
                     if (movingCylinder.Status == CylinderStatus.Lost ||
                        movingCylinder.Status == CylinderStatus.Broken)
                     {
                        MoveCylinderDown(cylinderAdapter, showAll);
                     }
                  }
               }
               else
               {
                  //this cylinder is with a cylinder group
                  var cylinderGroup = (listCylinderListItems.Find(x => x.Position == cylinderAdapter.Position + 1) as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;

                  //move current cylinder out of the way
                  cylinderListItemCylinderAdapterUnderlying.Position -= 1000000;
                  cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

                  // Ascending order matters: each group cylinder moves into the slot just vacated
                  // above it, starting from the slot the group header has just left.
                  var cylindersToMove = cylinderService.GetCylindersByCylinderGroup(cylinderGroup).OrderBy(x => x.Position).ToList();

                  //move group down
                  cylinderGroup.Position--;
                  cylinderGroupService.UpdateCylinderGroup(cylinderGroup);

                  foreach (var cylinder in cylindersToMove)
                  {
                     //move each cylinder in group down
                     cylinder.Position--;
                     cylinderService.UpdateCylinder(cylinder);
                  }

                  //bring original cylinder down to original position as group is where it was now
                  cylinderListItemCylinderAdapterUnderlying.Position = cylinderGroup.Position + cylinderGroup.CylinderQty + 1;
                  // Example: a cylinder at 4 above a group at 5 holding 2 cylinders (6, 7) ends
                  // with the group at 4, its cylinders at 5 and 6, and the cylinder at 4 + 2 + 1 =
                  // 7.
                  cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);
               }
            }

            // Complete runs only after every update has succeeded. An exception before it leaves
            // the using block without completing the scope, so the parked positions are not kept.
            scope.Complete();
         }
      }

      /// <summary>
      /// Mirror of MoveCylinderDown. It swaps with the previous cylinder of its own group, swaps
      /// with a standalone cylinder above, or jumps over the group whose last cylinder sits
      /// directly above.
      /// </summary>
      public void MoveCylinderUp(CylinderListItemAdapter cylinderAdapter, bool showAll)
      {
         var cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
         var cylinderGroupService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

         using (var scope = DatabaseManager.GenerateTransactionScope())
         {
            var cylinders = cylinderService.GetCylindersBySystem(cylinderAdapter.IDSystem).OrderBy(x => x.Position).ToList();
            var cylinderListItemCylinderAdapterUnderlying = cylinderService.GetCylinderByID(cylinderAdapter.IDSystem, cylinderAdapter.ID.ID);

            var listCylinderListItems = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(cylinderAdapter.IDSystem);

            if (cylinderListItemCylinderAdapterUnderlying.IDCylinderGroup != 0)
            {
               // The cylinder must not be first in the sorted list, or this index is -1.
               var overlappingCylinder = cylinders[cylinders.IndexOf(cylinderListItemCylinderAdapterUnderlying) - 1];
               var cylinderGroup = cylinderGroupService.GetCylinderGroupByID(cylinderListItemCylinderAdapterUnderlying.IDSystem, cylinderListItemCylinderAdapterUnderlying.IDCylinderGroup);

               // Example: a cylinder at 7 is parked, the neighbour at 6 rises to 7, then the
               // cylinder takes 6.
               cylinderListItemCylinderAdapterUnderlying.Position -= 1000000;
               cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

               overlappingCylinder.Position++;
               cylinderService.UpdateCylinder(overlappingCylinder);

               cylinderListItemCylinderAdapterUnderlying.Position = overlappingCylinder.Position - 1;
               cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

               if (!showAll)
               {
                  // With a group at 10, slot 11 is the first one inside it, so the repeat happens
                  // only while the cylinder is still below 11.
                  if (cylinderListItemCylinderAdapterUnderlying.Position > cylinderGroup.Position + 1)
                  {
                     if (overlappingCylinder.Status == CylinderStatus.Lost || overlappingCylinder.Status == CylinderStatus.Broken)
                     {
                        MoveCylinderUp(cylinderAdapter, showAll);
                     }
                  }
               }
            }
            else
            {
               // The swap path needs a non-group item directly above and an ungrouped previous
               // cylinder. Otherwise the cylinder sits right under a group.
               if (!listCylinderListItems.Find(x => x.Position == cylinderAdapter.Position - 1).Type.Equals(CylinderListItemTypeType.G) &&
                  cylinders[cylinders.IndexOf(cylinderListItemCylinderAdapterUnderlying) - 1].IDCylinderGroup == 0)
               {
                  //this cylinder is the overlapping cylinder
                  var movingCylinder = (listCylinderListItems.Find(x => x.Position == cylinderAdapter.Position - 1) as CylinderListItemCylinderAdapter).UnderlyingCylinder;

                  cylinderListItemCylinderAdapterUnderlying.Position -= 1000000;
                  cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

                  movingCylinder.Position++;
                  cylinderService.UpdateCylinder(movingCylinder);

                  cylinderListItemCylinderAdapterUnderlying.Position = movingCylinder.Position - 1;
                  cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

                  // Position > 1 stops the repeat at the top of the list.
                  if (!showAll && cylinderListItemCylinderAdapterUnderlying.Position > 1)
                  {
                     if (movingCylinder.Status == CylinderStatus.Lost ||
                        movingCylinder.Status == CylinderStatus.Broken)
                     {
                        MoveCylinderUp(cylinderAdapter, showAll);
                     }
                  }
               }
               else
               {
                  //this cylinder is with a cylinder group

                  //move current cylinder out of the way
                  cylinderListItemCylinderAdapterUnderlying.Position -= 1000000;
                  cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);

                  // The parked position has 1000000 added back to recover the original slot. A
                  // group at 3 holding 2 cylinders ends at 3 + 2 + 1 = 6, so it matches a cylinder
                  // that was at 6.
                  var cylinderGroup = listCylinderListItems.Find(x => x is CylinderListItemCylinderGroupAdapter &&
                     (x as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup.Position +
                     (x as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup.CylinderQty + 1 ==
                     cylinderListItemCylinderAdapterUnderlying.Position + 1000000)
                     as CylinderListItemCylinderGroupAdapter;

                  // Descending order moves the lowest group cylinder first into the cylinder's
                  // freed slot, and each next one into the slot just vacated.
                  var cylindersToMove = cylinderService.GetCylindersByCylinderGroup(cylinderGroup.UnderlyingCylinderGroup).OrderByDescending(x => x.Position).ToList();

                  //move group up
                  cylinderGroup.UnderlyingCylinderGroup.Position++;
                  cylinderGroupService.UpdateCylinderGroup(cylinderGroup.UnderlyingCylinderGroup);

                  foreach (var cylinder in cylindersToMove)
                  {
                     //move each cylinder in group up
                     cylinder.Position++;
                     cylinderService.UpdateCylinder(cylinder);
                  }

                  //bring original cylinder up to original position as group is where it was now
                  cylinderListItemCylinderAdapterUnderlying.Position = cylinderGroup.UnderlyingCylinderGroup.Position - 1;
                  // In that example the group moves to 4 with cylinders 5 and 6, and the cylinder
                  // lands at 4 - 1 = 3.
                  cylinderService.UpdateCylinder(cylinderListItemCylinderAdapterUnderlying);
               }
            }

            scope.Complete();
         }
      }

      /// <summary>
      /// Moves a whole group up. If another group ends directly above, the two groups trade places.
      /// Otherwise the group jumps over the single cylinder above it, and that cylinder goes to the
      /// slot after the group's last cylinder.
      /// </summary>
      public void MoveGroupUp(CylinderListItemAdapter cylinderGroupAdapter, bool showAll)
      {
         using (var scope = DatabaseManager.GenerateTransactionScope())
         {
            var cyliderService = ServiceLocator.Current.GetService<ICylindersService>();
            var cylindersergroupService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
            // The same cylinder instances are shifted in several passes below, so each pass builds
            // on the position the previous one set.
            var allCylinders = cyliderService.GetCylindersBySystem(cylinderGroupAdapter.IDSystem);
            var allListItems = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(cylinderGroupAdapter.IDSystem);
            var allCylinderGroups = cylindersergroupService.GetCylinderGroupsBySystem(cylinderGroupAdapter.IDSystem);
            var cylinderGroup = cylindersergroupService.GetCylinderGroupByID(cylinderGroupAdapter.IDSystem, cylinderGroupAdapter.ID.ID);
            var allCylindersInCylinderGroup = cyliderService.GetCylindersByCylinderGroup(cylinderGroup).OrderBy(c => c.Position).ToList();

            CylinderGroup abovingGroup = null;
            foreach (var item in allListItems)
            {
               if (item.Type == CylinderListItemTypeType.G)
               {
                  // A group item matches when its header position plus its cylinder count equals
                  // the slot just above this group's header, so its last cylinder is directly
                  // above.
                  if (item.Position + (item as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup.CylinderQty == cylinderGroup.Position - 1)
                  {
                     abovingGroup = (item as CylinderListItemCylinderGroupAdapter).UnderlyingCylinderGroup;
                     break;
                  }
               }
            }

            //if group is above another group, handle
            if (abovingGroup != null)
            {
               //move aboving group and group out of the way
               abovingGroup.Position -= 10000000;
               cylindersergroupService.UpdateCylinderGroup(abovingGroup);

               // The cylinders of the upper group are parked with the same offset, so that group
               // keeps its internal spacing.
               foreach (var cylinder in allCylinders)
               {
                  if (cylinder.IDCylinderGroup == abovingGroup.ID)
                  {
                     cylinder.Position -= 10000000;
                     cyliderService.UpdateCylinder(cylinder);
                  }
               }

               // Example: an upper group at 2 holding 2 cylinders (3, 4) and this group at 5
               // holding 1 (6). This group moves up by 3, to 2 with its cylinder at 3.
               cylinderGroup.Position -= abovingGroup.CylinderQty + 1;
               cylindersergroupService.UpdateCylinderGroup(cylinderGroup);

               foreach (var cylinder in allCylinders)
               {
                  if (cylinder.IDCylinderGroup == cylinderGroup.ID)
                  {
                     cylinder.Position -= abovingGroup.CylinderQty + 1;
                     cyliderService.UpdateCylinder(cylinder);
                  }
               }

               //move abovingg group down and group up because new space is present
               abovingGroup.Position += 10000000;
               // Undoing the park and adding this group's size plus one puts the upper group at 2
               // + 2 = 4 in the example, with its cylinders at 5 and 6.
               abovingGroup.Position += cylinderGroup.CylinderQty + 1;
               cylindersergroupService.UpdateCylinderGroup(abovingGroup);

               foreach (var cylinder in allCylinders)
               {
                  if (cylinder.IDCylinderGroup == abovingGroup.ID)
                  {
                     cylinder.Position += 10000000;
                     cylinder.Position += cylinderGroup.CylinderQty + 1;
                     cyliderService.UpdateCylinder(cylinder);
                  }
               }
            }
            else
            {
               // Without a group above, the item directly above the header is taken to be a
               // cylinder. If it were not, the cast would yield null.
               var cylinderAboveGroup = (allListItems.Find(x => x.Position == cylinderGroup.Position - 1) as CylinderListItemCylinderAdapter).UnderlyingCylinder;

               var allCylindersAboveGroup = allCylindersInCylinderGroup.OrderByDescending(c => c.Position).ToList();

               //move the cylinder aboving the group to a safe place
               cylinderAboveGroup.Position -= 10000000;
               // The cylinder above is parked so the group header can take its slot.
               cyliderService.UpdateCylinder(cylinderAboveGroup);

               //move group up
               cylinderGroup.Position--;
               cylindersergroupService.UpdateCylinderGroup(cylinderGroup);

               // Ascending order lets each group cylinder step into the slot just freed above it.
               foreach (var cylinder in allCylindersInCylinderGroup)
               {
                  if (cylinder.IDCylinderGroup == cylinderGroup.ID)
                  {
                     cylinder.Position--;
                     cyliderService.UpdateCylinder(cylinder);
                  }
               }

               //bring cylinder up because new space in on top of group now
               cylinderAboveGroup.Position = cylinderGroup.Position + cylinderGroup.CylinderQty + 1;
               // Example: a cylinder at 4 above a group at 5 holding 2 (6, 7) ends at 7, after the
               // group's cylinders at 5 and 6.
               cyliderService.UpdateCylinder(cylinderAboveGroup);

               if (!showAll)
               {
                  // Each repeat reloads the group by ID, so it starts from the saved position. The
                  // check above stops it at the first slot.
                  if (cylinderGroup.Position > 1)
                  {
                     if (cylinderAboveGroup.Status == CylinderStatus.Lost || cylinderAboveGroup.Status == CylinderStatus.Broken)
                     {
                        MoveGroupUp(cylinderGroupAdapter, showAll);
                     }
                  }
               }
            }
            // Completing here, after any repeated moves, keeps the whole group move atomic.
            scope.Complete();
         }
      }
   }
}
