/*
 * Maps a basicSchedule element as either alwaysValid, neverValid or seven day time windows. The
 * private backing objects are not serialized. The Specified properties decide the output: a flag
 * element is written only when its flag is true, and the day windows only when neither flag is.
 * The constructor fills every day, so the windows start non-null.
 */
using System.Xml.Serialization;
namespace ElvoTor.FileFormats.XML.Sections;
[XmlType(TypeName = "basicSchedule")]
public class XMLBasicSchedule
{
    private XMLAlwaysValid AlwaysValidElement { get; set; } = new XMLAlwaysValid();
    private XMLNeverValid NeverValidElement { get; set; } = new XMLNeverValid();

    public XMLBasicSchedule()
    {
        Sunday = new XMLDayTimeWindow();
        Monday = new XMLDayTimeWindow();
        Tuesday = new XMLDayTimeWindow();
        Wednesday = new XMLDayTimeWindow();
        Thursday = new XMLDayTimeWindow();
        Friday = new XMLDayTimeWindow();
        Saturday = new XMLDayTimeWindow();
    }

    [XmlElement("alwaysValid")]
    public XMLAlwaysValid AlwaysValid
    {
        // The setter ignores the incoming value and only marks the flag true, so deserializing any
        // alwaysValid element, or assigning anything including null, switches the schedule to
        // always valid.
        get => AlwaysValidElement; set
        {
            AlwaysValidElement.AlwaysValid = true;
        }
    }
    [XmlElement("neverValid")]
    public XMLNeverValid NeverValid
    {
        get => NeverValidElement; set
        {
            NeverValidElement.NeverValid = true;
        }
    }
    [XmlElement("sundayTimeWindow")]
    public XMLDayTimeWindow Sunday { get; set; }
    [XmlElement("mondayTimeWindow")]
    public XMLDayTimeWindow Monday { get; set; }
    [XmlElement("tuesdayTimeWindow")]
    public XMLDayTimeWindow Tuesday { get; set; }
    [XmlElement("wednesdayTimeWindow")]
    public XMLDayTimeWindow Wednesday { get; set; }
    [XmlElement("thursdayTimeWindow")]
    public XMLDayTimeWindow Thursday { get; set; }
    [XmlElement("fridayTimeWindow")]
    public XMLDayTimeWindow Friday { get; set; }
    [XmlElement("saturdayTimeWindow")]
    public XMLDayTimeWindow Saturday { get; set; }

    public bool AlwaysValidSpecified { get => AlwaysValid.AlwaysValid; }
    public bool NeverValidSpecified { get => NeverValid.NeverValid; }
    /// <summary>
    /// Example: after AlwaysValid is set, AlwaysValidSpecified is true and all seven day Specified
    /// values are false. Only an empty alwaysValid element is written, because XMLAlwaysValid
    /// suppresses its own inner flag.
    /// </summary>
    public bool SundaySpecified { get => !(AlwaysValid.AlwaysValid || NeverValid.NeverValid); }
    public bool MondaySpecified { get => !(AlwaysValid.AlwaysValid || NeverValid.NeverValid); }
    public bool TuesdaySpecified { get => !(AlwaysValid.AlwaysValid || NeverValid.NeverValid); }
    public bool WednesdaySpecified { get => !(AlwaysValid.AlwaysValid || NeverValid.NeverValid); }
    public bool ThursdaySpecified { get => !(AlwaysValid.AlwaysValid || NeverValid.NeverValid); }
    public bool FridaySpecified { get => !(AlwaysValid.AlwaysValid || NeverValid.NeverValid); }
    public bool SaturdaySpecified { get => !(AlwaysValid.AlwaysValid || NeverValid.NeverValid); }
}
