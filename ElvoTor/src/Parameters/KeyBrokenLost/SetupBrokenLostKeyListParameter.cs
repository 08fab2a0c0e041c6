/*
 * Bundles an ElectronicKey, a title, a JobCarrier and an integer LOTAvailableMemory value.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;
using ElvoTor.Types;
using ElvoTor.Types.Jobs;

namespace ElvoTor.Parameters.KeyBrokenLost;

public class SetupBrokenLostKeyListParameter : ParameterBase
{
    /// <summary>
    /// Omitted trailing arguments default to JobCarrier.CKey and 0, so callers may pass just the
    /// key and the title.
    /// </summary>
    public SetupBrokenLostKeyListParameter(ElectronicKey electronicKey, string title, JobCarrier carrier = JobCarrier.CKey, int lotAvailable = 0)
    {
        ElectronicKey = electronicKey;
        Title = title;
        JobCarrier = carrier;
        LOTAvailableMemory = lotAvailable;
    }

    public ElectronicKey ElectronicKey { get; internal set; }
    public string Title { get; internal set; }
    public JobCarrier JobCarrier { get; internal set; }
    public int LOTAvailableMemory { get; internal set; }
}
