/*
 * Prompts the user for a password through the password view, passing the prompt text in and
 * reading the typed value back through the shared parameter manager. One method re-prompts until
 * the typed value matches a known password or the attempts run out; the other returns whatever was
 * typed for full backups.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Parameters.MigrateImportRestore;
using ElvoTor.Utils.Security;
using ElvoTor.Views.MigrateImportRestore;

namespace ElvoTor.Actions
{
    public class PasswordActions : ActionsBase, IPasswordActions
    {
        /// <summary>
        /// The do-while prompts at least once, even when numAttempts is zero or negative. With
        /// numAttempts 3, three wrong entries show three messages and return false.
        /// </summary>
        public bool CheckPassword(ProtectedString password, int numAttempts)
        {
            int numIterations = 0;

            do
            {
                ParameterManager.AddParameter(new GetSetPasswordTextParameter(this.LanguageManager["ACTIONS_PASSWORD_QUESTION_CHECK"]));

                ViewTypePassword view = this.ViewManager.ShowViewDialog<ViewTypePassword>(nameof(ViewTypePassword));

                // If no password parameter exists after the view closes, the prompt is treated as
                // abandoned: it returns false at once and does not count as an attempt.
                if (!this.ParameterManager.ExistsParameter<GetSetPasswordParameter>())
                {
                    return false;
                }

                if (this.ParameterManager.GetParameter<GetSetPasswordParameter>().Password.GetData() == password.GetData())
                {
                    return true;
                }
                else
                {
                    this.MessageDialogManager.ShowInformation(this.LanguageManager["ACTIONS_PASSWORD_SOME_TYPED_BAD"]);
                    numIterations++;
                }
            } while (numIterations < numAttempts);

            return false;
        }

        public ProtectedString GetPasswordForFullBackups()
        {
            ParameterManager.AddParameter(new GetSetPasswordTextParameter(this.LanguageManager["ACTIONS_PASSWORD_QUESTION_FULLBACKUP"]));

            ViewTypePassword view = this.ViewManager.ShowViewDialog<ViewTypePassword>(nameof(ViewTypePassword));

            // A missing parameter means the view produced no password, so null is returned instead
            // of a ProtectedString.
            if (!this.ParameterManager.ExistsParameter<GetSetPasswordParameter>())
            {
                return null;
            }

            return this.ParameterManager.GetParameter<GetSetPasswordParameter>().Password;
        }
    }
}
