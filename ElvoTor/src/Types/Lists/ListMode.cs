/*
 * Modes a list view runs in; 0 is Normal, the default. Value 2 is Static, and values 1 and 3 to 7
 * name kinds of selection.
 */
namespace ElvoTor.Types.Lists;

public enum ListMode
{
    Normal                  = 0,
    Selection               = 1,
    Static                  = 2,
    HandInSelection         = 3,
    HandOutSelection        = 4,
    BrokenLostSelection     = 5,
    ScheduleTemplateSelection = 6,
    CylinderSelection       = 7
}
