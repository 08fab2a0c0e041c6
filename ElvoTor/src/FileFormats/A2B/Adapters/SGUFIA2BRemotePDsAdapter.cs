/*
 * Creates a RemotePD database record for each imported RemotePDs entry and logs each creation as a
 * business event. Save first reads the remote licence; when licensed, it rejects the whole section
 * if the count exceeds the allowed maximum. Each entry then gets its PID validated, its text
 * fields copied, its type mapped, and its firmware version resolved through the electronic-product
 * and firmware lookups. After that the entry is sent to IRemotePDsTransceiver and the import
 * counters go up. The two private converters map the file's numeric type to the database enum, and
 * the enum to the API function code used in the log.
 */
using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.RemotePDs;
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.License.Interfaces;
using ElvoTor.FileFormats.Types;
using ElvoTor.CLIQ.CLIQObjects;
using System.Linq;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.RemotePDs;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.CKeys;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Firmwares;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.Types.RemotePDs;

namespace ElvoTor.FileFormats.A2B.Adapters
{
    /// <summary>
    /// <para>Adapter for data SGUFI 1.4, section RemotePDs.</para>
    /// </summary>
    public class SGUFIA2BRemotePDsAdapter : SGUFIA2BAdapterBase
    {
        /// <summary>
        /// <para>Initializes adapter.</para>
        /// </summary>
        /// <param name="context">Context of adapter.</param>
        public SGUFIA2BRemotePDsAdapter(SGUFIAdapterContext context) : base(context)
        {

        }

        /// <summary>
        /// <para>Saves data in database.</para>
        /// </summary>
        public void Save()
        {
            var CLIQLicenseManager = ServiceLocator.Current.GetService<ICLIQLicenseManager>();
            SGUFIAdapterConverters Converters = new SGUFIAdapterConverters();
            // The licence flag is read once and drives both the count cap and the status given to
            // every record.
            var IsLicensed = CLIQLicenseManager.IsRemoteLicensed();

            var ManyRPDs = AdapterContext.ImportedData.RemotePDs.Count;

            if(IsLicensed)
            {
                // The cap is checked before the loop, so an oversized import creates no records;
                // for example, 12 entries against a maximum of 10 throws at once. Unlicensed
                // imports skip the cap.
                if(ManyRPDs > CLIQLicenseManager.GetMaxAvailableWPD())
                {
                    LogManager.LogException(new RemotePDsImportingMaximumPerSystemReachedException());
                    throw new RemotePDsImportingMaximumPerSystemReachedException();
                }
            }

            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, ManyRPDs, 0);

            for (int i = 0; i < ManyRPDs; i++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, ManyRPDs, i + 1);

                SGUFISectionRemotePDs_1_4 RPD_1_4 = AdapterContext.ImportedData.RemotePDs[i];

                RemotePD RemotePD = new ElvoTor.DataModel.RemotePD();

                RemotePD.IDSystem = AdapterContext.IDSystem;

                // A PID of zero or below is logged and thrown, which ends the loop. Records
                // earlier in the list have already been passed to CreateRemotePD.
                if (RPD_1_4.PID <= 0)
                {
                    LogManager.LogException(new RemotePDsImportingInvalidDataException(RPD_1_4.PID.ToString(),"", RPD_1_4.PID.ToString()));
                    throw new RemotePDsImportingInvalidDataException(RPD_1_4.PID.ToString(), "", RPD_1_4.PID.ToString());
                }

                RemotePD.ID = RPD_1_4.PID;

                // The largest PID seen so far is kept in the shared lookups; after PIDs 7 and 3 it
                // stays 7.
                AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD = Math.Max(AdapterContext.ImportedData.Lookups.IDs.MaxIDRemotePD, RemotePD.ID);

                RemotePD.IDExternal = RPD_1_4.IDPD.ToString();
                RemotePD.Name = GetString(RPD_1_4.PDName, ElvoTor.DataModel.Sizes.DataModelSizes.RemotePDs.Name);
                RemotePD.Marking = GetString(RPD_1_4.PDMark, ElvoTor.DataModel.Sizes.DataModelSizes.RemotePDs.Marking);

                RemotePD.Type = Convert_SGUFIRemotePDType_To_DB_RemotePDType(RPD_1_4.PDType);
                RemotePD.MACAddress = GetString(RPD_1_4.MAC, ElvoTor.DataModel.Sizes.DataModelSizes.RemotePDs.MACAddress);
                RemotePD.CLIQGroup = RPD_1_4.RefGroup;
                RemotePD.CLIQUID = RPD_1_4.RefUID;

                // The product ID comes from PIDElecProduct and falls back to PIDElecProductHW when
                // that is 0; for example, 0 and 14 give 14. If both are 0, FirmwareVersion keeps
                // the default object set below.
                int IDUpgradeFW = 0;
                IDUpgradeFW = RPD_1_4.PIDElecProduct;

                if(IDUpgradeFW == 0)
                {
                    IDUpgradeFW = RPD_1_4.PIDElecProductHW;
                }
                

                int IDFirmware = 0;

                RemotePD.FirmwareVersion = new FirmwareVersion();

                if (IDUpgradeFW > 0)
                {
                    if (AdapterContext.ImportedData.Lookups.DictionaryElectronicProducts.TryGetValue(IDUpgradeFW, out SGUFISectionElectronicProducts_1_20 eProduct))
                    {
                        IDFirmware = eProduct.PIDFirmware;

                        // A product whose firmware ID is not in the lookup gets version 0.0.0.
                        if (AdapterContext.ImportedData.Lookups.DictionaryFirmwares.TryGetValue(IDFirmware, out SGUFISectionFirmwares_1_15 firmware))
                        {
                            RemotePD.FirmwareVersion = new FirmwareVersion(firmware.MajorVersion, firmware.MinorVersion, firmware.VersionStamp);
                        }
                        else
                        {
                            RemotePD.FirmwareVersion = new FirmwareVersion(0, 0, 0);
                        }
                    }
                    else
                    {
                        // The method does not return here, so if SkipElement returns, the record
                        // is still created with the default FirmwareVersion.
                        SkipElement(FileFormatsImportIssueElementType.RemotePD, RemotePD.Marking , RemotePD.ID.ToString(), FileFormatsImportIssueReason.CannotFindElectronicProduct, LanguageManager["FileFormats_FileFormatsImportIssueForeignKeyNotFoundAnd"], IDUpgradeFW.ToString());
                    }
                }

                RemotePD.Hostname = GetString(RPD_1_4.PDLabel, ElvoTor.DataModel.Sizes.DataModelSizes.RemotePDs.Hostname);

                if(IsLicensed)
                {
                    RemotePD.Status = ElvoTor.DataModel.SubModel.RemotePDs.RemotePDStatus.Active;
                }
                else
                {
                    // The |= combines Inactive with whatever Status value the new RemotePD object
                    // starts with.
                    RemotePD.Status |= ElvoTor.DataModel.SubModel.RemotePDs.RemotePDStatus.Inactive;
                }

                

                // The counters and the business log are updated only after CreateRemotePD returns
                // without throwing.
                ServiceLocator.Current.GetService<IRemotePDsTransceiver>().CreateRemotePD(RemotePD);
                AdapterContext.ImportedRemotePDs++;
                var __logManager__ = ServiceLocator.Current.GetService<ILogManager>();
                // The log ID is built from the company code, the system number, the function code
                // derived from the mapped type, and the record's CLIQ group and UID.
                __logManager__.LogBusiness(new LogBusinessSGUFIImportMessage(__logManager__.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, "Created", LogBusinessEntityType.RemotePD, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(AdapterContext.AACompany).ToLogBusiness(), AdapterContext.ImportedData.System.SystemNr, FCode.FromCLIQAPIFCode(Convert_DB_RemotePDType_To_CLIQAPIFCode(RemotePD.Type)).ToLogBusiness(), RemotePD.CLIQGroup, RemotePD.CLIQUID), LogBusinessAction.MigrateSystem));
                AdapterContext.Issues.ImportedCount++;

            }
        }

        /// <summary>
        /// <para>Converts SGUFI remote PD type to database remote PD type.</para>
        /// </summary>
        /// <param name="type">SGUFI remote PD type.</param>
        private RemotePDType Convert_SGUFIRemotePDType_To_DB_RemotePDType(short type)
        {
            // A file type of 2 maps to WallPD and 3 to MobilePD; any other value, such as 0 or 5,
            // maps to None.
            switch (type)
            {
                case 2:
                    return RemotePDType.WallPD;
                case 3:
                    return RemotePDType.MobilePD;
                default:
                    return RemotePDType.None;
            }
        }

        /// <summary>
        /// <para>Converts database remote PD type to API function code.</para>
        /// </summary>
        /// <param name="type">Database remote PD type.</param>
        private CLIQAPIFCode Convert_DB_RemotePDType_To_CLIQAPIFCode(RemotePDType type)
        {
            // None maps to Unknown here, so a file type of 5 reaches the log as Unknown.
            switch (type)
            {
                case RemotePDType.WallPD:
                    return CLIQAPIFCode.WallPD;
                case RemotePDType.MobilePD:
                    return CLIQAPIFCode.MobilePD;
                default:
                    return CLIQAPIFCode.Unknown;
            }
        }

    }
}
