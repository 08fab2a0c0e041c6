using ElvoTor.DataModel;
using ElvoTor.Types.Keys;

namespace ElvoTor.Utils.Keys
{
    /// <summary>
    /// Outcome of a key detection: the key that was being edited, the key now found in the
    /// programming device and the status comparing both.
    /// </summary>
    public class KeyDetectorResult
    {
        public KeyDetectorResult(KeyDetectorStatus status)
        {
            Status = status;
        }

        public KeyDetectorResult(ElectronicKey previousKey, ElectronicKey currentKey, KeyDetectorStatus status)
        {
            PreviousKey = previousKey;
            CurrentKey = currentKey;
            Status = status;
        }

        public KeyDetectorResult(CKey previousCKey, CKey currentCKey, KeyDetectorStatus status)
        {
            PreviousCKey = previousCKey;
            CurrentCKey = currentCKey;
            Status = status;
        }

        public ElectronicKey PreviousKey { get; }
        public ElectronicKey CurrentKey { get; }
        public CKey PreviousCKey { get; }
        public CKey CurrentCKey { get; }
        public KeyDetectorStatus Status { get; }
    }
}
