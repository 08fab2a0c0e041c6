/*
 * Holds one status-change event as text. All five strings, the timestamp among them, start empty,
 * so a new item carries no nulls.
 */
namespace ElvoTor.UIModel.Events;

public class ViewEventStatusChangeItem
{
    public ViewEventStatusChangeItem()
    {
        ChangedStatus = "";
        DateTime = "";
        CKeyUserName = "";
        KeyHolderName = "";
        Comments = "";
    }

    public string ChangedStatus { get; set; }
    public string DateTime { get; set; }
    public string CKeyUserName { get; set; }
    public string KeyHolderName { get; set; }
    public string Comments { get; set; }
}
