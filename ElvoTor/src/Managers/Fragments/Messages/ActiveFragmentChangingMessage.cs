/*
 * Immutable message with the same four values as its changed counterpart: slot name, fragment ID,
 * fragment type and fragment instance. Every setter is private, so receivers can only read what
 * the constructor stored.
 */
using ElvoTor.CustomControls.Fragments;
using ElvoTor.Managers.Messages.DataModel;
using ElvoTor.Types.Fragments;

namespace ElvoTor.Managers.Fragments.Messages
{
    public class ActiveFragmentChangingMessage : MessageBase
    {
        public ActiveFragmentChangingMessage(string slotName, string fragmentID, FragmentType fragmentType, Fragment fragment)
        {
            SlotName = slotName;
            FragmentID = fragmentID;
            FragmentType = fragmentType;
            Fragment = fragment;
        }

        public string SlotName { get; private set; }

        public string FragmentID { get; private set; }

        public FragmentType FragmentType { get; private set; }
        
        public Fragment Fragment { get; private set; }
    }
}
