/*
 * Exception thrown by FragmentSlot.SetActiveFragment when no generator is registered for the
 * requested fragment type, carrying the fragment ID and type. ToUserText returns a localized
 * message looked up in LanguageManager. ToString builds an ExceptionData report and appends the ID
 * and type as custom entries.
 */
using ElvoTor.Managers.Fragments.Exceptions.Base;
using ElvoTor.Types.Fragments;
using ElvoTor.Utils.Exceptions;
using System;
namespace ElvoTor.Managers.Fragments.Exceptions
{
    public class FragmentManagerFragmentGeneratorNotFoundException : FragmentManagerBaseException
    {
        /// <summary>
        /// The two constructors without a message argument pass an empty message to the base class.
        /// </summary>
        public FragmentManagerFragmentGeneratorNotFoundException(string fragmentID, FragmentType fragmentType) : base("", null)
        {
            FragmentID = fragmentID;
            FragmentType = fragmentType;
        }

        public FragmentManagerFragmentGeneratorNotFoundException(string fragmentID, FragmentType fragmentType, Exception innerException) : base("", innerException)
        {
            FragmentID = fragmentID;
            FragmentType = fragmentType;
        }

        public FragmentManagerFragmentGeneratorNotFoundException(string fragmentID, FragmentType fragmentType, string message, Exception innerException) : base(message, innerException)
        {
            FragmentID = fragmentID;
            FragmentType = fragmentType;
        }

        public string FragmentID { get; private set; }
        public FragmentType FragmentType { get; private set; }

        public override string ToUserText()
        {
            return LanguageManager["ElvoTor_Managers_Fragments_Exceptions_FragmentManagerFragmentGeneratorNotFoundException_ToUserText"];
        }

        public override string ToString()
        {
            ExceptionData data = new ExceptionData(this);
            // A null ID is left out of the report, but the type is always added, using the enum
            // member's name appended directly to the key.
            if (FragmentID != null)
            {
                data.AddCustomData("ElvoTor_Managers_Languages_Exceptions_FragmentManagerFragmentGeneratorNotFoundException_Fragment_ID" + FragmentID);
            }
            data.AddCustomData("ElvoTor_Managers_Languages_Exceptions_FragmentManagerFragmentGeneratorNotFoundException_Fragment_Type" + FragmentType.ToString());
            return data.ToString();
        }
    }
}
