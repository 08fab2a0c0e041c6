/*
 * Holds one audit-trail row as plain settable properties. The constructor sets all six strings to
 * empty, so a new item has no null text, while DateTime keeps its default value.
 */
using System;

namespace ElvoTor.UIModel.AuditTrail;

public class ViewAuditTrailCylinderItem
{
    public ViewAuditTrailCylinderItem()
    {
        ElementType = "";
        ElementName = "";
        ElementMarking = "";
        KeyHolderCompleteName = "";
        Command = "";
        CommandResult = "";
    }

    public string ElementType { get; set; }
    public string ElementName { get; set; }
    public string ElementMarking { get; set; }
    public string KeyHolderCompleteName { get; set; }
    public DateTime DateTime { get; set; }
    public string Command { get; set; }
    public string CommandResult { get; set; }
}
