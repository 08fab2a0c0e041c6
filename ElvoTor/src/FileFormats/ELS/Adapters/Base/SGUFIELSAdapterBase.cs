/*
 * Base for the ELS import adapters. It holds the shared import context and gives subclasses lazily
 * resolved application services. It also has small helpers that normalise imported strings, record
 * import issues and map numeric programming-mode codes to the API enum. Subclasses read the
 * imported data through AdapterContext and write their results back into it.
 */
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.FileFormats.ELS.AdapterUtils;
using ElvoTor.FileFormats.SGUFIEngine.DataModel;
using ElvoTor.FileFormats.Types;
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.MessageDialogs.Interfaces;
using ElvoTor.Managers.Parameters.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.FileFormats.ELS.Adapters.Base
{
    public class SGUFIELSAdapterBase
    {
        private ILanguageManager languageManager;
        private IProgressViewActions progressViewActions;
        private IMessageDialogManager messageDialogManager;
        private IParameterManager parameterManager;
        private ILogManager logManager;
        private SGUFIAdapterContext adapterContext;

        /// <summary>
        /// The context is fixed at construction; the private setter means no subclass or caller can
        /// swap it later.
        /// </summary>
        public SGUFIELSAdapterBase(SGUFIAdapterContext context)
        {
            AdapterContext = context;
        }

        public SGUFIAdapterContext AdapterContext { get => adapterContext; private set => adapterContext = value; }

        protected ILanguageManager LanguageManager
        {
            get
            {
                // The service is fetched from the locator on first access and cached in the field.
                // If the locator returns null, the field stays null and the next access asks
                // again. The other four service properties follow the same pattern.
                if (languageManager == null)
                {
                    languageManager = ServiceLocator.Current.GetService<ILanguageManager>();
                }
                return languageManager;
            }
        }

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

        protected IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    parameterManager = ServiceLocator.Current.GetService<IParameterManager>();
                }
                return parameterManager;
            }
        }

        protected IProgressViewActions ProgressViewActions
        {
            get
            {
                if (progressViewActions == null)
                {
                    progressViewActions = ServiceLocator.Current.GetService<IProgressViewActions>();
                }
                return progressViewActions;
            }
        }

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
        /// Null becomes "". Trailing whitespace is trimmed before the length check, so padding
        /// never counts toward the limit, but leading whitespace is kept. For example, "ABC  " with
        /// maxSize 2 trims to "ABC", which is longer than 2, so the result is "AB". A negative
        /// maxSize makes Substring throw.
        /// </summary>
        protected string GetString(string data, int maxSize)
        {
            if (data == null)
            {
                return "";
            }
            data = data.TrimEnd();
            if (data.Length <= maxSize)
            {
                return data;
            }
            return data.Substring(0, maxSize);
        }

        /// <summary>
        /// Unlike the sized overload, this only maps null to "". It neither trims nor truncates, so
        /// the value passes through unchanged.
        /// </summary>
        protected string GetString(String data)
        {
            if (data == null)
            {
                return "";
            }
            return data;
        }

        /// <summary>
        /// This only appends an issue record to the context's issue list. It does not throw or stop
        /// processing, so the caller must itself skip the element after calling it.
        /// </summary>
        protected void SkipElement(FileFormatsImportIssueElementType elementType, string marking, string elementIdentity, FileFormatsImportIssueReason reason, string fieldName, string value)
        {
            AdapterContext.Issues.Issues.Add(new DataModel.FileFormatsImportIssue(elementType, marking, elementIdentity, reason, fieldName, value));
        }

        /// <summary>
        /// Codes 1 to 5 map to the five known modes. Any other value, including 0 and negatives,
        /// yields Unknown rather than an error.
        /// </summary>
        protected CLIQAPIProgrammingMode GetProgrammingMode(short programmingMode)
        {
            switch (programmingMode)
            {
                case 1:
                    {
                        return CLIQAPIProgrammingMode.Unprogrammed;
                    }

                case 2:
                    {
                        return CLIQAPIProgrammingMode.AAProtected;
                    }

                case 3:
                    {
                        return CLIQAPIProgrammingMode.DProtected;
                    }

                case 4:
                    {
                        return CLIQAPIProgrammingMode.CProtected;
                    }

                case 5:
                    {
                        return CLIQAPIProgrammingMode.Functional;
                    }

                default:
                    {
                        return CLIQAPIProgrammingMode.Unknown;
                    }
            }
        }

        /// <summary>
        /// True for null, "" and whitespace-only strings such as "   ". The null check has to come
        /// first because Trim on null would throw.
        /// </summary>
        protected bool IsEmptyField(string data)
        {
            if (data == null)
            {
                return true;
            }
            if (String.IsNullOrEmpty(data.Trim()))
            {
                return true;
            }
            return false;
        }
    }
}
