/*
 * Carries three independent hand-in choices: whether to clean validity, schedule and accesses.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.HandOutIn;

public class SelectHandInCleanOptionParameter : ParameterBase
{
    public SelectHandInCleanOptionParameter(bool cleanValidity, bool cleanSchedule, bool cleanAccesses)
    {
        CleanValidity = cleanValidity;
        CleanSchedule = cleanSchedule;
        CleanAccesses = cleanAccesses;
    }

    /// <summary>
    /// Internal setters let code in this assembly adjust a choice after construction.
    /// </summary>
    public bool CleanValidity { get; internal set; }
    public bool CleanSchedule { get; internal set; }
    public bool CleanAccesses { get; internal set; }
}
