/*
 * Exception holding the slot name it was built with; ToUserText looks up its localized text in
 * LanguageManager, and ToString adds the slot name to an ExceptionData report.
 */
using ElvoTor.Managers.Fragments.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;
namespace ElvoTor.Managers.Fragments.Exceptions
{
    public class FragmentManagerSlotNameNotFoundException : FragmentManagerBaseException
    {
        /// <summary>
        /// Constructors without a message argument pass an empty one to the base class.
        /// </summary>
        public FragmentManagerSlotNameNotFoundException(string slotName) : base("", null)
        {
            SlotName = slotName;
        }

        public FragmentManagerSlotNameNotFoundException(string slotName, Exception innerException) : base("", innerException)
        {
            SlotName = slotName;
        }

        public FragmentManagerSlotNameNotFoundException(string slotName, string message, Exception innerException) : base(message, innerException)
        {
            SlotName = slotName;
        }

        public string SlotName { get; private set; }

        public override string ToUserText()
        {
            return LanguageManager["ElvoTor_Managers_Fragments_Exceptions_FragmentManagerSlotNameNotFoundException_ToUserText"];
        }

        public override string ToString()
        {
            ExceptionData data = new ExceptionData(this);
            // No null test is made here, unlike the fragment ID check in the generator exception;
            // a null SlotName leaves only the key text.
            data.AddCustomData("ElvoTor_Managers_Languages_Exceptions_LanguageManagerLanguageNotFoundException_Slot_Name" + SlotName);
            return data.ToString();
        }
    }
}
