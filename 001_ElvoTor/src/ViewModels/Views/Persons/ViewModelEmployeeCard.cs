using ElvoTor.Parameters.Cards;
using ElvoTor.ViewModels.Bases;

namespace ElvoTor.ViewModels.Views.Persons
{
    /// <summary>
    /// Model of the employee card.
    /// </summary>
    public class ViewModelEmployeeCard : ViewModelBase
    {
        public ViewModelEmployeeCard()
        {
        }

        /// <summary>
        /// The new employee when the card was opened for one; null otherwise.
        /// </summary>
        public object Element { get; private set; }

        public override void DeferredConstructor()
        {
            if (ParameterManager.ExistsParameter<ShowNewEmployeeCardParameter>())
            {
                Element = ParameterManager.GetParameter<ShowNewEmployeeCardParameter>().Element;
            }
        }
    }
}
