/*
 * Lists entity kinds for business logging. Numbering is implicit, from None = 0 to
 * EncryptedFirmware = 19, so the order of the members fixes each value.
 */
namespace ElvoTor.Managers.Logs.Types
{
    public enum LogBusinessEntityType
    {
        None,
        Installation,
        SystemAdministration,
        KeyLine,
        MechanicalKey,
        KeyGroup,
        ElectronicKey,
        Cylinder,
        CylinderGroup,
        CKey,
        Lockchart,
        Setting,
        Employee,
        Visitor,
        System,
        User,
        HandOut,
        KeyScheduleTemplate,
        RemotePD,
        EncryptedFirmware
    }
}
