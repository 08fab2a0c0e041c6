/*
 * Describes one hand-out record for display. The name and both markings start empty, both times
 * start at DateTime.MinValue, and Type starts at KeysInPossessionListItemType.None until a caller
 * fills them in.
 */
using System;
using ElvoTor.DataModel.Lists.KeysInPossessionList;

namespace ElvoTor.UIModel.Events;

public class ViewEventHandOutItem
{
    public ViewEventHandOutItem()
    {
        Name = "";
        Marking = "";
        AltMarking = "";
        HandOutDateTime = DateTime.MinValue;
        HandInDateTime = DateTime.MinValue;
        Type = KeysInPossessionListItemType.None;
    }

    public string Name { get; set; }
    public string Marking { get; set; }
    public string AltMarking { get; set; }
    public DateTime HandOutDateTime { get; set; }
    public DateTime HandInDateTime { get; set; }
    public KeysInPossessionListItemType Type { get; set; }
}
