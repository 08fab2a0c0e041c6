using ElvoTor.DataModel;
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Persons
{
    #region Public Class - SetupOverduePersonParameter
    /// <summary>
    /// Initial setup for the overdue person rule dialogue
    /// </summary>
    public class SetupOverduePersonParameter : ParameterBase
    {
        #region Private Properties
        /// <summary>
        /// Stays null only if null is passed to the constructor, because the setter is private.
        /// </summary>
        private Person _SelectedPerson = null;
        #endregion

        #region Public Properties
        /// <summary>
        /// Person selected to configure the overdue rule
        /// </summary>
        public Person SelectedPerson
        {
            get { return _SelectedPerson; }
            private set { _SelectedPerson = value; }
        }
        #endregion
        /// <summary>
        /// The person is kept by reference, not copied, so later changes to that person are seen by
        /// the receiver.
        /// </summary>
        public SetupOverduePersonParameter(Person selectedPerson)
        {
            SelectedPerson = selectedPerson;
        }
    }
    #endregion
}
