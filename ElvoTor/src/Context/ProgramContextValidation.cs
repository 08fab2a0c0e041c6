/*
 * Exposes one SpecialValidationCases instance. It is created in the constructor, so it is non-null
 * until something assigns null. The setter can replace it without raising a change notification.
 */
using ElvoTor.Utils.Validations;

namespace ElvoTor.Context
{
    public class ProgramContextValidation : Utils.Base.PropertyChangedNotifier
    {
        public ProgramContextValidation()
        {
            SpecialValidationCases = new SpecialValidationCases();
        }

        private SpecialValidationCases _specialValidationCases;
        public SpecialValidationCases SpecialValidationCases
        {
            get
            {
                return _specialValidationCases;
            }
            set
            {
                _specialValidationCases = value;
            }
        }
    }
}
