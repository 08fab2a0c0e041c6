/*
 * Bundles the choices for a duplicate record: the skip, overwrite and edit flags, a replacement
 * number, an apply-to-all flag and a canceled flag. The constructor stores all six values as
 * given. It does not check how many action flags are set or whether NewNumber is null.
 */
using ElvoTor.Managers.Parameters.DataModel;

namespace ElvoTor.Parameters.Cards
{
    public class SelectedOptionsDuplicateRecordParameter : ParameterBase
    {
        public SelectedOptionsDuplicateRecordParameter(bool skip, bool overwrite, bool edit, string newNumber, bool applyToAll, bool canceled)
        {
            Skip = skip;
            Overwrite = overwrite;
            Edit = edit;
            NewNumber = newNumber;
            ApplyToAll = applyToAll;
            Canceled = canceled;
        }

        public bool Skip { get; internal set; }
        public bool Overwrite { get; internal set; }
        public bool Edit { get; internal set; }
        public bool ApplyToAll { get; internal set; }
        public bool Canceled { get; internal set; }
        public string NewNumber { get; internal set; }
    }
}
