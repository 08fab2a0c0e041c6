/*
 * Access change kinds logged as events. Values 9 and 10 are LOT forms of RemoveAccessProgrammed
 * (5) and RemoveAccessRequired (1).
 */
namespace ElvoTor.Types.Events;

public enum EventAccessChangeType
{
    None                    = 0,
    RemoveAccessRequired     = 1,
    RemoveAccessCancelled    = 2,
    SettingAccessRequired    = 3,
    SettingAccessCancelled   = 4,
    RemoveAccessProgrammed   = 5,
    SettingAccessProgrammed  = 6,
    LOALListDeleted          = 7,
    Reprogramming            = 8,
    RemoveAccessProgrammedLOT = 9,
    RemoveAccessRequiredLOT = 10
}
