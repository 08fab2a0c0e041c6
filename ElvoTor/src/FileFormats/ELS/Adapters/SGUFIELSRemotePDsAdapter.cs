/*
 * Turns the remote PD sections of imported SGUFI data into RemotePD records for one system and
 * writes them through platform services found via the service locator. Save creates every section
 * as a new record, while Update matches each section by its PID against records already stored and
 * either fills in missing fields or creates the record. Both methods share the adapter context:
 * they read the imported sections and firmware lookup, raise the highest remote PD ID seen, and
 * bump the imported counters. Each record reports progress, can be cancelled between items, and
 * gets a business log entry. Any invalid PID, missing firmware or licence overflow logs the
 * exception and then throws, which stops the loop at that item.
 */
using System;
using System.Linq;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.Firmwares;
using ElvoTor.CustomExceptions.RemotePDs;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.DataModel.SubModel;
using ElvoTor.DataModel.SubModel.RemotePDs;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.RemotePDs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.RemotePDs;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Adapter for the remote PD sections, built on the shared SGUFI adapter base that supplies
    /// AdapterContext, LogManager, GetString and IsEmptyField.
    /// </summary>
    public class SGUFIELSRemotePDsAdapter : SGUFIELSAdapterBase
    {
        public SGUFIELSRemotePDsAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Creates a new RemotePD for each imported section in list order. Records created before a
        /// failing item are not removed here. The count check runs once, before the loop, against
        /// the whole file. For example, 12 sections with a licence maximum of 10 throw before
        /// anything is written.
        /// </summary>
        public void Save()
        {
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            new SGUFIAdapterConverters();
            int count = base.AdapterContext.ImportedData.RemotePDs.Count;
            bool isRemoteLicensed = licenseManager.IsRemoteLicensed();
            // The maximum is only enforced when remote use is licensed. Without a licence, all
            // sections are still imported, but each one is set to Inactive further down.
            if (isRemoteLicensed && count > licenseManager.GetMaxAvailableWPD())
            {
                base.LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
                throw new RemotePDsImportingMaximumPerSystemReachedException();
            }
            // The progress bar spans 0 to count. Each item reports i + 1 before it is processed,
            // so the last item shows count.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, count, 0);
            for (int i = 0; i < count; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, count, i + 1);
                SGUFISectionRemotePDs_1_4 sgufiRemotePD = base.AdapterContext.ImportedData.RemotePDs[i];
                RemotePD remotePD = new RemotePD();
                // A PID of zero or below is rejected, because the PID becomes the record's ID and,
                // as a string, its external ID. Update later relies on that external ID to find
                // the record again.
                remotePD.IDSystem = base.AdapterContext.IDSystem;
                if (sgufiRemotePD.PID <= 0)
                {
                    base.LogManager.LogException(new RemotePDsImportingInvalidDataException(sgufiRemotePD.PID.ToString(), nameof(RemotePD.ID), sgufiRemotePD.PID.ToString()));
                    throw new RemotePDsImportingInvalidDataException(sgufiRemotePD.PID.ToString(), nameof(RemotePD.ID), sgufiRemotePD.PID.ToString());
                }
                remotePD.ID = sgufiRemotePD.PID;
                // Keeps the running maximum ID in the shared lookups current, so later steps can
                // read the highest remote PD ID that was used.
                base.AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD = Math.Max(base.AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD, remotePD.ID);
                remotePD.IDExternal = remotePD.ID.ToString();
                // GetString takes the raw text and the model's size limit for the target field.
                // Name, marking and hostname all pass through it, while the MAC is assigned
                // unchanged here.
                remotePD.Name = GetString(sgufiRemotePD.PDName, DataModelSizes.RemotePDs.Name);
                remotePD.Marking = GetString(sgufiRemotePD.PDMark, DataModelSizes.RemotePDs.Marking);
                remotePD.Type = ConvertRemotePDType(sgufiRemotePD.PDType);
                remotePD.CLIQGroup = sgufiRemotePD.RefGroup;
                remotePD.CLIQUID = sgufiRemotePD.RefUID;
                remotePD.MACAddress = sgufiRemotePD.MAC;
                // The hardware firmware reference takes priority. When it is 0 or 999999999, the
                // plain firmware reference is used instead. A result of 0 or less means no
                // firmware, giving a default FirmwareVersion. A positive reference that is not in
                // the imported firmware dictionary is treated as an error.
                int firmwareId = sgufiRemotePD.PIDFirmwareHW;
                if (firmwareId == 0 || firmwareId == 999999999)
                {
                    firmwareId = sgufiRemotePD.PIDFirmware;
                }
                if (firmwareId > 0)
                {
                    if (base.AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(firmwareId, out SGUFISectionFirmwares_1_15 firmware))
                    {
                        remotePD.FirmwareVersion = new FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                    }
                    else
                    {
                        base.LogManager.LogException(new FirmwaresMissingFirmwareException("SGUFI", sgufiRemotePD.PID.ToString(), "Firmware", firmwareId.ToString()));
                        throw new FirmwaresMissingFirmwareException("SGUFI", sgufiRemotePD.PID.ToString(), "Firmware", firmwareId.ToString());
                    }
                }
                else
                {
                    remotePD.FirmwareVersion = new FirmwareVersion();
                }
                remotePD.Hostname = GetString(sgufiRemotePD.PDLabel, DataModelSizes.RemotePDs.Hostname);
                // New records are Active only when remote use is licensed, and otherwise Inactive.
                if (isRemoteLicensed)
                {
                    remotePD.Status = RemotePDStatus.Active;
                }
                else
                {
                    remotePD.Status = RemotePDStatus.Inactive;
                }
                // Raw type 4 gives Version 2, and every other raw type gives Version 1. For
                // example, types 2 and 4 both map to WallPD, but only type 4 becomes Version 2.
                if (sgufiRemotePD.PDType == 4)
                {
                    remotePD.Version = 2;
                }
                else
                {
                    remotePD.Version = 1;
                }
                // Save writes through the transceiver, whereas Update writes through
                // IRemotePDsService.
                ServiceLocator.Current.GetService<IRemotePDsTransceiver>().CreateRemotePD(remotePD);
                SGUFIAdapterContext adapterContext = base.AdapterContext;
                adapterContext.ImportedRemotePDs++;
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                // The business log entry identifies the device by company code, system number, a
                // function code derived from the converted type, and the CLIQ group and UID. It
                // records the action as Import.
                logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), base.AdapterContext.ImportedData.System.SystemNr, "RemotePD", LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(base.AdapterContext.AACompany).ToLogBusiness(), base.AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(ConvertCLIQAPIRemotePDType(remotePD.Type)).ToLogBusiness(), remotePD.CLIQGroup, remotePD.CLIQUID), LogBusinessAction.Import));
                FileFormatsImportIssues issues = base.AdapterContext.Issues;
                issues.ImportedCount++;
            }
        }

        /// <summary>
        /// Merges the imported sections into the system's existing remote PDs. A section whose PID
        /// matches a stored external ID updates that record, and any other section creates a new
        /// one. Existing values are largely kept: the name, marking, MAC and hostname are only
        /// filled when empty, and group and UID are only filled when 0 or below. The type and
        /// firmware version are always overwritten from the file. Status and Version are set only
        /// for new records.
        /// </summary>
        public void Update()
        {
            ICLIQLicenseManager licenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            new SGUFIAdapterConverters();
            IRemotePDsService remotePDsService = ServiceLocator.Current.GetService<IRemotePDsService>();
            bool isRemoteLicensed = licenseManager.IsRemoteLicensed();
            int count = base.AdapterContext.ImportedData.RemotePDs.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, count, 0);
            for (int i = 0; i < count; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, count, i + 1);
                SGUFISectionRemotePDs_1_4 sgufiRemotePD = base.AdapterContext.ImportedData.RemotePDs[i];
                bool isNew = false;
                // The lookup key is the PID as text, matching the IDExternal written when a record
                // is created.
                RemotePD remotePD = remotePDsService.GetRemotePDByExternalID(base.AdapterContext.IDSystem, sgufiRemotePD.PID.ToString());
                if (remotePD == null)
                {
                    isNew = true;
                    remotePD = new RemotePD();
                }
                // The licence limit is checked per new record against the count of currently
                // active remote PDs in the system, and it throws when that count equals the
                // maximum. Existing records are never blocked by this check.
                if (isNew && isRemoteLicensed && remotePDsService.GetActiveRemotePDsBySystem(base.AdapterContext.IDSystem).Count == licenseManager.GetMaxAvailableWPD())
                {
                    base.LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
                    throw new RemotePDsImportingMaximumPerSystemReachedException();
                }
                if (isNew)
                {
                    remotePD.IDSystem = base.AdapterContext.IDSystem;
                }
                // The PID is validated only for new records. An existing match has already been
                // found by this PID, and its stored ID is left unchanged.
                if (isNew)
                {
                    if (sgufiRemotePD.PID <= 0)
                    {
                        base.LogManager.LogException(new RemotePDsImportingInvalidDataException(sgufiRemotePD.PID.ToString(), nameof(RemotePD.ID), sgufiRemotePD.PID.ToString()));
                        throw new RemotePDsImportingInvalidDataException(sgufiRemotePD.PID.ToString(), nameof(RemotePD.ID), sgufiRemotePD.PID.ToString());
                    }
                    remotePD.ID = sgufiRemotePD.PID;
                    base.AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD = Math.Max(base.AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD, remotePD.ID);
                }
                if (isNew)
                {
                    remotePD.IDExternal = sgufiRemotePD.PID.ToString();
                }
                // For existing records, text fields with content survive the import. Only empty
                // ones, as judged by IsEmptyField, take the file's value, cut to the model size.
                if (!isNew)
                {
                    if (IsEmptyField(remotePD.Name))
                    {
                        remotePD.Name = GetString(sgufiRemotePD.PDName, DataModelSizes.RemotePDs.Name);
                    }
                }
                else
                {
                    remotePD.Name = GetString(sgufiRemotePD.PDName, DataModelSizes.RemotePDs.Name);
                }
                if (!isNew)
                {
                    if (IsEmptyField(remotePD.Marking))
                    {
                        remotePD.Marking = GetString(sgufiRemotePD.PDMark, DataModelSizes.RemotePDs.Marking);
                    }
                }
                else
                {
                    remotePD.Marking = GetString(sgufiRemotePD.PDMark, DataModelSizes.RemotePDs.Marking);
                }
                // The type is reassigned on every pass, so an existing record takes on the file's
                // type even when its other fields are kept.
                remotePD.Type = ConvertRemotePDType(sgufiRemotePD.PDType);
                if (!isNew)
                {
                    if (IsEmptyField(remotePD.MACAddress))
                    {
                        // Unlike Save, the MAC is passed through GetString with the MACAddress
                        // size limit.
                        remotePD.MACAddress = GetString(sgufiRemotePD.MAC, DataModelSizes.RemotePDs.MACAddress);
                    }
                }
                else
                {
                    remotePD.MACAddress = GetString(sgufiRemotePD.MAC, DataModelSizes.RemotePDs.MACAddress);
                }
                // Values of 0 or below count as unset and are replaced from the file. For a new
                // record they start unset, so the file's values are always taken.
                if (remotePD.CLIQGroup <= 0)
                {
                    remotePD.CLIQGroup = sgufiRemotePD.RefGroup;
                }
                if (remotePD.CLIQUID <= 0)
                {
                    remotePD.CLIQUID = sgufiRemotePD.RefUID;
                }
                // This uses the same firmware selection as Save. Unlike the text fields, the
                // firmware version of an existing record is always replaced. A firmware reference
                // missing from the lookup throws, even on an update.
                int firmwareId = sgufiRemotePD.PIDFirmwareHW;
                if (firmwareId == 0 || firmwareId == 999999999)
                {
                    firmwareId = sgufiRemotePD.PIDFirmware;
                }
                if (firmwareId > 0)
                {
                    if (base.AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(firmwareId, out SGUFISectionFirmwares_1_15 firmware))
                    {
                        remotePD.FirmwareVersion = new FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                    }
                    else
                    {
                        base.LogManager.LogException(new FirmwaresMissingFirmwareException("SGUFI", sgufiRemotePD.PID.ToString(), "Firmware", firmwareId.ToString()));
                        throw new FirmwaresMissingFirmwareException("SGUFI", sgufiRemotePD.PID.ToString(), "Firmware", firmwareId.ToString());
                    }
                }
                else
                {
                    remotePD.FirmwareVersion = new FirmwareVersion();
                }
                if (!isNew)
                {
                    if (IsEmptyField(remotePD.Hostname))
                    {
                        remotePD.Hostname = GetString(sgufiRemotePD.PDLabel, DataModelSizes.RemotePDs.Hostname);
                    }
                }
                else
                {
                    remotePD.Hostname = GetString(sgufiRemotePD.PDLabel, DataModelSizes.RemotePDs.Hostname);
                }
                // Status and Version are only decided on creation, so an update leaves the
                // licence-driven status and the version of existing records unchanged.
                if (isNew)
                {
                    if (isRemoteLicensed)
                    {
                        remotePD.Status = RemotePDStatus.Active;
                    }
                    else
                    {
                        remotePD.Status = RemotePDStatus.Inactive;
                    }
                }
                if (isNew)
                {
                    if (sgufiRemotePD.PDType == 4)
                    {
                        remotePD.Version = 2;
                    }
                    else
                    {
                        remotePD.Version = 1;
                    }
                }
                ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
                // New records are created, counted in ImportedRemotePDs and ImportedCount, and
                // logged as ImportExtension. Existing records are saved and logged as
                // UpdateExtension without changing either counter.
                if (isNew)
                {
                    remotePDsService.CreateRemotePD(remotePD);
                    SGUFIAdapterContext adapterContext = base.AdapterContext;
                    adapterContext.ImportedRemotePDs++;
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), base.AdapterContext.ImportedData.System.SystemNr, "RemotePD", LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(base.AdapterContext.AACompany).ToLogBusiness(), base.AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(ConvertCLIQAPIRemotePDType(remotePD.Type)).ToLogBusiness(), remotePD.CLIQGroup, remotePD.CLIQUID), LogBusinessAction.ImportExtension));
                    FileFormatsImportIssues issues = base.AdapterContext.Issues;
                    issues.ImportedCount++;
                }
                else
                {
                    remotePDsService.UpdateRemotePD(remotePD);
                    logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), base.AdapterContext.ImportedData.System.SystemNr, "RemotePD", LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(base.AdapterContext.AACompany).ToLogBusiness(), base.AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(ConvertCLIQAPIRemotePDType(remotePD.Type)).ToLogBusiness(), remotePD.CLIQGroup, remotePD.CLIQUID), LogBusinessAction.UpdateExtension));
                }
            }
        }

        /// <summary>
        /// Maps the raw SGUFI type code to the model type: 2 and 4 become WallPD, 3 becomes
        /// MobilePD, and any other value becomes None.
        /// </summary>
        private RemotePDType ConvertRemotePDType(short sgufiRemotePDType)
        {
            switch (sgufiRemotePDType)
            {
                case 2:
                case 4:
                    return RemotePDType.WallPD;
                case 3:
                    return RemotePDType.MobilePD;
                default:
                    return RemotePDType.None;
            }
        }

        /// <summary>
        /// Maps the model type to the CLIQ API function code used in log entries. None, and any
        /// type other than WallPD or MobilePD, becomes Unknown.
        /// </summary>
        private CLIQAPIFCode ConvertCLIQAPIRemotePDType(RemotePDType remotePDType)
        {
            if (remotePDType == RemotePDType.WallPD)
            {
                return CLIQAPIFCode.WallPD;
            }
            if (remotePDType == RemotePDType.MobilePD)
            {
                return CLIQAPIFCode.MobilePD;
            }
            return CLIQAPIFCode.Unknown;
        }
    }
}
