/*
 * Holds one key audit-trail row as plain settable properties. The constructor sets all seven
 * strings to empty, so a new item carries no null text.
 */
using System;

namespace ElvoTor.UIModel.AuditTrail;

public class ViewAuditTrailKeyItem
{
    public ViewAuditTrailKeyItem()
    {
        ElementType = "";
        ElementName = "";
        ElementMarking = "";
        ElementAltMarking = "";
        Command = "";
        CommandResult = "";
        KeyHolderCompleteName = "";
    }

    public string ElementType { get; set; }
    public string ElementName { get; set; }
    public string ElementMarking { get; set; }
    public string ElementAltMarking { get; set; }
    /// <summary>
    /// The constructor does not set this, so it stays DateTime.MinValue until assigned.
    /// </summary>
    public DateTime DateTime { get; set; }
    public string Command { get; set; }
    public string CommandResult { get; set; }
    public string KeyHolderCompleteName { get; set; }
}
