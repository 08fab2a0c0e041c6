using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Types.HandOutIn;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.HandInOut
{
    /// <summary>
    /// Model of the key hand-in fragment, set up by the SetupHandInParameter that the page or the
    /// context menu that opened it added.
    /// </summary>
    public class ViewModelFragmentHandIn : ViewModelFragment
    {
        public ViewModelFragmentHandIn()
        {
        }

        public HandInUISource UISource { get; private set; }

        /// <summary>
        /// The element the hand-in was started from; its type follows UISource.
        /// </summary>
        public object Element { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupHandInParameter>())
            {
                SetupHandInParameter parameter = ParameterManager.GetParameter<SetupHandInParameter>();
                UISource = parameter.UISource;
                Element = parameter.Element;
            }
        }
    }
}
