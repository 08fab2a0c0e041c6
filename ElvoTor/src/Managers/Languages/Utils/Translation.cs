#region Using Directives

using System.Windows.Data;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;

#endregion

namespace ElvoTor.Managers.Languages.Utils
{
    /// <summary>
    /// Used for language dynamic update on Xaml.
    /// </summary>
    public class Translation : Binding
    {
        #region Fields

        /// <summary>
        /// Resolved once when the type is first used, so the language manager must be registered
        /// before any Translation is created.
        /// </summary>
        private static readonly ILanguageManager _languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

        #endregion

        #region Properties

        private static ILanguageManager LanguageManager => _languageManager;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of Translation.
        /// </summary>
        public Translation(string name) : base("this[" + name + "]")
        {
            this.Source = LanguageManager;
        }

        #endregion
    }
}
