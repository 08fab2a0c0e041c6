/*
 * Keeps a set of SpecialValidationCaseType flags in one field, empty at start, that callers add
 * to, remove from and test.
 */
using ElvoTor.Types.Validations;

namespace ElvoTor.Utils.Validations
{
    public class SpecialValidationCases
    {
        private SpecialValidationCaseType _eSpecialValidationCaseType;

        public SpecialValidationCases()
        {
        }

        public void AddCaseType(SpecialValidationCaseType caseType)
        {
            _eSpecialValidationCaseType |= caseType;
        }
        public void RemoveCaseType(SpecialValidationCaseType caseType)
        {
            _eSpecialValidationCaseType &= ~caseType;
        }
        public bool IsCaseTypeDefined(SpecialValidationCaseType caseType)
        {
            // True when any bit of caseType is set, so combined flags test for at least one; zero
            // always gives false.
            return (_eSpecialValidationCaseType & caseType) != 0;
        }
    }
}
