/*
 * Carries four independent copy choices (accesses, validity, schedule and key holder), each set
 * from the matching constructor argument.
 */
using ElvoTor.DataModel.SubModel.Cylinders;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class BrokenLostOptionsParameter : ParameterBase
{
    /// <summary>
    /// All four arguments are bool, so arguments passed in the wrong order still compile and land
    /// in the wrong properties.
    /// </summary>
    public BrokenLostOptionsParameter(bool copyAccesses, bool copyValidity, bool copySchedule, bool copyKeyHolder)
    {
        CopyAccesses = copyAccesses;
        CopyValidity = copyValidity;
        CopySchedule = copySchedule;
        CopyKeyHolder = copyKeyHolder;
    }

    public bool CopyAccesses { get; internal set; }
    public bool CopyValidity { get; internal set; }
    public bool CopySchedule { get; internal set; }
    public bool CopyKeyHolder { get; internal set; }
}
