/*
 * Checks that a protected PIN or PUK contains only ASCII digits and letters, with lowercase l
 * excluded, and fails on the first character that is not allowed.
 */
using ElvoTor.Utils.Security;

namespace ElvoTor.CLIQ.CLIQObjects {
    public class PINPUKAllowedCharacters {
        public PINPUKAllowedCharacters() { }

        public bool IsValidPINorPUK(ProtectedString pinOrPUK) {
            string pinOrPUKText = pinOrPUK.GetData();
            // An empty string passes, because the loop never runs and the method returns true.
            for (int i = 0; i < pinOrPUKText.Length; i++) {
                if (!_isValidPINorPUKChar(pinOrPUKText[i])) return false;
            }

            return true;
        }

        private bool _isValidPINorPUKChar(char input) {
            // Rejects characters above 255 first, because Convert.ToByte would throw
            // OverflowException on them.
            if (input > 255) return false;

            byte inputByte = System.Convert.ToByte(input);

            // number 0-9
            if (inputByte >= 48 && inputByte <= 57) return true;
            // A-Z
            if (inputByte >= 65 && inputByte <= 90) return true;
            // a-z except l
            if (inputByte >= 97 && inputByte <= 122 && inputByte != 108) return true;

            return false;
        }
    }
}
