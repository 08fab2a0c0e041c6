/*
 * Gathers imported encrypted firmware entries into four per-type accumulators and then creates and
 * logs the accumulators that ended up with a payload. Save walks the imported list in order and
 * maps each raw code through GetEncryptedFirmwareType. Compare decides whether the entry replaces
 * what its accumulator holds, using IsValidAndCreate as the test for "nothing held yet". After the
 * loop, IsValidAndCreate gates creation a second time, so storing and logging happen only once
 * every entry has been seen. Progress is reported per entry, and cancellation is checked between
 * entries.
 */
using System;
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs;
using ElvoTor.Managers.Logs.Generators.CustomIdentity;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Types.EncryptedFirmwares;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.FileFormats.A2B.Adapters.Base;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.EncryptedFirmwares;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Logs.LogBusinessDataModel;

namespace ElvoTor.FileFormats.A2B.Adapters;

/// <summary>
/// Keeps only the newest imported firmware for each device type and stores and logs one per type.
/// </summary>
public class SGUFIA2BEncryptedFirmwaresAdapter : SGUFIA2BAdapterBase
{
    public SGUFIA2BEncryptedFirmwaresAdapter(SGUFIAdapterContext context) : base(context) { }

    public void Save()
    {
        // One accumulator per type. These start empty, so the first entry of each type always
        // wins.
        var firmwareKey = new EncryptedFirmware();
        var firmwareCylinder = new EncryptedFirmware();
        var firmwareCKey = new EncryptedFirmware();
        var firmwareDownloader = new EncryptedFirmware();

        // The count is read once and serves both as the loop bound and as the progress bar
        // maximum.
        var firmwaresCount = AdapterContext.ImportedData.EncryptedFirmwares.Count;
        
        // The bar starts at zero so that an empty list still shows a defined 0 of 0 state before
        // the loop is skipped.
        ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, firmwaresCount, 0);

        for (var i = 0; i < firmwaresCount; i++)
        {
            // Cancellation is checked before the bar advances to i + 1, so the bar never reports
            // an entry that was not reached.
            ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveA2B);
            ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveA2B, 0, firmwaresCount, i + 1);

            var ef = AdapterContext.ImportedData.EncryptedFirmwares[i];

            EncryptedFirmware firmware = null;
            
            // Several raw codes can map to one type. For example, 32 and 64 both count as CKey and
            // compete for the same slot.
            switch (GetEncryptedFirmwareType(ef.FirmwareType))
            {
                case EncryptedFirmwareType.Key:
                    firmware = firmwareKey;
                    // The fields are overwritten only when the entry is newer than what the
                    // accumulator holds.
                    if (Compare(firmware, ef))
                    {
                        firmware.IDSystem = AdapterContext.IDSystem;
                        // Type holds the mapped enum value, not the raw code, so an accumulator
                        // filled from code 32 and one filled from code 64 both store CKey.
                        firmware.Type = GetEncryptedFirmwareType(ef.FirmwareType);
                        firmware.Version.Major = ef.MajorVersion;
                        firmware.Version.Minor = ef.MinorVersion;
                        // Build is stored as Stamp, which Compare later reads back as the third
                        // and lowest version level.
                        firmware.Version.Stamp = ef.Build;
                        firmware.Firmware = ef.Firmware;
                    }
                    break;
                case EncryptedFirmwareType.Cylinder:
                    firmware = firmwareCylinder;
                    if (Compare(firmware, ef))
                    {
                        firmware.IDSystem = AdapterContext.IDSystem;
                        firmware.Type = GetEncryptedFirmwareType(ef.FirmwareType);
                        firmware.Version.Major = ef.MajorVersion;
                        firmware.Version.Minor = ef.MinorVersion;
                        firmware.Version.Stamp = ef.Build;
                        firmware.Firmware = ef.Firmware;
                    }
                    break;
                case EncryptedFirmwareType.CKey:
                    firmware = firmwareCKey;
                    if (Compare(firmware, ef))
                    {
                        firmware.IDSystem = AdapterContext.IDSystem;
                        firmware.Type = GetEncryptedFirmwareType(ef.FirmwareType);
                        firmware.Version.Major = ef.MajorVersion;
                        firmware.Version.Minor = ef.MinorVersion;
                        firmware.Version.Stamp = ef.Build;
                        firmware.Firmware = ef.Firmware;
                    }
                    break;
                case EncryptedFirmwareType.Downloader:
                    firmware = firmwareDownloader;
                    if (Compare(firmware, ef))
                    {
                        firmware.IDSystem = AdapterContext.IDSystem;
                        firmware.Type = GetEncryptedFirmwareType(ef.FirmwareType);
                        firmware.Version.Major = ef.MajorVersion;
                        firmware.Version.Minor = ef.MinorVersion;
                        firmware.Version.Stamp = ef.Build;
                        firmware.Firmware = ef.Firmware;
                    }
                    break;
                default:
                    // Codes that map to no known type are reported as a wrong-value issue and not
                    // stored.
                    SkipElement(FileFormatsImportIssueElementType.Firmware, LanguageManager[20595], ef.PID.ToString(), FileFormatsImportIssueReason.WrongValue, LanguageManager[1292566], ef.FirmwareType.ToString());
                    // The continue only moves on to the next entry, and every accumulator keeps
                    // its current contents.
                    continue;
            }
        }

        var encryptedFirmwareTransceiver = ServiceLocator.Current.GetService<IEncryptedFirmwaresService>();
        var logManager = ServiceLocator.Current.GetService<ILogManager>();
        
        // Types that never appeared still hold no firmware bytes, so nothing is created or logged
        // for them.
        if (IsValidAndCreate(firmwareKey))
        {
            encryptedFirmwareTransceiver.CreateEncryptedFirmware(firmwareKey);
            // The log entry carries the current user, the imported system number and an identity
            // generated from the firmware just created, so each stored type gets exactly one
            // business log line.
            logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, LanguageManager[1292641], LogBusinessEntityType.EncryptedFirmware, new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(firmwareKey)), LogBusinessAction.MigrateSystem));
        }

        if (IsValidAndCreate(firmwareCylinder))
        {
            encryptedFirmwareTransceiver.CreateEncryptedFirmware(firmwareCylinder);
            logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, LanguageManager[1292641], LogBusinessEntityType.EncryptedFirmware, new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(firmwareCylinder)), LogBusinessAction.MigrateSystem));
        }

        if (IsValidAndCreate(firmwareCKey))
        {
            encryptedFirmwareTransceiver.CreateEncryptedFirmware(firmwareCKey);
            logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, LanguageManager[1292641], LogBusinessEntityType.EncryptedFirmware, new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(firmwareCKey)), LogBusinessAction.MigrateSystem));
        }

        if (IsValidAndCreate(firmwareDownloader))
        {
            encryptedFirmwareTransceiver.CreateEncryptedFirmware(firmwareDownloader);
            logManager.LogBusiness(new LogBusinessSGUFIImportEncryptedFirmwareMessage(logManager.GetCurrentUserInformation(), AdapterContext.ImportedData.System.SystemNr, LanguageManager[1292641], LogBusinessEntityType.EncryptedFirmware, new LogBusinessCustomEntityIDInformation(new EncryptedFirmwareCustomIDGenerator().GenerateCustomIdentity(firmwareDownloader)), LogBusinessAction.MigrateSystem));
        }
    }
    
    /// <summary>
    /// Codes not listed here map to None, which the caller treats as unknown.
    /// </summary>
    private EncryptedFirmwareType GetEncryptedFirmwareType(short typeCode)
    {
        // Worked cases: code 64 gives CKey and fills the CKey slot, while code 20 falls to default
        // and gives None, which Save reports as a wrong value.
        switch (typeCode)
	    {
		    case 16:
                return EncryptedFirmwareType.Downloader;
            case 32:
            case 64:
                return EncryptedFirmwareType.CKey;
            case 65:
                return EncryptedFirmwareType.Key;
            case 96:
                return EncryptedFirmwareType.Cylinder;
            default:
                return EncryptedFirmwareType.None;
	    }
    }
    
    /// <summary>
    /// A firmware counts as usable only when it has a non-empty byte payload.
    /// </summary>
    private bool IsValidAndCreate(EncryptedFirmware firmware)
    {
        // A null firmware counts as not usable rather than failing, so Compare returns true for
        // it.
        if (firmware == null)
        {
            return false;
        }

        if (firmware.Firmware == null)
        {
            return false;
        }

        // An empty array is treated the same as a missing one. An accumulator filled only with an
        // empty payload can therefore be replaced by any later entry of its type, whatever that
        // entry's version, and is never created.
        return firmware.Firmware.Length != 0;
    }
    
    /// <summary>
    /// Returns true when the entry should replace the held firmware: always if nothing usable is
    /// held, otherwise when its major, minor, then build is higher. Equal versions keep the earlier
    /// entry; for example 2.3.7 replaces 2.3.5, but 2.3.5 does not replace 2.3.5.
    /// </summary>
    private bool Compare(EncryptedFirmware firmware, SGUFISectionEncryptedFirmwares_1_0 sgufi)
    {
        // A held firmware with no usable payload is always replaced, so version numbers are
        // compared only between entries that carry bytes.
        if (!IsValidAndCreate(firmware))
        {
            return true;
        }

        // Each lower level is checked only when every higher level is equal. With 2.3.5 held, an
        // entry 1.9.9 stops here at the major check and returns false, and 3.0.0 returns true.
        if (sgufi.MajorVersion > firmware.Version.Major)
        {
            return true;
        }

        if (sgufi.MajorVersion < firmware.Version.Major)
        {
            return false;
        }

        // Reached only when the major versions match. With 2.3.5 held, 2.4.0 returns true here and
        // 2.2.9 returns false at the next check.
        if (sgufi.MinorVersion > firmware.Version.Minor)
        {
            return true;
        }

        if (sgufi.MinorVersion < firmware.Version.Minor)
        {
            return false;
        }

        // Reached only when major and minor both match. A build that is lower than or equal to the
        // held build falls through to false, which keeps the earlier entry on a tie.
        if (sgufi.Build > firmware.Version.Stamp)
        {
            return true;
        }

        return false;
    }

}
