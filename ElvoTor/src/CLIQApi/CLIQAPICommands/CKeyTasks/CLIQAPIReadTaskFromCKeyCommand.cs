/*
 * Sends a task-read request with command code 0x43 through a PD port and returns the outcome as a
 * CLIQAPIReadTaskFromCKeyResultInformation instead of throwing. Send has BuildQueryCommand refill
 * the inherited command data and sends it. It then raises any failure held in the result and
 * decrypts the reply when a session key is set. Finally it reads the first data byte as a status
 * and any later bytes as task data.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{

    public class CLIQAPIReadTaskFromCKeyCommand : CLIQAPICommand
    {
        /// <summary>
        /// Only stores its arguments. A null session key is accepted and makes Send skip decrypting
        /// the response.
        /// </summary>
        public CLIQAPIReadTaskFromCKeyCommand(short taskMark, ProtectedBytes sessionKey)
        {
            SessionKey = sessionKey;
            TaskMark = taskMark;
        }


        private ProtectedBytes _sessionKey;
        public ProtectedBytes SessionKey
        {
            get
            {
                return _sessionKey;
            }
            set
            {
                _sessionKey = value;
            }
        }

        private short _taskMark;
        public short TaskMark
        {
            get
            {
                return _taskMark;
            }
            set
            {
                _taskMark = value;
            }
        }



        public CLIQAPIReadTaskFromCKeyResultInformation Send(CLIQAPIPDPort pdPort)
        {
            CLIQAPIResponseCommand responseCommand = new CLIQAPIResponseCommand();
            try
            {
                CLIQAPIQueryCommand queryCommand = BuildQueryCommand(pdPort);

                LogManager.LogCommand("cmdReadTasksFromCKeyOneTask", false);
                LogManager.LogCommand(queryCommand.ToString());
                responseCommand = queryCommand.Send();
                LogManager.LogCommand(responseCommand.ToString());
                // Raising here sends the acknowledgement exceptions into the catch blocks below
                // before any decryption is attempted.
                responseCommand.Result.ThrowException();
                if (SessionKey != null)
                    responseCommand.Decrypt(SessionKey);

                bool taskFlag = false;
                // The generic handler catches this exception, so a non-Executed acknowledgement
                // ends up as an Error result.
                if (responseCommand.ACK != CLIQAPIResponseACK.Executed)
                    throw new Exception("Unexpected error when reading task from ckey!");
                LogManager.LogTechnical("Key Response: " + ((CLIQAPIResponseACK)responseCommand.DTA[0]).ToString() + " (0x" + responseCommand.DTA[0].ToString() + ")");

                // A first byte of 0x11 or 0x12 sets the task flag, and any other value leaves it
                // false. A first byte of 0x31 returns OutOfMemory early with no data.
                if (responseCommand.DTA[0] == 0x11)
                    taskFlag = true;
                if (responseCommand.DTA[0] == 0x12)
                    taskFlag = true;
                if (responseCommand.DTA[0] == 0x31)
                    return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.OutOfMemory, false, null);

                byte[] taskData = null;
                // The first data byte is the status, so task data is whatever follows it. With SLN
                // = 5, four bytes are copied from DTA[1] through DTA[4]. An SLN of 0 or 1 leaves
                // taskData null inside an OK result.
                if (responseCommand.SLN > 0x01)
                {
                    taskData = new byte[responseCommand.SLN - 1];
                    Array.Copy(responseCommand.DTA, 0x01, taskData, 0, taskData.Length);
                }
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.OK, taskFlag, taskData);
            }
            catch (CLIQAPIACKInvalidIndexException)
            {
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.InvalidIndex, false, null);
            }
            catch (CLIQAPIACKCKeyOutOfMemoryException)
            {
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.OutOfMemory, false, null);
            }
            catch (Exception)
            {
                return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.Error, false, null);
            }
        }

        private CLIQAPIQueryCommand BuildQueryCommand(CLIQAPIPDPort pdPort)
        {
            ClearData();

            // Casting short to ushort keeps the bit pattern, so a task mark of -1 is sent as
            // 0xFFFF. The word after it is always zero.
            AddWordToData((ushort)TaskMark);
            AddWordToData(0x00);

            return new CLIQAPIQueryCommand(pdPort, 0x43, CommandData, SessionKey);
        }
    }

}
