using ElvoTor.CLIQApi.CLIQAPICommands;
using ElvoTor.CLIQApi.Types;
using System.IO.Ports;

namespace ElvoTor.CLIQApi.Interfaces
{
    /// <summary>
    /// Serial transport to the local programming device. A port must be opened before SendCommand
    /// or ReadResponse is used. ReadResponse takes the query that was sent so the reply can be
    /// matched against it.
    /// </summary>
    public interface ICLIQAPIComPort
    {
        /// <summary>
        /// Open communication
        /// </summary>
        /// <param name="comPort">COM Port index</param>
        /// <param name="comSpeed">COM Port speed</param>
        void OpenCommunication(int comPort, int comSpeed);

        /// <summary>
        /// Close communication
        /// </summary>
        void CloseCommunication();

        /// <summary>
        /// Send command to COMP.
        /// </summary>
        /// <param name="query">Query to send</param>
        /// <returns>CLIQAPIError</returns>
        CLIQAPIError SendCommand(CLIQAPIQueryCommand query);

        /// <summary>
        /// Receive command from COMP.
        /// </summary>
        CLIQAPIResponseCommand ReadResponse(CLIQAPIQueryCommand query);
    }
}
