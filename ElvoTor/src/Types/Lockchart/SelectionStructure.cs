/*
 * Groupings a selection can be built from; value 0 is the default.
 */
namespace ElvoTor.Types.Lockchart;

public enum SelectionStructure
{
    CLIQStructure       = 0,
    PhysicalElements    = 1,
    ElectronicElements  = 2
}
