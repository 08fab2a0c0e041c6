/*
 * Base class for adapters that turn imported records into system data. It keeps an adapter context
 * for its whole lifetime and looks up shared services (language, dialogs, parameters, progress
 * view, log, views) through ServiceLocator the first time each protected property is read, then
 * reuses the cached instance. Its helpers normalise incoming strings, test for blank fields, and
 * map numeric programming-mode codes to CLIQAPIProgrammingMode. Rejected input is not thrown as an
 * error; SkipElement records it in the context's issue list instead.
 */
using System;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.DataModel;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.Types;
using ElvoTor.FileFormats.XML;
using ElvoTor.Utils;
using ElvoTor.Utils.DependencyInjection;
using ILanguageManager = ElvoTor.Managers.Languages.Interfaces.ILanguageManager;
namespace ElvoTor.FileFormats.A2B.Adapters.Base
{
    /// <summary>
    /// Derived adapters get the context and the cached services through protected members, so they
    /// do not need their own service lookups.
    /// </summary>
    public class SGUFIA2BAdapterBase
    {
        /// <summary>
        /// This field and the service fields below stay null until their property is first read.
        /// </summary>
        private ILanguageManager _langManager;

        /// <summary>
        /// The context must not be null, because both SkipElement overloads add their issues to
        /// AdapterContext.Issues.Issues.
        /// </summary>
        public SGUFIA2BAdapterBase(SGUFIAdapterContext context)
        {
            AdapterContext = context;
        }
        private ElvoTor.Actions.Interfaces.IProgressViewActions _progressViewActions;

        private ElvoTor.Managers.MessageDialogs.Interfaces.IMessageDialogManager _messageDialogManager;

        private ElvoTor.Managers.Parameters.Interfaces.IParameterManager _parameterManager;

        private ElvoTor.Managers.Logs.Interfaces.ILogManager _logManager;

        private ElvoTor.Managers.Views.Interfaces.IViewManager _viewManager;

        private SGUFIAdapterContext _adapterContext;

        public SGUFIAdapterContext AdapterContext
        {
            get
            {
                return _adapterContext;
            }
            private set
            {
                _adapterContext = value;
            }
        }

        /// <summary>
        /// The first read asks ServiceLocator.Current and caches the result. If the lookup returns
        /// null, nothing is cached and the next read tries again. The other service properties
        /// follow the same pattern.
        /// </summary>
        protected ILanguageManager LanguageManager
        {
            get
            {
                if (_langManager == null) _langManager = ServiceLocator.Current.GetService<ILanguageManager>();
                return _langManager;
            }
        }

        protected ElvoTor.Managers.MessageDialogs.Interfaces.IMessageDialogManager MessageDialogManager
        {
            get
            {
                if (_messageDialogManager == null) _messageDialogManager = ServiceLocator.Current.GetService<ElvoTor.Managers.MessageDialogs.Interfaces.IMessageDialogManager>();
                return _messageDialogManager;
            }
        }

        protected ElvoTor.Managers.Parameters.Interfaces.IParameterManager ParameterManager
        {
            get
            {
                if (_parameterManager == null) _parameterManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Parameters.Interfaces.IParameterManager>();
                return _parameterManager;
            }
        }

        protected ElvoTor.Actions.Interfaces.IProgressViewActions ProgressViewActions
        {
            get
            {
                if (_progressViewActions == null) _progressViewActions = ServiceLocator.Current.GetService<ElvoTor.Actions.Interfaces.IProgressViewActions>();
                return _progressViewActions;
            }
        }


        protected ElvoTor.Managers.Logs.Interfaces.ILogManager LogManager
        {
            get
            {
                if (_logManager == null) _logManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Logs.Interfaces.ILogManager>();
                return _logManager;
            }
        }

        protected ElvoTor.Managers.Views.Interfaces.IViewManager ViewManager
        {
            get
            {
                if (_viewManager == null) _viewManager = ServiceLocator.Current.GetService<ElvoTor.Managers.Views.Interfaces.IViewManager>();
                return _viewManager;
            }
        }

        /// <summary>
        /// Returns "" for null, removes trailing whitespace only, then cuts the result to maxSize
        /// characters. For example, "AB12  " with maxSize 3 trims to "AB12" and returns "AB1". A
        /// negative maxSize makes Substring throw ArgumentOutOfRangeException.
        /// </summary>
        protected string GetString(string data, int maxSize)
        {
            if (data == null) return "";
            data = data.TrimEnd(); // remove trailing whitespace
            return data.Length <= maxSize ? data : data.Substring(0, maxSize);
        }

        /// <summary>
        /// Only replaces null with ""; unlike the sized overload it neither trims nor truncates.
        /// </summary>
        protected string GetString(string data)
        {
            if (data == null) return "";
            return data;
        }

        /// <summary>
        /// Appends an issue that includes the marking and then returns. It does not stop
        /// processing, so the caller must skip the element itself.
        /// </summary>
        protected void SkipElement(FileFormatsImportIssueElementType elementType, string marking, string elementIdentity, FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            var issue = new FileFormatsImportIssue(elementType, marking, elementIdentity, reason, fieldName, value);
            AdapterContext.Issues.Issues.Add(issue);
        }
        /// <summary>
        /// Same as the overload above but builds the issue without a marking.
        /// </summary>
        protected void SkipElement(FileFormatsImportIssueElementType elementType, string elementIdentity, FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            var issue = new FileFormatsImportIssue(elementType, elementIdentity, reason, fieldName, value);
            AdapterContext.Issues.Issues.Add(issue);
        }

        /// <summary>
        /// Codes 1 to 5 map in order from Unprogrammed to Functional. Every other value, including
        /// 0 and negative values, gives Unknown.
        /// </summary>
        protected CLIQAPIProgrammingMode GetProgrammingMode(short programmingMode)
        {
            switch (programmingMode)
            {
                case 1:
                    return CLIQAPIProgrammingMode.Unprogrammed;
                case 2:
                    return CLIQAPIProgrammingMode.AAProtected;
                case 3:
                    return CLIQAPIProgrammingMode.DProtected;
                case 4:
                    return CLIQAPIProgrammingMode.CProtected;
                case 5:
                    return CLIQAPIProgrammingMode.Functional;
            }
            return CLIQAPIProgrammingMode.Unknown;
        }

        /// <summary>
        /// True for null, for "" and for whitespace-only text such as "   "; any other character
        /// makes the field non-empty.
        /// </summary>
        protected bool IsEmptyField(string data)
        {
            if (data == null) return true;
            if (string.IsNullOrEmpty(data.Trim())) return true;
            return false;
        }
    }
}
