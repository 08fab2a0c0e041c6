/*
 * Special validation cases for key schedules and key validity; None is 0.
 */
namespace ElvoTor.Types.Validations
{
    public enum SpecialValidationCaseType
    {
        None        = 0,
        KeyStandardSchedule = 1,
        KeyAdvancedSchedule = 2,
        KeyValidity         = 3
    }
}
