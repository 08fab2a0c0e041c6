namespace ElvoTor.Services.Base
{
    using ElvoTor.Managers.Languages.Interfaces;
    using ElvoTor.Managers.Logs.Interfaces;
    using ElvoTor.Managers.MessageDialogs.Interfaces;
    using ElvoTor.Managers.Messages.Interfaces;
    using ElvoTor.Utils.Base;
    using ElvoTor.Utils.DependencyInjection;

    /// <summary>
    /// Represents the base service
    /// </summary>
    public class ServiceBase : PropertyChangedNotifier, IServiceBase
    {
        #region Attributes

        /// <summary>
        /// The log manager
        /// </summary>
        protected ILogManager _LogManager;
        /// <summary>
        /// The message dialog manager
        /// </summary>
        protected IMessageDialogManager _MessageDialogManager;
        /// <summary>
        /// The language manager
        /// </summary>
        protected ILanguageManager _LanguageManager;
        /// <summary>
        /// The message manager
        /// </summary>
        protected IMessageManager _MessageManager;

        #endregion // Attributes

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="ServiceBase"/> class.
        /// </summary>
        public ServiceBase()
        {
        }

        #endregion // Constructor

        #region Public Methods

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public virtual void Dispose()
        {
        }

        #endregion // Public Methods

        #region Properties

        /// <summary>
        /// Gets the log manager.
        /// </summary>
        /// <value>The log manager.</value>
        protected ILogManager LogManager
        {
            get
            {
                if (_LogManager == null)
                {
                    // Each manager is resolved the first time it is read and then cached. Derived
                    // classes can also set the protected field directly to supply their own
                    // instance.
                    _LogManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return _LogManager;
            }
        }

        /// <summary>
        /// Gets the message dialog manager.
        /// </summary>
        /// <value>The message dialog manager.</value>
        protected IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (_MessageDialogManager == null)
                {
                    _MessageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }

                return _MessageDialogManager;
            }
        }

        /// <summary>
        /// Gets the message manager.
        /// </summary>
        /// <value>The message manager.</value>
        protected IMessageManager MessageManager
        {
            get
            {
                if (_MessageManager == null)
                {
                    _MessageManager = ServiceLocator.Current.GetService<IMessageManager>();
                }

                return _MessageManager;
            }
        }

        /// <summary>
        /// Gets the language manager.
        /// </summary>
        /// <value>The language manager.</value>
        protected ILanguageManager LanguageManager
        {
            get
            {
                if (_LanguageManager == null)
                {
                    _LanguageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }

                return _LanguageManager;
            }
        }

        #endregion // Properties
    }
}
