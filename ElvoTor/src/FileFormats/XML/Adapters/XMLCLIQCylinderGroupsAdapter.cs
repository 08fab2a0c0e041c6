/*
 * Imports the cylinder groups from the parsed XML data as CLIQ cylinder group records of the
 * current system, either as a fresh set (Save) or merged into the groups already stored (Update).
 * Both paths walk the XML groups in file order, check for cancellation, build or fetch a record,
 * write it through the cylinder groups transceiver and then register it, with its XML source, in
 * the context lookups keyed by external ID. The progress bar and the imported count in the adapter
 * context are updated as each group is handled.
 */
using System.Linq;
using ElvoTor.Actions;
using ElvoTor.DataModel;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.CylinderGroups;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML.Adapters;

public class XMLCLIQCylinderGroupsAdapter : XMLAdapterBase
{
    public XMLCLIQCylinderGroupsAdapter(XMLAdapterContext context) : base(context) { }

    #region ADAPTER API

    /// <summary>
    /// Creates one record per XML group and assumes the system has no groups yet, since IDs are
    /// numbered from 1 without checking existing records.
    /// </summary>
    public void Save()
    {
        var systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

        // Unprogrammed cylinders are counted too, so group access indexes start after every
        // cylinder of either kind.
        var cylindersCount = AdapterContext.Data.Cylinders.Count + AdapterContext.Data.UnprogrammedElements.Cylinders.Count;
        var cylinderGroupsCount = AdapterContext.Data.CylinderGroups.Count;

        ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, cylinderGroupsCount, 0);

        for (var i = 0; i < cylinderGroupsCount; i++)
        {
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, cylinderGroupsCount, i + 1);
            
            var xmlCylinderGroup = AdapterContext.Data.CylinderGroups[i];
            // IDs follow the XML order starting at 1. With 10 programmed and 5 unprogrammed
            // cylinders, the first group gets ID 1 and AccessesIndex 16, and the second gets ID 2
            // and AccessesIndex 17. The XML ID is kept as IDExternal to match the group again
            // later.
            var cylinderGroup = new CLIQCylinderGroup
            {
                IDSystem       = AdapterContext.IDSystem,
                ID             = i + 1,
                IDExternal     = xmlCylinderGroup.ID,
                Name           = xmlCylinderGroup.Name,
                DeviceType     = GetCylinderGroupDeviceType(xmlCylinderGroup),
                FuturePlanned  = xmlCylinderGroup.FuturePlanned,
                GR             = xmlCylinderGroup.GR,
                AccessesIndex  = cylindersCount + i + 1, // avoids duplicated indexes with cylinders
            };

            // The record is written before the lookups are filled, so every lookup entry refers to
            // a group that was passed to the transceiver.
            ServiceLocator.Current.GetService<ICLIQCylinderGroupsTransceiver>().CreateCLIQCylinderGroup(cylinderGroup);
            AdapterContext.DataLookups.ImportedCLIQCylinderGroupsXML.Add(cylinderGroup.IDExternal,    xmlCylinderGroup);
            AdapterContext.DataLookups.ImportedCLIQCylinderGroups.Add(cylinderGroup.IDExternal,    cylinderGroup);
            AdapterContext.Issues.ImportedCount++;
        }
    }
    
    /// <summary>
    /// Matches each XML group to a stored group by external ID. It creates the group when there is
    /// no match and otherwise updates the match, so running it twice on the same file updates
    /// rather than duplicates.
    /// </summary>
    public void Update()
    {
        var systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
        var cliqCylinderGroupsTransceiver = ServiceLocator.Current.GetService<ICLIQCylinderGroupsTransceiver>();

        var cylinderGroupsCount = AdapterContext.Data.CylinderGroups.Count;

        ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, cylinderGroupsCount, 0);

        for (var i = 0; i < cylinderGroupsCount; i++)
        {
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);

            var xmlCylinderGroup = AdapterContext.Data.CylinderGroups[i];

            var isCreation = false;
            // Searches the groups of this system only, so a group with the same external ID in
            // another system is not matched.
            var cylinderGroup = GetCylinderGroupByExternalID(xmlCylinderGroup.ID);
            
            if (cylinderGroup is null)
            {
                cylinderGroup = new();
                isCreation = true;
            }

            if (isCreation)
                cylinderGroup.IDSystem = AdapterContext.IDSystem;

            if (isCreation)
            {
                // The new ID is one more than the ID of the last group the transceiver returns for
                // the system, or 1 when it returns none. It is read again for each creation, so
                // groups created earlier in this loop are counted.
                cylinderGroup.ID            = (cliqCylinderGroupsTransceiver.GetCLIQCylinderGroupsBySystem(AdapterContext.IDSystem).LastOrDefault()?.ID ?? 0) + 1;
                cylinderGroup.IDExternal    = xmlCylinderGroup.ID;
                // For new groups only, the access index comes from the system counters service
                // instead of the cylinder count used by Save, and the counters are stored straight
                // away so the next creation gets the following index.
                cylinderGroup.AccessesIndex = systemCountersService.GetNextCylinderAccessesIndex(AdapterContext.IDSystem);

                systemCountersService.UpdateSystemCounters();
            }

            // A name already on a stored group is kept. The XML name is taken only when that field
            // is empty, and it is passed with the cylinder name size.
            if (IsEmptyField(cylinderGroup.Name))
                cylinderGroup.Name = GetString(xmlCylinderGroup.Name, ElvoTor.DataModel.Sizes.DataModelSizes.Cylinders.Name);

            // These fields are overwritten from the XML on both new and existing groups.
            cylinderGroup.DeviceType    = GetCylinderGroupDeviceType(xmlCylinderGroup);
            cylinderGroup.FuturePlanned = xmlCylinderGroup.FuturePlanned;
            cylinderGroup.GR            = xmlCylinderGroup.GR;

            if (isCreation)
                ServiceLocator.Current.GetService<ICLIQCylinderGroupsTransceiver>().CreateCLIQCylinderGroup(cylinderGroup);
            else
                ServiceLocator.Current.GetService<ICLIQCylinderGroupsTransceiver>().UpdateCLIQCylinderGroup(cylinderGroup);

            AdapterContext.DataLookups.ImportedCLIQCylinderGroupsXML.Add(cylinderGroup.IDExternal,    xmlCylinderGroup);
            AdapterContext.DataLookups.ImportedCLIQCylinderGroups.Add(cylinderGroup.IDExternal,       cylinderGroup);
            AdapterContext.Issues.ImportedCount++;
        }
    }
    #endregion
    #region PRIVATE METHODS

    private CLIQCylinderGroupDeviceType GetCylinderGroupDeviceType(XMLCylinderGroup xmlCylinderGroup)
    {
        var deviceType = xmlCylinderGroup.DeviceType;

        return CLIQCylinderGroupDeviceType.CONSTRUCTION_LOCK;
    }

    #endregion
    #region PRIVATE UTILS
    /// <summary>
    /// Loads every group of the system and returns the first whose IDExternal equals the given ID,
    /// or null when none does.
    /// </summary>
    private CLIQCylinderGroup? GetCylinderGroupByExternalID(string externalID)
    {
        return ServiceLocator.Current.GetService<ICLIQCylinderGroupsTransceiver>().GetCLIQCylinderGroupsBySystem(AdapterContext.IDSystem).ToList().Find(x => x.IDExternal == externalID);
    }
    #endregion
}
