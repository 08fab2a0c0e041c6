/*
 * Groups the CLIQ API into sub-interfaces exposed as read-only properties. They cover settings,
 * local and remote PD, authentication, information, systems, system keys, groups, time, accesses,
 * C-key tasks, audit trails, database encryption, device options, firmware upgrade, software and
 * import/export.
 */
namespace ElvoTor.CLIQApi.Interfaces
{
    public interface ICLIQAPI
    {
        ICLIQAPISettings Settings { get; }

        ICLIQAPILocalPD LocalPD { get; }

        ICLIQAPIInformation Information { get; }

        ICLIQAPIAuthentication Authentication { get; }

        ICLIQAPIImportExport ImportExport { get; }

        ICLIQAPISoftware Software { get; }

        ICLIQAPISystems Systems { get; }

        ICLIQAPISystemKeys SystemKeys { get; }

        ICLIQAPIGroups Groups { get; }

        ICLIQAPITime Time { get; }

        ICLIQAPIAccesses Accesses { get; }

        ICLIQAPICKeyTasks CKeyTasks { get; }

        ICLIQAPIAuditTrails AuditTrails { get; }

        ICLIQAPIDatabaseEncryption DatabaseEncryption { get; }
        ICLIQAPIDeviceOptions DeviceOptions { get; }

        ICLIQAPIFirmwareUpgrade FirmwareUpgrade { get; }

        ICLIQAPIRemotePD RemotePD { get; }
    }
}
