/*
 * Base exception that gets a language manager from the service locator each time an instance is
 * created, and offers ToUserText for text meant for users.
 */
using ElvoTor.Managers.Languages.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using System;

namespace ElvoTor.Utils.Exceptions
{
    public class CustomException : Exception
    {
        private readonly ILanguageManager languageManager = ServiceLocator.Current.GetService<ILanguageManager>();

        public CustomException() : base("", null)
        {
        }

        public CustomException(Exception innerException) : base("", innerException)
        {
        }

        public CustomException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public ILanguageManager LanguageManager
        {
            get
            {
                return languageManager;
            }
        }

        /// <summary>
        /// Subclasses can override this to build text through LanguageManager. The base returns
        /// Message, which is empty for the first two constructors.
        /// </summary>
        public virtual string ToUserText()
        {
            return this.Message;
        }
    }
}
