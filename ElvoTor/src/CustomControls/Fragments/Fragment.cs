using System;
using System.Windows.Controls;
using ElvoTor.Types.Fragments;

namespace ElvoTor.CustomControls.Fragments
{
    /// <summary>
    /// Base control of the fragments that the fragment manager places in its slots.
    /// </summary>
    public class Fragment : UserControl, IDisposable
    {
        public Fragment(string fragmentID, FragmentType fragmentType)
        {
            FragmentID = fragmentID;
            FragmentType = fragmentType;
        }

        public string FragmentID { get; private set; }

        public FragmentType FragmentType { get; private set; }

        public double MaximizedWidth { get; set; }

        public double MaximizedHeight { get; set; }

        public virtual void Dispose()
        {
        }
    }
}
