using ElvoTor.Parameters.HandOutIn;
using ElvoTor.Types.HandOutIn;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Fragments.HandInOut
{
    /// <summary>
    /// Model of the key hand-out fragment, set up by the SetupHandOutParameter that the page or
    /// the context menu that opened it added.
    /// </summary>
    public class ViewModelFragmentHandOut : ViewModelFragment
    {
        public ViewModelFragmentHandOut()
        {
        }

        public HandOutOperation Operation { get; private set; }

        public HandOutUISource UISource { get; private set; }

        /// <summary>
        /// The element the hand-out was started from; its type follows UISource.
        /// </summary>
        public object Element { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<SetupHandOutParameter>())
            {
                SetupHandOutParameter parameter = ParameterManager.GetParameter<SetupHandOutParameter>();
                Operation = parameter.Operation;
                UISource = parameter.UISource;
                Element = parameter.Element;
            }
        }
    }
}
