/*
 * Reads one data block of a task from the C-Key. CreateCommand packs the task mark and block
 * number into a 'C' query, and Send transmits it and checks the result. Send then decrypts the
 * reply when a session key is set and turns the status byte and the bytes after it into a result
 * object. Failures while building, sending or parsing end in a result of InvalidIndex, OutOfMemory
 * or Error instead of an exception, so callers check the result value rather than catching.
 */
using ElvoTor.CLIQApi.CLIQAPICommands.Base;
using ElvoTor.CLIQApi.Exceptions.ACK;
using ElvoTor.CLIQApi.Exceptions.PD;
using ElvoTor.CLIQApi.Exceptions.QueryAndResponse;
using ElvoTor.CLIQApi.Parts.DataModel.Commands;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.Utils.Security;
using System;

namespace ElvoTor.CLIQApi.CLIQAPICommands.CKeyTasks
{



	public class CLIQAPIReadTaskDataBlockFromCKeyCommand : CLIQAPICommand
	{
		#region public Member

		// ########################################################################################

		public CLIQAPIReadTaskDataBlockFromCKeyCommand(Int16 taskMark, Int16 dataBlock, ProtectedBytes sessionKey)
		{
			SessionKey = sessionKey;
			TaskMark = taskMark;
			DataBlock = dataBlock;
		}


		public ProtectedBytes SessionKey
		{
			get { return mSessionKey; }
			set
			{
				mSessionKey = value;
			}
		}




		public Int16 TaskMark
		{
			get { return mTaskMark; }
			set
			{
				mTaskMark = value;
			}
		}




		public Int16 DataBlock
		{
			get { return mDataBlock; }
			set
			{
				mDataBlock = value;
			}
		}








		/// <summary>
		/// Sends this instance.
		/// </summary>
		/// <param name="pdPort">The PD port.</param>
		public CLIQAPIReadTaskFromCKeyResultInformation Send(CLIQAPIPDPort pdPort)
		{

			// Create response
			CLIQAPIResponseCommand response = new CLIQAPIResponseCommand();

			// Everything from building the command to parsing the reply sits inside this try, so
			// exceptions from the port, the result check or the parsing are turned into result
			// values below.
			try
			{
			
				// Create command
				CLIQAPIQueryCommand command = CreateCommand(pdPort);

				// Log
				LogManager.LogCommand("Read Task Data Block from C-Key Command #########################");
				LogManager.LogCommand(command.ToString(), true);

				// Send command
				response = command.Send();

				// Log
				LogManager.LogCommand(response.ToString(), true);

				// Evaluate result
				response.Result.ThrowException();

				// Decrypt response (if necessary)
				if (SessionKey != null)
				{
					// Decryption runs only after ThrowException has passed, so error replies are
					// never decrypted; with a null key the reply is parsed as received.
					response.Decrypt(SessionKey);
				}


				// Has output?
				Boolean hasOutput = false;

				// ACK: "Command executed - skey not modified"
				if (response.ACK != CLIQAPIResponseACK.Executed)
				{
					// This plain Exception is caught by the last catch below and reported as
					// Error.
					throw new Exception("Invalid command executed ACK.");
				}

				if (response.DTA.Length == 0)
				{
					// An empty DTA has no status byte, so it is reported as Error rather than OK.
					return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.Error, false, null);
				}

				// Status byte 17 or 18 marks that the task has output; any other status still
				// yields OK, just with hasOutput false.
				if (response.DTA[0] == Convert.ToByte(17))
				{
					hasOutput = true;
				}
				if (response.DTA[0] == Convert.ToByte(18))
				{
					hasOutput = true;
				}


				byte[] data = null;

				// Example: SLN 5 gives a 4-byte array holding DTA[1] to DTA[4]; SLN 0 or 1 leaves
				// data null even though the result is OK.
				if (response.SLN > 1)
				{
					data = new byte[response.SLN - 1];
					// Copies the SLN - 1 bytes after the status byte from DTA; this assumes DTA
					// holds at least SLN bytes, else the catch returns Error.
					Array.Copy(response.DTA, 1, data, 0, data.Length);
				}

				return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.OK, hasOutput, data);

			}
			catch (CLIQAPIACKInvalidIndexException)
			{
				return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.InvalidIndex, false, null);
			}
			catch (CLIQAPIACKCKeyOutOfMemoryException)
			{
				return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.OutOfMemory, false, null);
			}
			catch (Exception )
			{
				return new CLIQAPIReadTaskFromCKeyResultInformation(CLIQAPIReadTaskFromCKeyResult.Error, false, null);
			}





		}




		#endregion








		#region private Member
		/// <summary>
		/// Creates the command.
		/// </summary>
		private CLIQAPIQueryCommand CreateCommand(CLIQAPIPDPort pdPort)
		{

			// Clear data
			ClearData();

			// Add data
			AddWordToData((UInt16)TaskMark);
			// Int16 values are cast to UInt16 before packing, so a negative value such as -1 is
			// sent as 0xFFFF.
			AddWordToData((UInt16)DataBlock);

			// Return 
			return new CLIQAPIQueryCommand(pdPort, Convert.ToByte('C'), this.CommandData, SessionKey);
		}



		#region Properties
		ProtectedBytes mSessionKey;
		Int16 mTaskMark;
		Int16 mDataBlock;
		#endregion


		#endregion





	}
}
