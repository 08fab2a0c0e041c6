/*
 * Defines the fragment manager's base exception, which optionally wraps an inner exception and
 * shows users a localized text rather than its own message.
 */
using System;

using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.Fragments.Exceptions.Base
{
    public class FragmentManagerBaseException : CustomException
    {
        /// <summary>
        /// Passes an empty message and no inner exception to the base.
        /// </summary>
        public FragmentManagerBaseException() : base("", null)
        {
        }

        public FragmentManagerBaseException(Exception innerException) : base("", innerException)
        {
        }

        public FragmentManagerBaseException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public override string ToUserText()
        {
            // The user text comes from a fixed key lookup, so any message given to the constructor
            // is not shown here.
            return LanguageManager["ERR_FRAGMENT_MANAGER"];
        }
    }
}
