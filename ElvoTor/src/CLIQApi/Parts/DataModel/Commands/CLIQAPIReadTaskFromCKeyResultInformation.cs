using ElvoTor.CLIQApi.Types;

namespace ElvoTor.CLIQApi.Parts.DataModel.Commands
{
    /// <summary>
    /// Result of reading a task back from a CKey: whether it was executed and the data it
    /// returned.
    /// </summary>
    public class CLIQAPIReadTaskFromCKeyResultInformation
    {
        public CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult result, bool executed, byte[] data)
        {
            Result = result;
            Executed = executed;
            Data = data;
        }

        public CLIQAPIReadTaskFromCKeyResult Result { get; set; }

        public bool Executed { get; set; }

        public byte[] Data { get; set; }
    }
}
