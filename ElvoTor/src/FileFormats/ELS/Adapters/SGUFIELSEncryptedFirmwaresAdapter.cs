/*
 * Writes the encrypted firmware entries of a parsed SGUFI import into the firmware store for one
 * system, either as a first save or as an update of existing records. Save and Update both walk
 * AdapterContext.ImportedData.EncryptedFirmwares in order, advance the progress bar and check for
 * cancellation per entry, map the raw type code through ConvertHexToFirmwareType and report
 * entries mapping to None via SkipElement. Save keeps one in-memory candidate per type and stores
 * each candidate holding firmware bytes after the loop. Update writes per entry through the
 * service. IsFirmwaresOutOfDate's version comparison decides whether an entry replaces what is
 * held.
 */
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using System;
using ElvoTor.DataModel;
using ElvoTor.Services.Interfaces;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.ELS.Adapters.Base;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.EncryptedFirmwares;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.FileFormats.Types;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Managers.Messages.Interfaces;
using ElvoTor.Messages.Systems;

namespace ElvoTor.FileFormats.ELS.Adapters
{
    /// <summary>
    /// Both public methods expect the base class to provide AdapterContext with the imported data
    /// and the target IDSystem.
    /// </summary>
    public class SGUFIELSEncryptedFirmwaresAdapter : SGUFIELSAdapterBase
    {

        

        public SGUFIELSEncryptedFirmwaresAdapter(SGUFIAdapterContext context)
            : base(context)
        {
        }

        /// <summary>
        /// Collects at most one firmware per type, whichever entry wins the version comparison,
        /// then creates and business-logs up to four records in the fixed order Key, Cylinder,
        /// CKey, Downloader.
        /// </summary>
        public void Save()
        {

            // One candidate per supported type; the switch below picks the matching one so later
            // entries of that type compete with the one already held.
            var encryptedFirmwareKey = new EncryptedFirmware();
            var encryptedFirmwareCylinder = new EncryptedFirmware();
            var encryptedFirmwareCKey = new EncryptedFirmware();
            var encryptedFirmwareDownloader = new EncryptedFirmware();

            var importCount = AdapterContext.ImportedData.EncryptedFirmwares.Count;
            // The bar spans 0 to importCount and starts at 0; each pass sets it to a + 1, so three
            // entries show 1, 2 and 3.
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, importCount, 0);
            for (int a = 0; a < importCount; a++)
            {
                // Checked before the entry is touched, so a cancel takes effect between entries
                // and never halfway through filling a candidate.
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveELS, 0, importCount, (a + 1));

                var firmware = AdapterContext.ImportedData.EncryptedFirmwares[a];
                EncryptedFirmware encryptedFirmware = null;

                var firmwareType = ConvertHexToFirmwareType(firmware.FirmwareType);
                if (firmwareType == EncryptedFirmwareType.None)
                {
                    // The entry is reported as having a wrong firmware type value under its PID
                    // and then left out; it never reaches a candidate.
                    SkipElement(FileFormatsImportIssueElementType.Firmware, Language.strFirmware, firmware.PID.ToString(), 
                        FileFormatsImportIssueReason.WrongValue, LanguageManager[Placeholders.FirmwareType], firmwareType.ToString());
                    continue;
                }
                else
                {
                    bool shouldSet = false;
                    switch (firmwareType)
                    {
                        case EncryptedFirmwareType.Key:

                            encryptedFirmware = encryptedFirmwareKey;
                            // A candidate without firmware bytes counts as out of date, so the
                            // first valid entry of a type is always taken; a later entry replaces
                            // it only with an equal or higher version.
                            shouldSet = IsFirmwaresOutOfDate(encryptedFirmware, firmware);
                            break;
                        case EncryptedFirmwareType.Cylinder:

                            encryptedFirmware = encryptedFirmwareCylinder;
                            shouldSet = IsFirmwaresOutOfDate(encryptedFirmware, firmware);
                            break;
                        case EncryptedFirmwareType.CKey:

                            encryptedFirmware = encryptedFirmwareCKey;
                            shouldSet = IsFirmwaresOutOfDate(encryptedFirmware, firmware);
                            break;
                        case EncryptedFirmwareType.Downloader:

                            encryptedFirmware = encryptedFirmwareDownloader;
                            shouldSet = IsFirmwaresOutOfDate(encryptedFirmware, firmware);
                            break;
                    }

                    // Only the chosen candidate is overwritten, including its bytes; if the
                    // winning entry carries empty bytes the candidate stays invalid and the next
                    // entry of that type wins on any version.
                    if (shouldSet)
                    {
                        encryptedFirmware.IDSystem = AdapterContext.IDSystem;
                        encryptedFirmware.Type = firmwareType;
                        encryptedFirmware.Version.Major = firmware.MajorVersion;
                        encryptedFirmware.Version.Minor = firmware.MinorVersion;
                        encryptedFirmware.Version.Stamp = firmware.Build;
                        encryptedFirmware.Firmware = firmware.Firmware;
                    }
                }
            }

            // Services are resolved after the loop, so a cancelled or skipped-only import stores
            // nothing and logs nothing.
            var encryptedFirmwadeService = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();
            var logManager = ServiceLocator.Current.GetService<ILogManager>();

            // Types that never received a usable entry fail this check and are neither created nor
            // logged.
            if (IsEncryptedFirmwareValid(encryptedFirmwareKey))
            {
                encryptedFirmwadeService.CreateEncryptedFirmware(encryptedFirmwareKey);
                // The log entry identifies the system by the imported SystemNr and the firmware by
                // the identity the generator builds from the stored candidate.
                logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr, Language.strFirmware, LogBusinessEntityType.EncryptedFirmware,
                    new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(encryptedFirmwareKey)), LogBusinessAction.Import));
            }
            if (IsEncryptedFirmwareValid(encryptedFirmwareCylinder))
            {
                encryptedFirmwadeService.CreateEncryptedFirmware(encryptedFirmwareCylinder);
                logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr, Language.strFirmware, LogBusinessEntityType.EncryptedFirmware,
                    new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(encryptedFirmwareCylinder)), LogBusinessAction.Import));
            }
            if (IsEncryptedFirmwareValid(encryptedFirmwareCKey))
            {
                encryptedFirmwadeService.CreateEncryptedFirmware(encryptedFirmwareCKey);
                logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr, Language.strFirmware, LogBusinessEntityType.EncryptedFirmware,
                    new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(encryptedFirmwareCKey)), LogBusinessAction.Import));

            }
            if (IsEncryptedFirmwareValid(encryptedFirmwareDownloader))
            {
                encryptedFirmwadeService.CreateEncryptedFirmware(encryptedFirmwareDownloader);
                logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                    AdapterContext.ImportedData.System.SystemNr, Language.strFirmware, LogBusinessEntityType.EncryptedFirmware,
                    new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(encryptedFirmwareDownloader)), LogBusinessAction.Import));

            }
        }

        /// <summary>
        /// Replaces the system's firmwares with the imported ones entry by entry, creating or
        /// updating records and sending a change message after each write.
        /// </summary>
        public void Update()
        {
            var encryptedFirmwareService = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();
            // The delete runs only when the import has entries, so an empty import leaves the
            // stored firmwares untouched.
            if (AdapterContext.ImportedData.EncryptedFirmwares.Count > 0)
                encryptedFirmwareService.DeleteEncryptedFirmwaresBySystem(AdapterContext.IDSystem);

            var importCount = AdapterContext.ImportedData.EncryptedFirmwares.Count;
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, importCount, 0);
            for (int a = 0; a < importCount; a++)
            {
                ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateELS);
                ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateELS, 0, importCount, (a + 1));

                var firmware = AdapterContext.ImportedData.EncryptedFirmwares[a];

                var firmwareType = ConvertHexToFirmwareType(firmware.FirmwareType);
                if (firmwareType == EncryptedFirmwareType.None)
                {
                    SkipElement(FileFormatsImportIssueElementType.Firmware, Language.strFirmware, firmware.PID.ToString(),
                        FileFormatsImportIssueReason.WrongValue, LanguageManager[Placeholders.FirmwareType], firmwareType.ToString());
                    continue;
                }

                bool shouldSet = false;
                bool isUpdate = true;
                // Lookup is per system and type; the delete above has already run when the import
                // holds any entries.
                EncryptedFirmware encryptedFirmware = encryptedFirmwareService.GetEncryptedFirmwareByType(AdapterContext.IDSystem, firmwareType);

                // With no stored record a new one is built for this system and type, marked as a
                // create and forced to be written regardless of version.
                if (encryptedFirmware == null)
                {
                    encryptedFirmware = new EncryptedFirmware();
                    encryptedFirmware.IDSystem = AdapterContext.IDSystem;
                    encryptedFirmware.Type = firmwareType;

                    isUpdate = false;
                    shouldSet = true;
                }

                // An existing record is overwritten only when the imported version is equal or
                // higher, using the same rule as Save.
                if (!shouldSet)
                    shouldSet = IsFirmwareUpdateNeeded(encryptedFirmware, firmware);

                if (shouldSet)
                {
                    // Identity and type stay as found or as set above; only the version triple and
                    // the bytes come from the file entry.
                    encryptedFirmware.Version.Major = firmware.MajorVersion;
                    encryptedFirmware.Version.Minor = firmware.MinorVersion;
                    encryptedFirmware.Version.Stamp = firmware.Build;
                    encryptedFirmware.Firmware = firmware.Firmware;

                    var logManager = ServiceLocator.Current.GetService<ILogManager>();
                    // Updates log as UpdateExtension and creates as ImportExtension, both with the
                    // firmware-updated text.
                    if (isUpdate)
                    {
                        encryptedFirmwareService.UpdateEncryptedFirmware(encryptedFirmware);
                        logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                            AdapterContext.ImportedData.System.SystemNr, Language.strFirmwareUpdated, LogBusinessEntityType.EncryptedFirmware,
                            new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(encryptedFirmware)),
                            LogBusinessAction.UpdateExtension));
                    }
                    else
                    {
                        encryptedFirmwareService.CreateEncryptedFirmware(encryptedFirmware);
                        logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(),
                            AdapterContext.ImportedData.System.SystemNr, Language.strFirmwareUpdated, LogBusinessEntityType.EncryptedFirmware,
                            new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(encryptedFirmware)),
                            LogBusinessAction.ImportExtension));
                    }

                    // Sent inside the loop, once for each record written, not once per import.
                    ServiceLocator.Current.GetService<IMessageManager>().Send(new EncryptedFirmwaresChangedMessage());
                }
            }
        }

        /// <summary>
        /// Maps the raw type code from the file to a firmware type; 0x20 and 0x40 both yield CKey,
        /// 0x10 Downloader, 0x41 Key, 0x60 Cylinder, and every other code None, which callers treat
        /// as a skipped entry.
        /// </summary>
        private EncryptedFirmwareType ConvertHexToFirmwareType(Int16 firmwareType)
        {
            switch (firmwareType)
            {
                case 0x20:
                case 0x40:
                    return EncryptedFirmwareType.CKey;
                case 0x10:
                    return EncryptedFirmwareType.Downloader;
                case 0x41:
                    return EncryptedFirmwareType.Key;
                case 0x60:
                    return EncryptedFirmwareType.Cylinder;
                default:
                    return EncryptedFirmwareType.None;
            }
        }

        /// <summary>
        /// A firmware counts as usable only when the object exists and its byte array is present
        /// and non-empty.
        /// </summary>
        private bool IsEncryptedFirmwareValid(EncryptedFirmware encryptedFirmware)
        {
            if (encryptedFirmware == null)
                return false;

            if (encryptedFirmware.Firmware == null)
                return false;

            return encryptedFirmware.Firmware.Length > 0;
        }

        /// <summary>
        /// Returns true when the stored side has no usable bytes or the file version is equal or
        /// higher, comparing Major, then Minor, then Build against Stamp. Example: stored 2.1.5,
        /// file 2.1.7 gives true at the Build step; file 2.0.9 gives false at the Minor step; file
        /// 2.1.5 reaches the equality check and gives true.
        /// </summary>
        private bool IsFirmwaresOutOfDate(EncryptedFirmware dbFormat, SGUFISectionEncryptedFirmwares_1_0 fileFormat)
        {
            if (!IsEncryptedFirmwareValid(dbFormat))
                return true;

            // Each level decides as soon as the two values differ; only equal values fall through
            // to the next level.
            if (fileFormat.MajorVersion > dbFormat.Version.Major)
                return true;
            if (fileFormat.MajorVersion < dbFormat.Version.Major)
                return false;

            if (fileFormat.MinorVersion > dbFormat.Version.Minor)
                return true;
            if (fileFormat.MinorVersion < dbFormat.Version.Minor)
                return false;

            if (fileFormat.Build > dbFormat.Version.Stamp)
                return true;
            if (fileFormat.Build < dbFormat.Version.Stamp)
                return false;

            // Reached only when all three parts are equal, so an identical version still counts as
            // out of date and the newer entry replaces the held one.
            if (fileFormat.MajorVersion == dbFormat.Version.Major)
                if (fileFormat.MinorVersion == dbFormat.Version.Minor)
                    if (fileFormat.Build == dbFormat.Version.Stamp)
                        return true;

            return false;
        }

        /// <summary>
        /// Update's decision uses the same comparison as Save, so both paths treat an equal version
        /// as a reason to rewrite.
        /// </summary>
        private bool IsFirmwareUpdateNeeded(EncryptedFirmware dbFormat, SGUFISectionEncryptedFirmwares_1_0 fileFormat)
        {
            return IsFirmwaresOutOfDate(dbFormat, fileFormat);
        }
    }
}
