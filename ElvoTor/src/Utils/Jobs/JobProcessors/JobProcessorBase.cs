/*
 * Supplies job processors with shared services, each read through a protected property that
 * resolves it on first use and keeps it in a private field. A derived processor, such as the
 * add-key-permission one, calls these properties from its job code. It uses AccessesService to
 * read and save accesses, EventActions to record access changes, LogManager for technical logs and
 * exceptions, and MessageDialogManager with LanguageManager for user messages. No property has to
 * be read before another, and the constructor does no setup.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Actions.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.DataModel.SubModel.Accesses;
using ElvoTor.Types.Accesses;
using ElvoTor.Types.Lockchart;
using ElvoTor.Utils;
using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Cylinders;

namespace ElvoTor.Utils.Jobs.JobProcessors
{
    /// <summary>
    /// Base for job processors. Gives them lazily resolved shared services.
    /// </summary>
    public class JobProcessorBase
    {
        /// <summary>
        /// Each field is assigned only by its own property getter, so it stays null until that
        /// property is first read.
        /// </summary>
        ILogManager logManager;
        ILanguageManager languageManager;
        IMessageDialogManager messageDialogManager;
        IAccessesService accessesService; 
        IEventActions eventActions;
        ICLIQAPITransceiver cliqapiTransceiver;
        CylinderUtils cylinderUtils;

        public JobProcessorBase()
        {
        }

        /// <summary>
        /// Each service is fetched from the service locator on first use and cached for the
        /// lifetime of this processor. A null result is not cached, so the lookup is retried on the
        /// next access.
        /// </summary>
        protected ILogManager LogManager
        {
            get
            {
                if (logManager == null)
                {
                    logManager = ServiceLocator.Current.GetService<ILogManager>();
                }

                return logManager;
            }
        }

        /// <summary>
        /// Derived processors index it with a string key, such as the reprogram-required text, to
        /// get the message shown in a dialog.
        /// </summary>
        protected ILanguageManager LanguageManager
        { 
            get 
            { 
                if(languageManager == null) 
                { 
                    languageManager = ServiceLocator.Current.GetService<ILanguageManager>(); 
                } 
                
                return languageManager; 
            } 
        }

        /// <summary>
        /// Used together with LanguageManager to show the information dialog when a cylinder has to
        /// be reprogrammed.
        /// </summary>
        protected IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (messageDialogManager == null)
                {
                    messageDialogManager = ServiceLocator.Current.GetService<IMessageDialogManager>();
                }

                return messageDialogManager;
            }
        }

        /// <summary>
        /// All reads and updates of accesses made by one processor go through this same cached
        /// instance.
        /// </summary>
        protected IAccessesService AccessesService
        {
            get 
            { 
                if (accessesService == null) 
                {
                    accessesService = ServiceLocator.Current.GetService<IAccessesService>(); 
                } 
                
                return accessesService; 
            }
        }

        /// <summary>
        /// Created directly rather than fetched from the locator, so each processor gets its own
        /// instance.
        /// </summary>
        protected CylinderUtils CylinderUtils
        {
            get
            {
                if (cylinderUtils == null)
                {
                    cylinderUtils = new CylinderUtils();
                }

                return cylinderUtils;
            }
        }

        protected IEventActions EventActions
        {
            get
            {
                if (eventActions == null)
                {
                    eventActions = ServiceLocator.Current.GetService<IEventActions>();
                }

                return eventActions;
            }
        }

        /// <summary>
        /// The property shares its name with the interface type. In a type argument such as
        /// GetService&lt;ICLIQAPITransceiver&gt;(), the name still refers to the type, not to this
        /// property.
        /// </summary>
        protected ICLIQAPITransceiver ICLIQAPITransceiver
        {
            get
            {
                if (cliqapiTransceiver == null)
                {
                    cliqapiTransceiver = ServiceLocator.Current.GetService<ICLIQAPITransceiver>();
                }

                return cliqapiTransceiver;
            }
        }
    }
}
