/*
 * Moves one cylinder out of its old cylinder group and/or into a new one within a system.
 * Cylinders and cylinder groups share one position sequence, so the method renumbers both in
 * memory, adjusts the group cylinder counts, and collects every changed entity into lists that are
 * then written back. Next it rewrites the access entries that belong to the affected groups. All
 * database work runs inside one transaction. After the commit, the cached cylinder lists are reset
 * and the progress view is closed, and any exception is handed to the progress view instead of
 * propagating.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.CKeys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Windows;
using Telerik.Windows.Controls;

namespace ElvoTor.Actions
{
    public partial class CylinderActions : Base.ActionsBase, ICylinderActions
    {
        /// <summary>
        /// Either group may be null: old only detaches the cylinder, new only attaches it, and both
        /// moves it from one group to the other. The old-group branch always runs before the
        /// new-group branch. The cylinder's ID must appear in the system's cylinder list; otherwise
        /// the indexed lookups throw and the error lands in the catch below.
        /// </summary>
        private void UpdateCylinderGroup(Cylinder cylinder, CylinderGroup newCylinderGroup, CylinderGroup oldCylinderGroup, bool isCylinder)
        {
            try
            {
                // Prepare
                var cylindersService = ServiceLocator.Current.GetService<ICylindersService>();
                var cylinderGroupsService = ServiceLocator.Current.GetService<ICylinderGroupsService>();

                int oldPosition = cylinder.CloneEntity().Position;

                // Transaction Process
                using (TransactionScope transactionScope = DatabaseManager.GenerateTransactionScope())
                {
                    // List of Cylinders and CylinderGroups which will be moved to handle with Position
                    var listCylinder = new List<Cylinder>();
                    // Collects every cylinder and group whose position or count changed. The ID
                    // checks before each Add keep an entity from being listed twice, so each one
                    // is written once even when several loops touch it.
                    var listCylinderGroup = new List<CylinderGroup>();

                    // Cylinders/CylinderGroups ordered by Position
                    var cylinders = cylindersService.GetCylindersBySystem(cylinder.IDSystem).OrderBy(c => c.Position).ToList();
                    var cylinderGroups = cylinderGroupsService.GetCylinderGroupsBySystem(cylinder.IDSystem);

                    // Update positions and quantity
                    if (oldCylinderGroup != null)                                                                   // If old cylinder group was used, decrease position
                    {
                        // Detaches the cylinder from its group. When a new group is also given,
                        // this value is overwritten in the next branch.
                        cylinder.IDCylinderGroup = 0;

                        // Closes the gap the cylinder leaves behind. Every other cylinder after
                        // its current position moves up by one; for example, a cylinder at 5 with
                        // others at 6 and 7 leaves them at 5 and 6. The ID check skips the loaded
                        // entry for the moved cylinder itself.
                        for (int i = 0; i < cylinders.Count; i++)
                        {
                            if (cylinders[i].ID != cylinder.ID)
                                if (cylinders[i].Position > cylinder.Position)                                          // Cylinders with greater position
                                {
                                    cylinders[i].Position--;                                                            // Reduce position by 1
                                    if (!listCylinder.Any(cy => cy.ID == cylinders[i].ID))
                                        listCylinder.Add(cylinders[i]);
                                }
                        }

                        // Groups share the same position sequence, so any group after the vacated
                        // slot shifts down by one in the same way.
                        for (int i = 0; i < cylinderGroups.Count; i++)
                        {
                            if (cylinderGroups[i].Position > cylinder.Position)                                     // CylinderGruops with greater position
                            {
                                cylinderGroups[i].Position--;                                                       // Reduce position by 1
                                if (!listCylinderGroup.Any(cg => cg.ID == cylinderGroups[i].ID))
                                    listCylinderGroup.Add(cylinderGroups[i]);
                             }
                        }

                        // Parks the cylinder after every cylinder and group in the system. For
                        // example, with 8 cylinders and 2 groups its position becomes 10.
                        cylinder.Position = cylinders.Count + cylinderGroups.Count;                                     // New position; is at the end

                        // Adds the entry from the loaded list that matches the cylinder's ID, not
                        // the passed object. This is the indexed lookup that throws when the ID is
                        // absent.
                        if (!listCylinder.Any(cy => cy.ID == cylinder.ID))                                              // Refresh moved cylinder
                            listCylinder.Add(cylinders.Where(c => c.ID == cylinder.ID).ToList()[0]);

                        // This in-memory count is checked again further down to decide whether the
                        // old group's access entries are cleared.
                        oldCylinderGroup.CylinderQty--;                                                                 // Update quantity in old CylinderGroup

                        if (!listCylinderGroup.Any(cg => cg.ID == oldCylinderGroup.ID))                                 // Refresh moved cylinder group
                            listCylinderGroup.Add(oldCylinderGroup);
                    }

                    // In a move between groups, the gap-closing loops below compare against the
                    // end position just assigned. That position is the largest in the system, so
                    // few or no entities shift again here.
                    if (newCylinderGroup != null)                                                                       // If new cylinder group is used, increase position
                    {
                        cylinder.IDCylinderGroup = newCylinderGroup.ID;

                        for (int i = 0; i < cylinders.Count; i++)
                        {
                            if (cylinders[i].ID != cylinder.ID)
                                if (cylinders[i].Position > cylinder.Position)                                          // Cylinders with greater position
                                {
                                    cylinders[i].Position--;                                                            // Reduce position by 1
                                    if (!listCylinder.Any(cy => cy.ID == cylinders[i].ID))
                                        listCylinder.Add(cylinders[i]);
                                }
                        }

                        for (int i = 0; i < cylinderGroups.Count; i++)
                        {
                            if (cylinderGroups[i].Position > cylinder.Position)                                     // CylinderGruops with greater position
                            {
                                cylinderGroups[i].Position--;                                                       // Reduce position by 1
                                if (!listCylinderGroup.Any(cg => cg.ID == cylinderGroups[i].ID))
                                    listCylinderGroup.Add(cylinderGroups[i]);
                            }
                        }

                        // Places the cylinder right after the new group's last member. For
                        // example, a group at position 3 holding 2 cylinders (at 4 and 5) puts the
                        // cylinder at 3 + 2 + 1 = 6.
                        cylinder.Position = newCylinderGroup.Position + newCylinderGroup.CylinderQty + 1;               // New position; is at the end of the last selected cylindergroup

                        // Opens a slot at the new position. Every other cylinder at or after it
                        // moves down by one, so a cylinder already at 6 goes to 7.
                        for (int i = 0; i < cylinders.Count; i++)
                        {
                            if (cylinders[i].ID == cylinder.ID)                                                         // Refresh moved cylinder, has no specific order in cylinders list
                            {
                                // Copies the new position onto the loaded entry with the same ID,
                                // so the object that gets saved carries the position set on the
                                // passed cylinder.
                                cylinders[i].Position = cylinder.Position;
                                if (!listCylinder.Any(c => c.ID == cylinders[i].ID))
                                    listCylinder.Add(cylinders[i]);
                            }
                            else if (cylinders[i].Position >= cylinder.Position)                                        // Refresh other cylinders affected from new position
                            {
                                cylinders[i].Position++;
                                if (!listCylinder.Any(c => c.ID == cylinders[i].ID))
                                    listCylinder.Add(cylinders[i]);
                            }
                        }

                        // Groups at or after the new position also move down by one, so the
                        // sequence stays free of duplicates.
                        for (int i = 0; i < cylinderGroups.Count; i++)                                                  // Refresh cylindergroups affected from new position
                        {
                            if (cylinderGroups[i].Position >= cylinder.Position)
                            {
                                cylinderGroups[i].Position++;
                                if (!listCylinderGroup.Any(cg => cg.ID == cylinderGroups[i].ID))
                                    listCylinderGroup.Add(cylinderGroups[i]);
                            }
                        }

                        // Counts the added member. Later placements into this group use this count
                        // to find the group's end.
                        newCylinderGroup.CylinderQty++;                                                                 // New cylinder group quantity +1
                        if (!listCylinderGroup.Any(cg => cg.ID == newCylinderGroup.ID))
                            listCylinderGroup.Add(newCylinderGroup);
                    }

                    // Sort
                    listCylinder.Sort((x, y) => x.CloneEntity().Position.CompareTo(y.CloneEntity().Position));

                    // Progress View
                    int currentProgressIndex = 0;
                        // The localized template is formatted with the current item number and the
                        // total count. Its text is refreshed on every write below.
                        string itemInformation = LanguageManager["IDS_UPDATE_CYLINDERS_PROGRESS_INFORMATION_R0_R1"];
                        var itemInformationFormatted = string.Format(itemInformation, currentProgressIndex, listCylinder.Count);
                        this.ProgressViewActions.SetProgressViewTextAndProgressBarData(
                            ViewProgressTaskIDs.UpdateCylinderGroup, itemInformationFormatted, 0,
                            listCylinder.Count,
                            currentProgressIndex);
                    // Called once, with the system and the smallest changed position, before the
                    // rows are updated one by one. It is skipped when nothing moved.
                    if (listCylinder.Count > 0)
                    {
                        cylindersService.MoveCylinderPositionsInDB(listCylinder[0].IDSystem, listCylinder[0].Position, 15000);
                    }
                    // For each cylinder, progress is reported first and then the row is written.
                    // This keeps the bar in step with the number of completed updates.
                    for (int cpt = 0; cpt < listCylinder.Count; cpt++)
                    {
                        currentProgressIndex++;
                        itemInformationFormatted = string.Format(itemInformation, currentProgressIndex, listCylinder.Count);
                        this.ProgressViewActions.SetProgressViewTextAndProgressBarData(
                            ViewProgressTaskIDs.UpdateCylinderGroup, itemInformationFormatted, 0,
                            listCylinder.Count,
                            currentProgressIndex);

                        cylindersService.UpdateCylinder(listCylinder[cpt]);
                    }
                    // Groups follow the same pattern as the cylinders: sort by position, one bulk
                    // position call from the smallest changed position, then a per-row update.
                    listCylinderGroup.Sort((x, y) => x.Position.CompareTo(y.Position));
                    if (listCylinderGroup.Count > 0)
                    {
                        cylinderGroupsService.MoveCylinderGroupPositionsInDB(listCylinderGroup[0].IDSystem, listCylinderGroup[0].Position, 15000);
                    }
                    for (int cpt = 0; cpt < listCylinderGroup.Count; cpt++)
                    {
                        cylinderGroupsService.UpdateCylinderGroup(listCylinderGroup[cpt]);
                    }

                    // Update Accesses is Cylinder/Cylindergroup have changed
                    var accessService = ServiceLocator.Current.GetService<IAccessesService>();

                    // A group ID of 0 skips the access rewrite for the new group, even though its
                    // position and count were already saved.
                    if (newCylinderGroup != null)
                    {
                        if (newCylinderGroup.ID != 0)
                        {
                            // Accesses are loaded for the system held in the program context, not
                            // for the cylinder's IDSystem.
                            var accessesSystemList = accessService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                            var accessCount = accessesSystemList.Count;
                            // Progress View
                            this.ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateCylinder,
                                LanguageManager["IDS_READ_CYLINDERS_PROGRESS_INFORMATION_PROGRAMMING_DEVICE_USERS"], string.Empty);

                            for (int accessIndex = 0; accessIndex < accessCount; accessIndex++)
                            {
                                Accesses access = accessesSystemList[accessIndex];

                                bool cylinderAccess = false;

                                Cylinder cylinderUsedInAccess = cylinder;
                                // An access counts as affected only when its entry at the moved
                                // cylinder's access index is non-empty. Accesses without such an
                                // entry are left untouched for the new group.
                                if (!access.GetAccess(cylinderUsedInAccess.AccessesIndex).IsEmpty())                // If access has access on changed cylinder
                                    cylinderAccess = true;

                                // Set SubMaster/Master if used
                                if (cylinderAccess)
                                {
                                    // The group entry mirrors the key's role. A master key gets
                                    // the master pair, a submaster gets the submaster pair, and a
                                    // normal key gets the normal pair. Any other key type, and any
                                    // access that is not tied to a key, gets the off value.
                                    if (access.ID.KeyType == AccessesKeyType.CKey) // If access is ckey
                                    {
                                        // The key is looked up by the access's key ID within the
                                        // new group's system so its type can be read.
                                        CKey ckey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(newCylinderGroup.IDSystem, access.ID.IDKey);
                                        if (ckey.Type == CKeyType.Master)                                       // If ckey is master key set master access
                                        {
                                            access.SetAccess(newCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.MasterCKeyON, AccessType.MasterCKeyON));
                                        }
                                        else if (ckey.Type == CKeyType.SubMaster)                               // If ckey is submaster key set submaster access
                                        {
                                            access.SetAccess(newCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.SubMasterCKeyON, AccessType.SubMasterCKeyON));
                                        }
                                        else if (ckey.Type == CKeyType.Normal)                                  // If ckey is normal key set normal access
                                        {
                                            access.SetAccess(newCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.NormalCKeyON, AccessType.NormalCKeyON));
                                        }
                                        else                                                                    // If security ckey, set normal user access
                                        {
                                            access.SetAccess(newCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.CKeyOFF));
                                        }
                                    }
                                    else                                                                        // If access has no ckey set normal user access
                                    {
                                        access.SetAccess(newCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.CKeyOFF));
                                    }

                                    // Only accesses whose group entry was set are written back.
                                    accessService.UpdateAccesses(access);
                                }
                            }
                        }
                    }

                    // For the old group, an access keeps a group entry when any cylinder still
                    // listed in that group has a non-empty entry in it. Otherwise the entry is
                    // cleared once the group is empty.
                    if (oldCylinderGroup != null)
                    {
                        if (oldCylinderGroup.ID != 0)
                        {
                            // Progress View
                            this.ProgressViewActions.SetProgressViewText(ViewProgressTaskIDs.UpdateCylinder,
                                LanguageManager["IDS_READ_CYLINDERS_PROGRESS_INFORMATION_PROGRAMMING_DEVICE_USERS"], string.Empty);

                            var accessesSystemList = accessService.GetAccessesBySystem(ProgramContext.Current.System.CurrentSystem.ID);

                            var accessCount = accessesSystemList.Count;
                            // This call fetches the old group's cylinders, not a number. The count
                            // used in the loop is taken on the next line.
                            var cylindersCountInCylinderGroup = cylindersService.GetCylindersByCylinderGroup(oldCylinderGroup);
                            var cylinderCountInCylinderGroup = cylindersCountInCylinderGroup.Count;

                            for (int accessIndex = 0; accessIndex < accessCount; accessIndex++)
                            {
                                Accesses access = accessesSystemList[accessIndex];

                                bool cylinderAccess = false;

                                // The scan stops at the first cylinder with a non-empty entry,
                                // because one match is enough to keep the group entry.
                                for (int cylinderIndex = 0; cylinderIndex < cylinderCountInCylinderGroup; cylinderIndex++)
                                {
                                    Cylinder cylinderUsedInAccess = cylindersCountInCylinderGroup[cylinderIndex];
                                    if (!access.GetAccess(cylinderUsedInAccess.AccessesIndex).IsEmpty())                // If access has access on changed cylinder
                                    {
                                        cylinderAccess = true;                                                          // Update access in DB
                                        break;
                                    }
                                }

                                // Set SubMaster/Master if used
                                if (cylinderAccess)
                                {
                                    if (access.ID.KeyType == AccessesKeyType.CKey)                                      // If access is ckey
                                    {
                                        // The key is looked up within the old group's system, and
                                        // the same role-to-access mapping as for the new group
                                        // follows.
                                        CKey ckey = ServiceLocator.Current.GetService<ICKeysService>().GetCKeyByID(oldCylinderGroup.IDSystem, access.ID.IDKey);
                                        if (ckey.Type == CKeyType.Master)                                               // If ckey is master key set master access
                                        {
                                            access.SetAccess(oldCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.MasterCKeyON, AccessType.MasterCKeyON));
                                        }
                                        else if (ckey.Type == CKeyType.SubMaster)                                       // If ckey is submaster key set submaster access
                                        {
                                            access.SetAccess(oldCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.SubMasterCKeyON, AccessType.SubMasterCKeyON));
                                        }
                                        else if (ckey.Type == CKeyType.Normal)                                          // If ckey is normal key set normal access
                                        {
                                            access.SetAccess(oldCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.NormalCKeyON, AccessType.NormalCKeyON));
                                        }
                                        else                                                                            // If security ckey, set normal user access
                                        {
                                            access.SetAccess(oldCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.CKeyOFF));
                                        }
                                    }
                                    else                                                                                // If access has no ckey set normal user access
                                    {
                                        access.SetAccess(oldCylinderGroup.AccessesIndex, AccessTypes.Get(AccessType.CKeyOFF));
                                    }

                                    accessService.UpdateAccesses(access);
                                }                                                                                       // If not used, check remaining cylinders
                                else
                                {
                                    // This uses the in-memory count decremented earlier. For
                                    // example, a group that held 1 cylinder now holds 0, so every
                                    // unmatched access gets an empty entry for that group.
                                    if (oldCylinderGroup.CylinderQty == 0) // No more cylinder in old CylinderGroup
                                    {
                                        access.SetAccess(oldCylinderGroup.AccessesIndex, AccessTypes.GetEmpty());
                                        accessService.UpdateAccesses(access);
                                    }
                                }
                            }
                        }
                    }

                    // Commits all position, count and access writes together. An exception before
                    // this point disposes the scope without completing it, so none of those writes
                    // are kept.
                    transactionScope.Complete();
                }

                // Update Cylinder/Groups in Views
                ServiceLocator.Current.GetService<ICylinderListService>().Reset(cylinder.IDSystem, false);
                cylindersService.Reset(cylinder.IDSystem, false);

                // Progress View
                this.ProgressViewActions.CloseViewProgress(ViewProgressTaskIDs.UpdateCylinder);
            }
            catch (Exception ex)
            {
                // Any failure, from the service calls or from a missing cylinder entry, is
                // reported through the progress view for this task ID rather than rethrown.
                this.ProgressViewActions.ThrowProgressException(ViewProgressTaskIDs.UpdateCylinder, ex);
            }
        }
    }
}
