using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Lockchart;

/// <summary>
/// Carries the auto-fill option chosen in the type selection: its texts, direction and kind.
/// </summary>
public class LockchartAutoFillSelectedOptionParameter : ParameterBase
{
    public LockchartAutoFillSelectedOptionParameter(string subtitle, string text, string direction, string type)
    {
        Subtitle = subtitle;
        Text = text;
        Direction = direction;
        Type = type;
    }

    public string Subtitle { get; internal set; }
    public string Text { get; internal set; }
    public string Direction { get; internal set; }
    public string Type { get; internal set; }
}
