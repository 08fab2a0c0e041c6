/*
 * Imports remote PD elements from parsed XML data into the data store, either as a fresh save or
 * as an update merged into existing records. Save and Update both walk the programmed list and
 * then the unprogrammed list as one index range, reporting progress and checking for cancellation
 * on each step. Each element's ID string is split on underscores to get its type, external ID,
 * group and UID. Elements whose type cannot be resolved are recorded as import issues and skipped.
 * Save also advances the context's MaxIDRemotePDUsed, which XMLSystemCountersAdapter.Save reads to
 * set the next remote PD ID.
 */
using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CustomExceptions.RemotePDs;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.Types;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.RemotePDs;
using ElvoTor.UIModel;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.XML.Adapters
{
    /// <summary>
    /// All shared state, such as the system ID, the parsed data, the issue list and the ID
    /// counters, lives in the AdapterContext held by the base class.
    /// </summary>
    public class XMLRemotePDsAdapter : XMLAdapterBase
    {
        public XMLRemotePDsAdapter(XMLAdapterContext context) : base(context)
        {
        }

        /// <summary>
        /// Creates one new RemotePD per XML element with IDs numbered from 1, so it assumes no
        /// remote PDs exist yet in the target system.
        /// </summary>
        public void Save()
        {
            ICLIQLicenseManager cliqLicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            bool license = cliqLicenseManager.IsRemoteLicensed();
            int remotePDslistCount = AdapterContext.Data.RemotePDs.Count;
            int unprogrammedRemotePDslistCount = AdapterContext.Data.UnprogrammedElements.RemotePDs.Count;

            // The system-wide limit is only enforced when the remote licence is present; without
            // it every element is imported but stored as Inactive.
            if (license)
            {
                // The check runs once, before anything is written, so an oversized file aborts
                // with no partial import. For example, with a maximum of 10, 8 programmed plus 3
                // unprogrammed elements gives 11 and throws.
                if (remotePDslistCount + unprogrammedRemotePDslistCount > cliqLicenseManager.GetMaxAvailableWPD())
                {
                    LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
                    throw new RemotePDsImportingMaximumPerSystemReachedException();
                }
            }

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, remotePDslistCount + unprogrammedRemotePDslistCount, 0);

            // Both lists share one index. With 3 programmed and 2 unprogrammed elements, i runs
            // from 0 to 4, and i = 3 reads UnprogrammedElements.RemotePDs[0].
            for (int i = 0; i < remotePDslistCount + unprogrammedRemotePDslistCount; i++)
            {
                // Checked before any work on the element, so a cancel leaves earlier elements
                // written and later ones untouched.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0,
                    remotePDslistCount + unprogrammedRemotePDslistCount, i + 1);

                XMLRemotePD xmlRemotePD;
                if (i < remotePDslistCount)
                {
                    xmlRemotePD = AdapterContext.Data.RemotePDs[i];
                }
                else
                {
                    xmlRemotePD = AdapterContext.Data.UnprogrammedElements.RemotePDs[i - remotePDslistCount];
                }

                RemotePD remotePD = new RemotePD();
                remotePD.IDSystem = AdapterContext.IDSystem;
                // The ID comes from the loop position, not from the XML. The counter below is
                // advanced before the type check, so a skipped element still uses up its ID
                // number.
                remotePD.ID = i + 1;
                AdapterContext.MaxIDRemotePDUsed++;

                remotePD.IDExternal = GetExternalIDFromID(xmlRemotePD);
                remotePD.Name = GetString(xmlRemotePD.Name, DataModelSizes.RemotePDs.Name);
                remotePD.Marking = GetString(xmlRemotePD.Marking, DataModelSizes.RemotePDs.Marking);
                remotePD.Type = GetTypeFromID(xmlRemotePD);
                // A None type means the ID did not have three parts or its type code was neither
                // 38 nor 39. The element is logged as an issue and does not count as imported.
                if (remotePD.Type == RemotePDType.None)
                {
                    SkipElement(FileFormatsImportIssueElementType.RemotePD,
                        xmlRemotePD.Marking, xmlRemotePD.ID.ToString(),
                        FileFormatsImportIssueReason.WrongValue,
                        LanguageManager[TR.ImportIssueNumberFields], "");
                    continue;
                }
                remotePD.CLIQGroup = GetGroupFromID(xmlRemotePD);
                remotePD.CLIQUID = GetUIDFromID(xmlRemotePD);
                remotePD.MACAddress = GetMacAddress(xmlRemotePD);
                remotePD.FirmwareVersion = GetFirmwareVersion(xmlRemotePD);
                remotePD.Hostname = GetString(xmlRemotePD.Hostname, DataModelSizes.RemotePDs.Hostname);
                remotePD.Version = xmlRemotePD.Generation;
                // Status follows the licence state read once at the start of Save, so all elements
                // in one run get the same status.
                if (license)
                {
                    remotePD.Status = RemotePDStatus.Active;
                }
                else
                {
                    remotePD.Status = RemotePDStatus.Inactive;
                }
                ServiceLocator.Current.GetService<IRemotePDsTransceiver>().CreateRemotePD(remotePD);
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                // The log entry is built from the company code, the MKS name, the function code
                // derived from the type, and the group and UID.
                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName,
                    "REMOTEPD_ELEMENT",
                    LogBusinessEntityType.RemotePD,
                    new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                                                           AdapterContext.Data.MKSInfo.MKSName,
                                                           FCode.FromCLIQAPIFCode(GetCLIQAPIFCodeFromType(remotePD.Type)).ToLogBusiness(),
                                                           remotePD.CLIQGroup,
                                                           remotePD.CLIQUID),
                    LogBusinessAction.Import));

                AdapterContext.Issues.ImportedCount++;
            }
        }

        /// <summary>
        /// Merges the XML into an existing system. An element is matched to a stored record by its
        /// external ID. Unmatched elements are created with fresh IDs from the system counters,
        /// while matched ones keep most stored values and only take XML values where the stored
        /// field is empty or not positive.
        /// </summary>
        public void Update()
        {
            ISystemCountersService systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();
            IRemotePDsService remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();
            ICLIQLicenseManager cliqLicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            bool license = cliqLicenseManager.IsRemoteLicensed();
            // Once set by the first new element, this flag stays true for the rest of the loop, so
            // UpdateSystemCounters is also called for every later element.
            bool isSystemCountersMAJophed = false;

            int remotePDslistCount = AdapterContext.Data.RemotePDs.Count;
            int unprogrammedRemotePDslistCount = AdapterContext.Data.UnprogrammedElements.RemotePDs.Count;

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, remotePDslistCount + unprogrammedRemotePDslistCount, 0);

            for (int i = 0; i < remotePDslistCount + unprogrammedRemotePDslistCount; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0,
                    remotePDslistCount + unprogrammedRemotePDslistCount, i + 1);

                XMLRemotePD xmlRemotePD;
                if (i < remotePDslistCount)
                {
                    xmlRemotePD = AdapterContext.Data.RemotePDs[i];
                }
                else
                {
                    xmlRemotePD = AdapterContext.Data.UnprogrammedElements.RemotePDs[i - remotePDslistCount];
                }

                bool remotePDNotFound = false;
                // Returns null both when no record has that external ID and when the ID string
                // does not split into three parts. In both cases the element is treated as new.
                RemotePD remotePD = GetRemotePDFromXML(xmlRemotePD.ID);
                if (remotePD == null)
                {
                    remotePD = new RemotePD();
                    remotePDNotFound = true;
                }

                if (remotePDNotFound && license)
                {
                    // The active count is queried again for each new element. Equality with the
                    // maximum throws, so with a maximum of 5 and 5 active remote PDs the sixth new
                    // element aborts the update. Elements already written in this run stay
                    // written.
                    if (remotePDsService.GetActiveRemotePDsBySystem(AdapterContext.IDSystem).Count == cliqLicenseManager.GetMaxAvailableWPD())
                    {
                        LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
                        throw new RemotePDsImportingMaximumPerSystemReachedException();
                    }
                }

                if (remotePDNotFound)
                {
                    remotePD.IDSystem = AdapterContext.IDSystem;
                }

                if (remotePDNotFound)
                {
                    // The next ID comes from the system counter service, unlike Save, which
                    // numbers by loop position.
                    remotePD.ID = systemCountersService.GetNextIDRemotePD(AdapterContext.IDSystem);
                    isSystemCountersMAJophed = true;
                }

                if (remotePDNotFound)
                {
                    remotePD.IDExternal = GetExternalIDFromID(xmlRemotePD);
                }

                // Existing non-empty names, markings and hostnames are kept, so values edited in
                // the application survive a re-import.
                if (IsEmptyField(remotePD.Name))
                {
                    remotePD.Name = GetString(xmlRemotePD.Name, DataModelSizes.RemotePDs.Name);
                }
                if (IsEmptyField(remotePD.Marking))
                {
                    remotePD.Marking = GetString(xmlRemotePD.Marking, DataModelSizes.RemotePDs.Marking);
                }
                // Type and firmware version are always overwritten from the XML, even for existing
                // records.
                remotePD.Type = GetTypeFromID(xmlRemotePD);
                if (remotePD.Type == RemotePDType.None)
                {
                    SkipElement(FileFormatsImportIssueElementType.RemotePD,
                        xmlRemotePD.Marking, xmlRemotePD.ID.ToString(),
                        FileFormatsImportIssueReason.WrongValue,
                        LanguageManager[TR.ImportIssueNumberFields], "");
                    continue;
                }
                // Group and UID are refilled for existing records only when the stored value is
                // zero or negative.
                if (remotePDNotFound || remotePD.CLIQGroup <= 0)
                {
                    remotePD.CLIQGroup = GetGroupFromID(xmlRemotePD);
                }
                if (remotePDNotFound || remotePD.CLIQUID <= 0)
                {
                    remotePD.CLIQUID = GetUIDFromID(xmlRemotePD);
                }
                if (remotePDNotFound)
                {
                    remotePD.MACAddress = GetMacAddress(xmlRemotePD);
                }
                remotePD.FirmwareVersion = GetFirmwareVersion(xmlRemotePD);
                if (IsEmptyField(remotePD.Hostname))
                {
                    remotePD.Hostname = GetString(xmlRemotePD.Hostname, DataModelSizes.RemotePDs.Hostname);
                }
                if (remotePDNotFound)
                {
                    remotePD.Version = xmlRemotePD.Generation;
                }
                if (remotePDNotFound)
                {
                    if (license)
                    {
                        remotePD.Status = RemotePDStatus.Active;
                    }
                    else
                    {
                        remotePD.Status = RemotePDStatus.Inactive;
                    }
                }
                if (isSystemCountersMAJophed)
                {
                    systemCountersService.UpdateSystemCounters();
                }
                // Creation and update go through different transceiver calls, and only created
                // elements count toward ImportedCount.
                if (remotePDNotFound)
                {
                    ServiceLocator.Current.GetService<IRemotePDsTransceiver>().CreateRemotePD(remotePD);
                }
                else
                {
                    ServiceLocator.Current.GetService<IRemotePDsTransceiver>().UpdateRemotePD(remotePD);
                }
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                if (remotePDNotFound)
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName,
                        "REMOTEPD_ELEMENT",
                        LogBusinessEntityType.RemotePD,
                        new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                                                               AdapterContext.Data.MKSInfo.MKSName,
                                                               FCode.FromCLIQAPIFCode(GetCLIQAPIFCodeFromType(remotePD.Type)).ToLogBusiness(),
                                                               remotePD.CLIQGroup,
                                                               remotePD.CLIQUID),
                        LogBusinessAction.ImportExtension));

                    AdapterContext.Issues.ImportedCount++;
                }
                else
                {
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), AdapterContext.Data.MKSInfo.MKSName,
                        "REMOTEPD_ELEMENT",
                        LogBusinessEntityType.RemotePD,
                        new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(),
                                                               AdapterContext.Data.MKSInfo.MKSName,
                                                               FCode.FromCLIQAPIFCode(GetCLIQAPIFCodeFromType(remotePD.Type)).ToLogBusiness(),
                                                               remotePD.CLIQGroup,
                                                               remotePD.CLIQUID),
                        LogBusinessAction.UpdateExtension));
                }
            }
        }

        /// <summary>
        /// Expects an ID made of exactly three underscore-separated parts. For example, "38_12_345"
        /// gives the external ID "12", and any other number of parts gives an empty string.
        /// </summary>
        private string GetExternalIDFromID(XMLRemotePD xmlRemotePD)
        {
            string[] idSplit = xmlRemotePD.ID.Split('_');
            if (idSplit.Length != 3)
                return "";
            // Recupero el external ID, que segundo campo del ID.
            return idSplit[1];
        }

        /// <summary>
        /// The first part of the ID is the type code. 38 maps to WallPD, 39 maps to MobilePD, and
        /// anything else, or a malformed ID, maps to None.
        /// </summary>
        private RemotePDType GetTypeFromID(XMLRemotePD xmlRemotePD)
        {
            string[] idSplit = xmlRemotePD.ID.Split('_');
            if (idSplit.Length != 3)
                return RemotePDType.None;

            // Int32.Parse throws FormatException if the first part is not numeric, which ends the
            // whole Save or Update loop.
            int typeFCode = Int32.Parse(idSplit[0]);
            if (typeFCode == 38)
            {
                return RemotePDType.WallPD;
            }
            if (typeFCode == 39)
            {
                return RemotePDType.MobilePD;
            }
            return RemotePDType.None;
        }

        /// <summary>
        /// Reads the same second part that serves as the external ID, so for "38_12_345" the group
        /// is 12. A malformed ID gives 0.
        /// </summary>
        private int GetGroupFromID(XMLRemotePD xmlRemotePD)
        {
            string[] idSplit = xmlRemotePD.ID.Split('_');
            if (idSplit.Length != 3)
                return 0;

            return Int32.Parse(idSplit[1]);
        }

        /// <summary>
        /// The third part is the UID, so for "38_12_345" the UID is 345. A malformed ID gives 0.
        /// </summary>
        private int GetUIDFromID(XMLRemotePD xmlRemotePD)
        {
            string[] idSplit = xmlRemotePD.ID.Split('_');
            if (idSplit.Length != 3)
                return 0;

            return Int32.Parse(idSplit[2]);
        }

        /// <summary>
        /// A missing MAC address becomes an empty string instead of null.
        /// </summary>
        private string GetMacAddress(XMLRemotePD xmlRemotePD)
        {
            if (xmlRemotePD.MacAddress == null)
                return "";
            // Colons are stripped before applying the size limit, so "AA:BB:CC:DD:EE:FF" is stored
            // as "AABBCCDDEEFF".
            string macAux = xmlRemotePD.MacAddress.Replace(":","");
            return GetString(macAux, DataModelSizes.RemotePDs.MACAddress);
        }

        /// <summary>
        /// Copies the major, minor and stamp parts of the XML firmware element into a new
        /// FirmwareVersion.
        /// </summary>
        private FirmwareVersion GetFirmwareVersion(XMLRemotePD xmlRemotePD)
        {
            return new FirmwareVersion(xmlRemotePD.Firmware.Major,
                    xmlRemotePD.Firmware.Minor,
                    xmlRemotePD.Firmware.Stamp);
        }

        /// <summary>
        /// Maps the resolved type to the API function code used in business logging. None maps to
        /// Unknown, though the callers skip None elements before logging.
        /// </summary>
        private CLIQAPIFCode GetCLIQAPIFCodeFromType(RemotePDType remotePDTypeAux)
        {
            switch (remotePDTypeAux)
            {
                case RemotePDType.WallPD:
                    return CLIQAPIFCode.WallPD;
                case RemotePDType.MobilePD:
                    return CLIQAPIFCode.MobilePD;
            }

            return CLIQAPIFCode.Unknown;
        }

        /// <summary>
        /// Looks up a stored record within the current system using only the second ID part, so two
        /// XML IDs that differ only in type or UID resolve to the same record.
        /// </summary>
        private RemotePD GetRemotePDFromXML(string idAux)
        {
            string[] idSplit = idAux.Split('_');
            if (idSplit.Length != 3)
                return null;

            string externalIDAux = idSplit[1];

            return ServiceLocator.Current.GetService<IRemotePDsService>().GetRemotePDByExternalID(
                AdapterContext.IDSystem, externalIDAux);
        }

        /// <summary>
        /// Only appends an issue entry. It neither throws nor changes ImportedCount, so the caller
        /// must continue the loop itself.
        /// </summary>
        protected void SkipElement(FileFormatsImportIssueElementType elementType, string marking, string elementIdentity,
            FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            AdapterContext.Issues.Issues.Add(new FileFormatsImportIssue(elementType, marking,
                elementIdentity,
                reason,
                fieldName, value));
        }
    }
}
