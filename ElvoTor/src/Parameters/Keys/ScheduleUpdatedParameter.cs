using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Keys;

/// <summary>
/// Marks that the schedule card changed the key's schedule; its presence is the whole signal.
/// </summary>
public class ScheduleUpdatedParameter : ParameterBase
{
}
