/*
 * Turns imported door records into cylinder groups, then renumbers the positions of every group
 * and cylinder in the system. Save walks the doors in IDDoor order and creates one group per door
 * that has no mapped group yet. It records each new group in the shared lookups keyed by door PID
 * and can discard single-cylinder doors. MoveCylinderGroups reads the full cylinder list for
 * AdapterContext.IDSystem twice. It writes positions above 1000000 in the first pass and
 * consecutive positions from 1 in the second, resetting both services between and after the
 * passes.
 */
using System;
using System.Linq;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.Managers.MessageDialogs;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Doors;
using ElvoTor.DataModel.Lists.CylinderList;
using ElvoTor.Types.Cylinders;
using ElvoTor.Services.Interfaces;

namespace ElvoTor.FileFormats.A2B.Adapters;

public class SGUFIA2BCylinderGroupsAdapter : SGUFIELSAdapterBase
{
    public SGUFIA2BCylinderGroupsAdapter(SGUFIAdapterContext context) : base(context) { }
    
    public void Save()
    {
        var converter = new SGUFIAdapterConverters();
        
        var doorsCount = AdapterContext.ImportedData.Doors.Count;

        // Only the first door with exactly one cylinder matters, because both outcomes break. The
        // question is asked at most once, and only a No answer turns off ImportCylinderGroups for
        // the rest of the save.
        foreach (var dsItem in AdapterContext.ImportedData.Doors)
        {
            if (dsItem.Cylinders != 1)
            {
                continue;
            }

            if (MessageDialogManager.ShowInformation_No_Yes(LanguageManager[1299273]) != Managers.MessageDialogs.Types.MessageDialogButtonType.No)
            {
                break;
            }

            AdapterContext.ImportCylinderGroups = false;
            
            break;
        }
        
        // The sort makes the progress index and the fallback positions follow IDDoor order.
        // doorsCount was taken before the sort, which keeps the count unchanged.
        AdapterContext.ImportedData.Doors.Sort((x, y) =>
        {
            return x.IDDoor.CompareTo(y.IDDoor);
        });
        
        ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, doorsCount, 0);

        int cylinderPosition = 1;

        for (var i = 0; i < doorsCount; i++)
            {
                // This is checked once per door, before any work on it, so a cancel stops the save
                // between doors.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, doorsCount, i + 1);

                var door = AdapterContext.ImportedData.Doors[i];

                var found = AdapterContext.ImportedData.Lookups.DictionaryOldIDCylinderGroups.TryGetValue(door.PID, out var cylinderGroup);

                // A door whose PID already maps to a group is skipped. It gets no new ID and does
                // not advance cylinderPosition.
                if (cylinderGroup != null)
                {
                    continue;
                }
                
                cylinderGroup = new CylinderGroup();
                cylinderGroup.IDSystem = AdapterContext.IDSystem;
                // The shared maximum is read and then bumped. For example, a maximum of 40 gives
                // ID 41 and leaves 41 for the next door. The ID is taken before the discard check
                // below, so a discarded door also uses one up.
                cylinderGroup.ID = AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinderGroup + 1;
                ++AdapterContext.ImportedData.Lookups.IDs.MaxIDCylinderGroup;

                cylinderGroup.IDExternal = door.PID.ToString();

                var doorName = GetString(door.DoorName, DataModelSizes.Cylinders.Name);
                var doorNumber = GetString(door.DoorNo, DataModelSizes.Cylinders.Name);

                // If both name and number are non-empty, they are joined and run through GetString
                // again. Otherwise the non-empty one is used, and if both are empty the result is
                // the empty name.
                cylinderGroup.Name = doorName != "" && doorNumber != ""
                    ? GetString(doorName + " (" + doorNumber)
                    : doorName == ""
                        ? doorNumber
                        : doorName;

                // The stored position for cylinder slot 1 of this door is used when present.
                // Otherwise the group goes above 1000000, so the third created group without a
                // stored position gets 1000003.
                if (AdapterContext.ImportedData.Lookups.DictionaryDoorCylPositions.TryGetValue(new Tuple<int, int>(1, door.PID), out var position))
                {
                    cylinderGroup.Position = position;
                }
                else
                {
                    cylinderGroup.Position = 1000000 + cylinderPosition;
                }
                
                cylinderGroup.CylinderQty = door.Cylinders;
                
                // With group import turned off, a single-cylinder door becomes no group at all. It
                // is recorded as discarded, so later steps can find it by PID.
                if (!AdapterContext.ImportCylinderGroups)
                {
                    if (cylinderGroup.CylinderQty == 1)
                    {
                        AdapterContext.ImportedData.Lookups.DictionaryPIDDiscardedDoors.Add(door.PID, door);
                        continue;
                    }
                }
                
                // cylinderPosition counts only the groups actually created. That makes
                // AccessesIndex and the fallback positions run 1, 2, 3 without gaps left by
                // skipped or discarded doors.
                cylinderGroup.AccessesIndex = cylinderPosition;
                
                ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>().CreateCylinderGroup(cylinderGroup);

                // The group is added to the map only after CreateCylinderGroup returns. A later
                // door with the same PID then hits the skip check above.
                AdapterContext.ImportedData.Lookups.DictionaryOldIDCylinderGroups.Add(door.PID, cylinderGroup);
                
                ++AdapterContext.ImportedCylinderGroups;
                ++AdapterContext.Issues.ImportedCount;

                cylinderPosition++;
            }
    }
    
    public void MoveCylinderGroups()
    {
        // Any exception is logged and swallowed, so positions already written before the failure
        // stay as they are.
        try
        {
            var cylinderService = ServiceLocator.Current.GetService<ICylindersService>();
            var cylinderGroupService = ServiceLocator.Current.GetService<ICylinderGroupsService>();
            
            var itemList = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(AdapterContext.IDSystem);

            var position = 1;
            
            // The first pass gives every item, in list order, a position of 1000000 plus its
            // index. This keeps the items clear of the range 1 to n that the second pass assigns,
            // as long as there are fewer than a million of them. Items that are neither kind of
            // group adapter are treated as plain cylinder adapters.
            foreach (var item in itemList)
            {
                if (item is CylinderListItemCylinderGroupAdapter cylinderListItemCylinderGroupAdapter)
                {
                    var cylinderGroup = cylinderListItemCylinderGroupAdapter.UnderlyingCylinderGroup;
                    cylinderGroup.Position = 1000000 + position;
                    ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>().UpdateCylinderGroup(cylinderGroup);
                    position++;
                }
                else if (item is CylinderListItemCylinderGroupedAdapter cylinderListItemCylinderGroupedAdapter)
                {
                    var cylinder = cylinderListItemCylinderGroupedAdapter.UnderlyingCylinder;
                    cylinder.Position = 1000000 + position;
                    ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
                    position++;
                }
                else
                {
                    var cylinderListItemCylinderAdapter = item as CylinderListItemCylinderAdapter;
                    
                    var cylinder = cylinderListItemCylinderAdapter.UnderlyingCylinder;
                    cylinder.Position = 1000000 + position;
                    ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
                    position++;
                }
            }

            cylinderGroupService.Reset(AdapterContext.IDSystem, true);
            cylinderService.Reset(AdapterContext.IDSystem, true);

            // The list is read again after the resets, so that the second pass sees the positions
            // written by the first pass.
            itemList = ServiceLocator.Current.GetService<ICylinderListService>().GetFullCylinderListBySystem(AdapterContext.IDSystem);
            
            position = 1;
            
            foreach (var item in itemList)
            {
                if (item is CylinderListItemCylinderGroupAdapter cylinderListItemCylinderGroupAdapter)
                {
                    var cylinderGroup = cylinderListItemCylinderGroupAdapter.UnderlyingCylinderGroup;

                    // The group's cylinders keep their relative order by current Position. Each
                    // group's CylinderQty is set to how many cylinders it really has.
                    var cylinders = cylinderService.GetCylindersByCylinderGroup(cylinderGroup).OrderBy(x => x.Position).ToList();

                    cylinderGroup.Position = position;
                    cylinderGroup.CylinderQty = cylinders.Count;
                    
                    ServiceLocator.Current.GetService<ICylinderGroupsTransceiver>().UpdateCylinderGroup(cylinderGroup);
                    
                    position++;

                    // Members take the numbers right after their group. For example, a group with
                    // two cylinders followed by a loose cylinder gives group 1, members 2 and 3,
                    // and the loose cylinder 4.
                    for (var i = 0; i < cylinders.Count; i++)
                    {
                        var cylinder = cylinders[i];
                        cylinder.Position = position;
                        ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
                        position++;
                    }
                }
                else if (item is CylinderListItemCylinderAdapter cylinderListItemCylinderAdapter)
                {
                    var cylinder = cylinderListItemCylinderAdapter.UnderlyingCylinder;

                    cylinder.Position = position;
                    
                    // Only ungrouped cylinders are saved and advance the counter here. A list item
                    // of this kind that belongs to a group keeps the number given with its group.
                    if (cylinder.IDCylinderGroup == 0)
                    {
                        ServiceLocator.Current.GetService<ICylindersTransceiver>().UpdateCylinder(cylinder);
                        position++;
                    }
                }
            }
            
            cylinderGroupService.Reset(AdapterContext.IDSystem, false);
            cylinderService.Reset(AdapterContext.IDSystem, true);
        }
        catch (Exception ex)
        {
            LogManager.LogException(ex);
        }
    }
}
