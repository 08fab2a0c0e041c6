/*
 * File operations logged as events: import, export and backup. No member has value 5, so a stored
 * 5 matches no name.
 */
namespace ElvoTor.Types.Events;

public enum EventFileManagementType
{
    None             =      0,
    ImportELS        =      1,
    ImportELSExtension =    2,
    ImportA2B        =      3,
    ImportXML        =      4,
    ImportXMLExtension  =   6,
    ExportXML        =      7,
    RestoreSingleBackup =   8,
    CreateSingleBackup =    9,
    RestoreFullBackup =     10,
    CreateFullBackup  =     11
}
