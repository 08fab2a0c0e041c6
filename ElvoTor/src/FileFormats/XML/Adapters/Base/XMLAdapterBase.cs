/*
 * Gives XML import adapters a shared base that holds the adapter context passed to the constructor
 * and hands out application services. Each service is looked up through the service locator the
 * first time its property is read, then kept in a private field for later reads. Two helpers
 * prepare incoming text: GetString trims and shortens a value to a size limit, and IsEmptyField
 * tells whether a value carries no visible characters. Derived adapters read their imported data
 * from AdapterContext and write their results back into it.
 */
using System;

namespace ElvoTor.FileFormats.XML.Adapters.Base
{
    /// <summary>
    /// XMLAdapter Base
    /// </summary>
    public class XMLAdapterBase
    {
        /// <summary>
        /// Cached service instances, each null until its property is first read.
        /// </summary>
        private Actions.Interfaces.IProgressViewActions _progressViewActions;
        private Managers.Parameters.Interfaces.IParameterManager _parameterManager;
        private Managers.Logs.Interfaces.ILogManager _logManager;
        private Managers.Languages.Interfaces.ILanguageManager _languageManager;
        private Managers.MessageDialogs.Interfaces.IMessageDialogManager _messageDialogManager;

        /// <summary>
        /// Initializes an instance of the class <see cref="XMLAdapterBase"/>
        /// </summary>
        /// <param name="context">Context</param>
        public XMLAdapterBase(ElvoTor.FileFormats.XML.AdapterUtils.XMLAdapterContext context)
        {
            // The context is stored exactly as given, with no null check, so a derived adapter
            // fails only when it first reads from it.
            this.AdapterContext = context;
        }

        /// <summary>
        /// Context
        /// </summary>
        public ElvoTor.FileFormats.XML.AdapterUtils.XMLAdapterContext AdapterContext { get; private set; }

        #region Protected Properties

        /// <summary>
        /// Progress management
        /// </summary>
        protected Actions.Interfaces.IProgressViewActions ProgressViewActions
        {
            get
            {
                // Lookup happens on first access rather than in the constructor. If the locator
                // yields null, the field stays null and the next read asks the locator again.
                if (this._progressViewActions == null)
                {
                    this._progressViewActions = Utils.DependencyInjection.ServiceLocator.Current.GetService<Actions.Interfaces.IProgressViewActions>();
                }
                return this._progressViewActions;
            }
        }

        /// <summary>
        /// Parameter management
        /// </summary>
        protected Managers.Parameters.Interfaces.IParameterManager ParameterManager
        {
            get
            {
                if (this._parameterManager == null)
                {
                    this._parameterManager = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.Parameters.Interfaces.IParameterManager>();
                }
                return this._parameterManager;
            }
        }

        /// <summary>
        /// LogManager
        /// </summary>
        protected Managers.Logs.Interfaces.ILogManager LogManager
        {
            get
            {
                if (this._logManager == null)
                {
                    this._logManager = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.Logs.Interfaces.ILogManager>();
                }
                return this._logManager;
            }
        }

        /// <summary>
        /// Language manager
        /// </summary>
        protected Managers.Languages.Interfaces.ILanguageManager LanguageManager
        {
            get
            {
                if (this._languageManager == null)
                {
                    this._languageManager = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.Languages.Interfaces.ILanguageManager>();
                }
                return this._languageManager;
            }
        }

        /// <summary>
        /// Message dialog management
        /// </summary>
        protected Managers.MessageDialogs.Interfaces.IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (this._messageDialogManager == null)
                {
                    this._messageDialogManager = Utils.DependencyInjection.ServiceLocator.Current.GetService<Managers.MessageDialogs.Interfaces.IMessageDialogManager>();
                }
                return this._messageDialogManager;
            }
        }

        #endregion Protected Properties

        #region Protected Methods
     
        /// <summary>
        /// Gets a string object, that must be trimed by maxSize parameter
        /// Remove Spaces from the right
        /// </summary>
        /// <param name="data">String to validate</param>
        /// <param name="maxSize">Max poosible size of the string</param>
        /// <returns>Validated string</returns>
        protected string GetString(string data, int maxSize)
        {
            // A missing value becomes an empty string instead of throwing, so callers can assign
            // the result directly to model fields.
            if (data == null)
            {
                return "";
            }
            // Trailing whitespace is removed before the length check, so it never counts against
            // maxSize. For example, "ab  " with maxSize 2 returns "ab".
            data = data.TrimEnd();
            if (data.Length <= maxSize)
            {
                return data;
            }
            // The value is cut to exactly maxSize characters, so "abcdef" with maxSize 3 returns
            // "abc". maxSize must not be negative, because Substring throws for a negative length.
            return data.Substring(0,maxSize);
        }

        /// <summary>
        /// Is the specified string a empty field 
        /// </summary>
        /// <param name="data">String to validate</param>
        /// <returns>Returns true if data is empty</returns>
        protected bool IsEmptyField(string data)
        {
            // This null check must come first, because calling Trim on null would throw.
            if (data == null)
            {
                return true;
            }
            // Whitespace-only input counts as empty, so "   " returns true while " a " returns
            // false.
            if (string.IsNullOrEmpty(data.Trim()))
            {
                return true;
            }
            return false;
        }

        #endregion Protected Methods
    }
}
