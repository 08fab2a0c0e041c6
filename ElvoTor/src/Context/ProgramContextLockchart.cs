using ElvoTor.DataModel;
using ElvoTor.Types.Lockchart;

namespace ElvoTor.Context
{
    /// <summary>
    /// Lockchart state shared through ProgramContext: the keys being edited and the edit mode.
    /// </summary>
    public sealed class ProgramContextLockchart
    {
        public ProgramContextLockchart()
        {
        }

        private ElectronicKey keyBeingEdited;
        public ElectronicKey KeyBeingEdited
        {
            get { return keyBeingEdited; }
            set { keyBeingEdited = value; }
        }

        private CKey cKeyBeingEdited;
        public CKey CKeyBeingEdited
        {
            get { return cKeyBeingEdited; }
            set { cKeyBeingEdited = value; }
        }

        private LockchartEditMode lockchartEditMode;
        public LockchartEditMode LockchartEditMode
        {
            get { return lockchartEditMode; }
            set { lockchartEditMode = value; }
        }

        private bool lockchartInEditMode;
        public bool LockchartInEditMode
        {
            get { return lockchartInEditMode; }
            set { lockchartInEditMode = value; }
        }

        private bool programmingDynamicKeyAutomatically;
        public bool ProgrammingDynamicKeyAutomatically
        {
            get { return programmingDynamicKeyAutomatically; }
            set { programmingDynamicKeyAutomatically = value; }
        }
    }
}
