using ElvoTor.DataModel;
using ElvoTor.Types.Keys;

namespace ElvoTor.UIModel.Lockchart
{
    /// <summary>
    /// What the key detector found in the port: the key that was being edited, the key found now,
    /// and the resulting status. The C-Key detection fills the C-Key pair instead.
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

        public ElectronicKey PreviousKey { get; private set; }
        public ElectronicKey CurrentKey { get; private set; }
        public CKey PreviousCKey { get; private set; }
        public CKey CurrentCKey { get; private set; }
        public KeyDetectorStatus Status { get; private set; }
    }
}
