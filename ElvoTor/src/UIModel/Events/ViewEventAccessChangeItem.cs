/*
 * Carries one access-change event as display text. Every field, DateTime included, is a string,
 * and the constructor sets all eight to empty, so a new item holds no null values.
 */
namespace ElvoTor.UIModel.Events;

public class ViewEventAccessChangeItem
{
    public ViewEventAccessChangeItem()
    {
        Name = "";
        Mark = "";
        AltMark = "";
        Side = "";
        ChangedAccess = "";
        DateTime = "";
        CKeyUserName = "";
        ElementChangedType = "";
    }

    public string Name { get; set; }
    public string Mark { get; set; }
    public string AltMark { get; set; }
    public string Side { get; set; }
    public string ChangedAccess { get; set; }
    public string DateTime { get; set; }
    public string CKeyUserName { get; set; }
    public string ElementChangedType { get; set; }
}
