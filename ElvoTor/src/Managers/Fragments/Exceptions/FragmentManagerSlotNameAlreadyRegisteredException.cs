/*
 * Exception that carries a slot name, giving a localized user message through LanguageManager and
 * a diagnostic string from ExceptionData with the slot name attached. The constructors without a
 * message argument pass an empty one to the base class.
 */
using ElvoTor.Managers.Fragments.Exceptions.Base;
using ElvoTor.Utils.Exceptions;
using System;
namespace ElvoTor.Managers.Fragments.Exceptions
{
    public class FragmentManagerSlotNameAlreadyRegisteredException : FragmentManagerBaseException
    {
        public FragmentManagerSlotNameAlreadyRegisteredException(string slotName) : base("", null)
        {
            SlotName = slotName;
        }

        public FragmentManagerSlotNameAlreadyRegisteredException(string slotName, Exception innerException) : base("", innerException)
        {
            SlotName = slotName;
        }

        public FragmentManagerSlotNameAlreadyRegisteredException(string slotName, string message, Exception innerException) : base(message, innerException)
        {
            SlotName = slotName;
        }

        public string SlotName { get; private set; }

        public override string ToUserText()
        {
            return LanguageManager["ElvoTor_Managers_Fragments_Exceptions_FragmentManagerSlotNameAlreadyRegisteredException_ToUserText"];
        }

        public override string ToString()
        {
            ExceptionData data = new ExceptionData(this);
            // The slot name is appended directly to the key; a null name adds nothing, since
            // string concatenation treats null as empty.
            data.AddCustomData("ElvoTor_Managers_Languages_Exceptions_LanguageManagerLanguageNotFoundException_Slot_Name" + SlotName);
            return data.ToString();
        }
    }
}
