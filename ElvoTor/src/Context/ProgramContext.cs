/*
 * Holds application-wide state in one shared instance, reached through Current. It groups
 * sub-contexts for authentication, system, UI, lockchart, validation, security and remote. Each is
 * created with the instance and exposed without a setter. It also stores the current login mode
 * and the AppController. Commands read and write LoginMode directly, and IsReadOnlyMode is worked
 * out from it on every read rather than stored. Initialize sets the starting taskbar and login
 * state.
 */
using ElvoTor.AppFlow;
using ElvoTor.Types.Login;

namespace ElvoTor.Context
{
    public class ProgramContext : Utils.Base.PropertyChangedNotifier
    {
        public ProgramContext()
        {
        }

        /// <summary>
        /// Created once when the type is first used. The public constructor can still build further
        /// instances, but they are separate from Current.
        /// </summary>
        static readonly ProgramContext _current = new ProgramContext();
        public void Dispose()
        {
        }

        public static ProgramContext Current
        {
            get
            {
                return _current;
            }
        }

        readonly ProgramContextAuthentication _identity = new ProgramContextAuthentication();
        public ProgramContextAuthentication Authentication
        {
            get
            {
                return _identity;
            }
        }

        private readonly ProgramContextSystem _system = new ProgramContextSystem();
        public ProgramContextSystem System
        {
            get
            {
                return _system;
            }
        }

        private readonly ProgramContextUI _UI = new ProgramContextUI();
        public ProgramContextUI UI
        {
            get
            {
                return _UI;
            }
        }

        private readonly ProgramContextLockchart _lockchart = new ProgramContextLockchart();
        public ProgramContextLockchart Lockchart
        {
            get
            {
                return _lockchart;
            }
        }

        private readonly ProgramContextValidation _validation = new ProgramContextValidation();
        public ProgramContextValidation Validation
        {
            get
            {
                return _validation;
            }
        }

        private readonly ProgramContextSecurity _security = new ProgramContextSecurity();
        public ProgramContextSecurity Security
        {
            get
            {
                return _security;
            }
        }

        private readonly ProgramContextRemote _remote = new ProgramContextRemote();
        public ProgramContextRemote Remote
        {
            get
            {
                return _remote;
            }
        }

        /// <summary>
        /// Unlike CurrentSystem, this setter raises no Changed notification, so property-change
        /// listeners are not told about mode switches.
        /// </summary>
        private LoginMode _loginMode;
        public LoginMode LoginMode
        {
            get
            {
                return _loginMode;
            }
            set
            {
                _loginMode = value;
            }
        }

        /// <summary>
        /// True only for Support or User. For example, a missing edit right in ChangeMenuCommand
        /// sets User, which gives true, while CKey gives false.
        /// </summary>
        public bool IsReadOnlyMode
        {
            get
            {
                return (LoginMode == LoginMode.Support || LoginMode == LoginMode.User);
            }
        }

        /// <summary>
        /// Null until it is assigned; the system-key command calls ChangeSystem through it.
        /// </summary>
        private AppController _appController;
        public AppController AppController
        {
            get
            {
                return _appController;
            }
            set
            {
                _appController = value;
            }
        }

        /// <summary>
        /// ShowInTaskBar raises a change notification, while the LoginMode assignment raises none.
        /// </summary>
        public void Initialize()
        {
            UI.ShowInTaskBar = true;
            LoginMode = LoginMode.None;
        }
    }
}
