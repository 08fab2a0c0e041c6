/*
 * Carries the FragmentType that should become active; the private setter fixes it at construction.
 */
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Types.Fragments;

namespace ElvoTor.Messages.Main
{
    public class ActiveFragmentChangedRequestMessage : MessageBase
    {
        public ActiveFragmentChangedRequestMessage(FragmentType fragmentType) : base()
        {
            FragmentType = fragmentType;
        }

        #region Properties

        public FragmentType FragmentType { get; private set; }

        #endregion Properties
    }
}
