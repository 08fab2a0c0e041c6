/*
 * Holds one security flag that callers set and read.
 */
namespace ElvoTor.Context
{
    public sealed class ProgramContextSecurity
    {
        public ProgramContextSecurity()
        {
        }

        /// <summary>
        /// Starts false, so the extra PIN prompt is off until set.
        /// </summary>
        private bool forceCKeyPinBecauseIdle = false;
        public bool ForceCKeyPinBecauseIdle
        {
            get { return forceCKeyPinBecauseIdle; }
            set { forceCKeyPinBecauseIdle = value; }
        }


    }
}
