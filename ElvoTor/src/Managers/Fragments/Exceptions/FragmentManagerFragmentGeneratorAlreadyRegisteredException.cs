/*
 * Thrown by FragmentManager.RegisterFragmentGenerator when a generator is already stored for a
 * fragment type. The exception carries that type. ToString passes it as custom data to
 * ExceptionData for diagnostic text, while ToUserText returns a localized message looked up by a
 * fixed key.
 */
using System;
using ElvoTor.Managers.Fragments.Exceptions.Base;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.Exceptions;

namespace ElvoTor.Managers.Fragments.Exceptions
{
    public class FragmentManagerFragmentGeneratorAlreadyRegisteredException : FragmentManagerBaseException
    {
        /// <summary>
        /// The two shorter constructors pass an empty message to the base, so the readable text
        /// comes from ToUserText and the type from ToString.
        /// </summary>
        public FragmentManagerFragmentGeneratorAlreadyRegisteredException(FragmentType fragmentType) : base("", null)
        {
            FragmentType = fragmentType;
        }

        public FragmentManagerFragmentGeneratorAlreadyRegisteredException(FragmentType fragmentType, Exception innerException) : base("", innerException)
        {
            FragmentType = fragmentType;
        }

        public FragmentManagerFragmentGeneratorAlreadyRegisteredException(FragmentType fragmentType, string message, Exception innerException) : base(message, innerException)
        {
            FragmentType = fragmentType;
        }

        public FragmentType FragmentType { get; private set; }

        public override string ToUserText()
        {
            return LanguageManager["fragmentManagerException.fragmentGeneratorAlreadyRegistered"];
        }

        public override string ToString()
        {
            ExceptionData exceptionData = new ExceptionData(this);
            // Appends the fragment type to the data gathered from this exception, so the
            // diagnostic string shows which type collided.
            exceptionData.AddCustomData("FragmentType: " + FragmentType.ToString());

            return exceptionData.ToString();
        }
    }
}
