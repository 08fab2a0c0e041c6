/*
 * Identifies the UI fragments by fixed numbers. Values 1 to 4 carry Test names, and 5 to 24 name
 * views from SideBar to RemoteList. Every value from 0 to 24 is used once.
 */
namespace ElvoTor.Types.Fragments;

public enum FragmentType
{
    None            = 0,
    Test            = 1,
    Test2           = 2,
    TestNoTransition= 3,
    TestRefresh     = 4,
    SideBar         = 5,
    Landing         = 6,
    CKeyList        = 7,
    Settings        = 8,
    CKeySettings    = 9,
    CKeysUserList   = 10,
    CylinderList    = 11,
    KeyList         = 12,
    GeneralSettings = 13,
    PersonList      = 14,
    EmployeeList    = 15,
    VisitorList     = 16,
    KeysInPossessionList = 17,
    Lockchart       = 18,
    HandOutInSelection   = 19,
    HandOut = 20,
    HandIn  = 21,
    Schedule = 22,
    ScheduleView = 23,
    RemoteList = 24
}
