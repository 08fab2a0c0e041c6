/*
 * Pairs a JobCarrier with an integer LOTAvailable value; the constructor stores both as given,
 * with no range check.
 */
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class LostKeyBlockCylindersParameter : ParameterBase
{
    public LostKeyBlockCylindersParameter(JobCarrier jobCarrier, int lotAvailable)
    {
        JobCarrier = jobCarrier;
        LOTAvailable = lotAvailable;
    }

    public JobCarrier JobCarrier { get; internal set; }
    public int LOTAvailable { get; internal set; }
}
