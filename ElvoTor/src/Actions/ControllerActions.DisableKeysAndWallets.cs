/*
 * Turns lost electronic keys and wall PDs into controller requests, and builds revalidation jobs
 * for keys that still need updating. DisableLostKeysAsync builds, for each lost key, a wrapped
 * command sequence that opens a session, sets the key's validity to Never and closes it. It then
 * builds two AES-CBC encrypted headers under the system's common update key and sends both headers
 * with the keys. SendRevalidationJobsAsync builds a similar sequence per key with a one-minute
 * validity window and sends it as jobs. DisableWalletsAsync reports the system's active remote PDs
 * to the controller.
 */
using ElvoTor.Actions.Base;
using ElvoTor.Actions.Interfaces;
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Interfaces;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CLIQApi.Utils;
using ElvoTor.CLIQApi.Utils.Encryption;
using ElvoTor.Context;
using ElvoTor.DataModel;
using ElvoTor.Resources;
using ElvoTor.RemoteController.DataModel;
using ElvoTor.RestUtils;
using ElvoTor.Services.Interfaces;
using ElvoTor.Utils.Arrays;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Utils.Security;
using ElvoTor.Types.Jobs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace ElvoTor.Actions
{
	public partial class ControllerActions : ActionsBase, IControllerActions
	{
		#region Public Methods

		/// <summary>
		/// Builds one disable command per lost key plus two encrypted headers, sends them through
		/// IControllersService.SendLostKeysAsync and returns whether the response was OK.
		/// Exceptions are rethrown to the caller. An empty list still sends headers whose key count
		/// is 0.
		/// </summary>
		public async Task<bool> DisableLostKeysAsync(List<ElectronicKey> lostKeys)
		{
			LogManager.LogRemote(ResourceUtils.GetString("LStartingDisablingLostKeysProcess"));

			try
			{
				var cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();
				var icontrollerService = ServiceLocator.Current.GetService<IControllersService>();

				List<KRLKey> keys = new List<KRLKey>();

				var arrayUtils = new ArrayUtils();

				// Crear comandos disable por cada llave
				for (int i = 0, count = lostKeys.Count; i < count; ++i)
				{
					// The KRLKey carries the key's FCode, group and UID, and later its
					// DisableCommand text.
					var krlkey = new KRLKey { FCode = (byte)lostKeys[i].CLIQFCode, GR = lostKeys[i].CLIQGroup, UID = lostKeys[i].CLIQUID };

					// One timestamp per key is shared by the open, validity and close commands, so
					// all three carry the same moment.
					var revalidationDateTime = DateTime.Now;
					ProtectedBytes cliqStamp = null;
					ProtectedBytes krm = null;
					// The encryption setting picks both the KRM lookup and how the session stamp
					// is made. In AES mode the stamp is 16 fresh random bytes.
					if (cliqApi.Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
					{
						krm = cliqApi.Groups.GetKrm(ProgramContext.Current.System.CurrentSystem.ID, (CLIQAPIFCode)krlkey.FCode, krlkey.GR, krlkey.UID);
						cliqStamp = new ProtectedBytes(new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16));
					}
					else
					{
						// In the other mode the 16-byte KRM is split into two 8-byte halves. Each
						// half is reduced to 7 bytes by PermutateDESKey, reversed and placed side
						// by side, giving a 14-byte stamp.
						krm = cliqApi.Groups.GetKrm14(ProgramContext.Current.System.CurrentSystem.ID, (CLIQAPIFCode)krlkey.FCode, krlkey.GR, krlkey.UID);
						byte[] sraKeyDES1 = new byte[8];
						byte[] sraKeyDES2 = new byte[8];

						byte[] sraArmFirst = new byte[7];
						byte[] sraArmSecond = new byte[7];

						arrayUtils.CopyArrayIntoArray(krm.GetData(), 0, ref sraKeyDES1, 0, 8);
						arrayUtils.CopyArrayIntoArray(krm.GetData(), 8, ref sraKeyDES2, 0, 8);

						CLIQAPIDESKeyUtils cliqApiDESKeyUtils = new CLIQAPIDESKeyUtils();
						cliqApiDESKeyUtils.PermutateDESKey(sraKeyDES1, ref sraArmFirst);
						cliqApiDESKeyUtils.PermutateDESKey(sraKeyDES2, ref sraArmSecond);

						byte[] cliqKeyFirstPartReversed = arrayUtils.ReverseArray(sraArmFirst);
						byte[] cliqKeySecondPartReversed = arrayUtils.ReverseArray(sraArmSecond);

						byte[] cliqKey = new byte[14];

						arrayUtils.CopyArrayIntoArray(cliqKeyFirstPartReversed, 0, ref cliqKey, 0, 7);
						arrayUtils.CopyArrayIntoArray(cliqKeySecondPartReversed, 0, ref cliqKey, 7, 7);

						cliqStamp = new ProtectedBytes(cliqKey);
					}

					// The three commands share krm, the timestamp and the stamp. The numbers 1 and
					// 2 passed to the validity and close commands give their position after the
					// open command.
					byte[] sessionOpenKrl = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(krm, revalidationDateTime, cliqStamp);

					// KeyValidityMode.Never with no from or to dates is the step that disables the
					// key.
					byte[] setPresentTimeCommand = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyValidityCommand(revalidationDateTime, cliqStamp, 1, Types.Keys.KeyValidityMode.Never, null, null);

					byte[] sessionCloseKrl = CLIQAPIRemotePDCommandGenerator.GenerateCloseSessionCommand(revalidationDateTime, cliqStamp, 2);

					var allRemotePdsCommands = new List<byte[]>();
					allRemotePdsCommands.Add(setPresentTimeCommand);
					// Only the validity command goes in the middle list; the open and close
					// commands frame it in ApplyAAWrappingLayer.
					var wrappedCommands = this.ApplyAAWrappingLayer(sessionOpenKrl, allRemotePdsCommands, sessionCloseKrl);

					// The wrapped bytes are decoded as ASCII so the KRLKey carries the command as
					// text.
					krlkey.DisableCommand = System.Text.Encoding.ASCII.GetString(wrappedCommands);

					keys.Add(krlkey);
				}

				CLIQDateTime cliqDateTime = new CLIQDateTime();
				DateTime requestDatetime = System.DateTime.Now;
				// Invalidation takes effect at the request moment, so both date/time pairs in the
				// header hold the same value.
				DateTime invalidationDateTime = requestDatetime;

				byte[] headerWithData = new byte[0];
				byte[] headerWithDataPlain = new byte[0];

				// The key count is a 4-byte int. It is reversed on big-endian machines, so it
				// always goes out little-endian.
				byte[] encryptedKeysData = BitConverter.GetBytes(lostKeys.Count);
				if (!BitConverter.IsLittleEndian) Array.Reverse(encryptedKeysData);
				byte[] plainKeysData = encryptedKeysData;

				byte[] requestDateBytes = BitConverter.GetBytes(cliqDateTime.GetCLIQDate(requestDatetime));
				byte[] requestTimeBytes = BitConverter.GetBytes(cliqDateTime.GetCLIQTime(requestDatetime));

				byte[] invalidationDateBytes = BitConverter.GetBytes(cliqDateTime.GetCLIQDate(invalidationDateTime));
				byte[] invalidationTimeBytes = BitConverter.GetBytes(cliqDateTime.GetCLIQTime(invalidationDateTime));

				// The resource string is used as raw ASCII bytes at the end of both headers.
				byte[] dateKeyBytes = System.Text.Encoding.ASCII.GetBytes(ResourceUtils.GetString("LDateKey")); // Fixed Magic Constant string

				// These 16 random bytes are both the first 16 bytes of the plaintext and the CBC
				// initial vector used below.
				byte[] randomXorKey = new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16);

				// Generate HeaderWithData
				headerWithData = arrayUtils.AppendArrayToArray(randomXorKey, headerWithData);
				headerWithData = arrayUtils.AppendArrayToArray(requestDateBytes, headerWithData);
				headerWithData = arrayUtils.AppendArrayToArray(requestTimeBytes, headerWithData);
				headerWithData = arrayUtils.AppendArrayToArray(invalidationDateBytes, headerWithData);
				headerWithData = arrayUtils.AppendArrayToArray(invalidationTimeBytes, headerWithData);
				headerWithData = arrayUtils.AppendArrayToArray(encryptedKeysData, headerWithData);
				headerWithData = arrayUtils.AppendArrayToArray(dateKeyBytes, headerWithData);

				// Apply EncryptionPadding
				int remainderInDESBlock = headerWithData.Length % 16;
				// Padding always adds 1 to 16 bytes, each holding the pad length. A 40-byte header
				// has remainder 8 and gets eight bytes of 8, giving 48. A 48-byte header gets a
				// full block of sixteen 16s.
				int sizeInDESBlockOfCommandData = remainderInDESBlock > 0 ? 16 - remainderInDESBlock : 16;

				byte[] paddedDataWithPadding = new byte[sizeInDESBlockOfCommandData];
				for (int i = 0; i < paddedDataWithPadding.Length; i++)
				{
					paddedDataWithPadding[i] = (byte)sizeInDESBlockOfCommandData;
				}

				headerWithData = arrayUtils.AppendArrayToArray(paddedDataWithPadding, headerWithData);

				// The system's common update key encrypts both headers.
				ProtectedBytes repSymKey = cliqApi.Systems.GetCommonUpdateKey(ProgramContext.Current.System.CurrentSystem.ID);
				// Both branches build the same AES-CBC encrypter from repSymKey with randomXorKey
				// as IV.
				if (cliqApi.Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
				{
					var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, repSymKey.GetData());
					encrypter.SetInitialVector(randomXorKey);
					headerWithData = encrypter.Encrypt(headerWithData);
				}
				else
				{
					var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, repSymKey.GetData());
					encrypter.SetInitialVector(randomXorKey);
					headerWithData = encrypter.Encrypt(headerWithData);
				}

				// The second header gets its own fresh random bytes, used again as both its first
				// block and its IV.
				randomXorKey = new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16);

				// Generate dataHeader (Plain headers)
				headerWithDataPlain = arrayUtils.AppendArrayToArray(randomXorKey, headerWithDataPlain);
				headerWithDataPlain = arrayUtils.AppendArrayToArray(requestDateBytes, headerWithDataPlain);
				headerWithDataPlain = arrayUtils.AppendArrayToArray(requestTimeBytes, headerWithDataPlain);
				// This header has no invalidation fields. The count bytes here are the same array
				// as in the first header.
				headerWithDataPlain = arrayUtils.AppendArrayToArray(plainKeysData, headerWithDataPlain);

				// Generate plainKeys
				for (int i = 0; i < lostKeys.Count; i++)
				{
					var key = lostKeys[i];
					// Each key adds 5 bytes: 1 for FCode, then 2 each for group and UID cast to
					// ushort. Three keys add 15 bytes before the trailing constant.
					byte[] fCodeByte = { (byte)key.CLIQFCode };
					byte[] groupByte = BitConverter.GetBytes((ushort)key.CLIQGroup);
					byte[] uidByte = BitConverter.GetBytes((ushort)key.CLIQUID);

					headerWithDataPlain = arrayUtils.AppendArrayToArray(fCodeByte, headerWithDataPlain);
					headerWithDataPlain = arrayUtils.AppendArrayToArray(groupByte, headerWithDataPlain);
					headerWithDataPlain = arrayUtils.AppendArrayToArray(uidByte, headerWithDataPlain);
				}
				headerWithDataPlain = arrayUtils.AppendArrayToArray(dateKeyBytes, headerWithDataPlain);

				// Apply EncryptionPadding
				remainderInDESBlock = headerWithDataPlain.Length % 16;
				// The same 1 to 16 byte padding rule as the first header.
				sizeInDESBlockOfCommandData = remainderInDESBlock > 0 ? 16 - remainderInDESBlock : 16;

				paddedDataWithPadding = new byte[sizeInDESBlockOfCommandData];
				for (int i = 0; i < paddedDataWithPadding.Length; i++)
				{
					paddedDataWithPadding[i] = (byte)sizeInDESBlockOfCommandData;
				}

				headerWithDataPlain = arrayUtils.AppendArrayToArray(paddedDataWithPadding, headerWithDataPlain);

				// Encrypted with the same key as before, but chained from the new randomXorKey.
				if (cliqApi.Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
				{
					var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, repSymKey.GetData());
					encrypter.SetInitialVector(randomXorKey);
					headerWithDataPlain = encrypter.Encrypt(headerWithDataPlain);
				}
				else
				{
					var encrypter = new CLIQAPIEncrypter(CLIQAPIEncryptionMethod.AES, CLIQAPIEncryptionMode.CBC, repSymKey.GetData());
					encrypter.SetInitialVector(randomXorKey);
					headerWithDataPlain = encrypter.Encrypt(headerWithDataPlain);
				}

				// Both encrypted headers travel with the per-key KRLKey list in one request.
				var result = await icontrollerService.SendLostKeysAsync(headerWithData, headerWithDataPlain, keys);

				LogManager.LogRemote(ResourceUtils.GetString("LSending retrieve and verification jobs to Controller") + result.StatusCode.ToString());

				// Success is only the response's IsOK result; the response body is not read.
				return result.IsOK();
			}
			catch (Exception)
			{
				throw;
			}

		}

		/// <summary>
		/// Builds one validity job per revalidable key and sends them in one batch. Being async
		/// void, callers cannot await it. Any exception, including one raised mid-loop, ends the
		/// batch and is only logged, so no jobs are sent in that case.
		/// </summary>
		public async void SendRevalidationJobsAsync(List<RevalidableElectronicKey> revalidableElectronicKeys)
		{
			try
			{
				int systemId = ProgramContext.Current.System.CurrentSystem.ID;
				var cliqApi = ServiceLocator.Current.GetService<ICLIQAPI>();

				var jobs = new List<Job>();

				for (int i = 0; i < revalidableElectronicKeys.Count; i++)
				{
					DateTime revalidationDateTime = DateTime.MinValue;
					ProtectedBytes remotePDKey = null;
					ProtectedBytes krm = null;
					byte[] sessionOpenKrl = null;

					byte[] sessionCloseKrl = null;
					List<byte[]> dynamicKrls = new List<byte[]>();

					revalidationDateTime = DateTime.Now;
					// The stored electronic key is found by system, group and UID. Its ID and CLIQ
					// identity fill the job.
					var ek = ServiceLocator.Current.GetService<IElectronicKeysService>().GetElectronicKeyByCLIQOIdentity(systemId, revalidableElectronicKeys[i].GR, revalidableElectronicKeys[i].UID);

					// The job ID is negative and derived from the key: group 3 and UID 25 give 3 *
					// -10000 - 25 = -30025.
					var remotePDJob = new Job
					{
						ID = ek.CLIQGroup * -10000 - ek.CLIQUID,
						Type = Types.Jobs.JobType.Validity,
						Reason = Types.Jobs.JobReason.UpdateValidity,
						IDSystem = systemId,
						IDElement = ek.ID,
						HasAuditTrails = false,
						ElementType = Types.Jobs.JobElement.DynamicKey
					};

					// The counter numbers the commands after the open session: the validity
					// command gets 1 and the close command gets 2.
					int klrCounter = 0;
					if (cliqApi.Settings.EncryptionMethod == CLIQAPIEncryptionMethod.AES)
					{
						krm = cliqApi.Groups.GetKrm(ProgramContext.Current.System.CurrentSystem.ID, (CLIQAPIFCode)revalidableElectronicKeys[i].FCode, revalidableElectronicKeys[i].GR, revalidableElectronicKeys[i].UID);
						// Same stamp choice as for lost keys: 16 random bytes in AES mode,
						// otherwise 14 bytes derived from the KRM halves.
						remotePDKey = new ProtectedBytes(new CLIQAPIRandomKeyGenerator().GenerateRandomKey(16));

						sessionOpenKrl = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(krm, revalidationDateTime, remotePDKey);
					}
					else
					{
						krm = cliqApi.Groups.GetKrm14(ProgramContext.Current.System.CurrentSystem.ID, (CLIQAPIFCode)revalidableElectronicKeys[i].FCode, revalidableElectronicKeys[i].GR, revalidableElectronicKeys[i].UID);

						var arrayUtils = new ArrayUtils();
						byte[] sraKeyDES1 = new byte[8];
						byte[] sraKeyDES2 = new byte[8];

						byte[] sraArmFirst = new byte[7];
						byte[] sraArmSecond = new byte[7];

						arrayUtils.CopyArrayIntoArray(krm.GetData(), 0, ref sraKeyDES1, 0, 8);
						arrayUtils.CopyArrayIntoArray(krm.GetData(), 8, ref sraKeyDES2, 0, 8);

						CLIQAPIDESKeyUtils cliqApiDESKeyUtils = new CLIQAPIDESKeyUtils();
						cliqApiDESKeyUtils.PermutateDESKey(sraKeyDES1, ref sraArmFirst);
						cliqApiDESKeyUtils.PermutateDESKey(sraKeyDES2, ref sraArmSecond);

						byte[] cliqKeyFirstPartReversed = arrayUtils.ReverseArray(sraArmFirst);
						byte[] cliqKeySecondPartReversed = arrayUtils.ReverseArray(sraArmSecond);

						byte[] cliqKey = new byte[14];

						arrayUtils.CopyArrayIntoArray(cliqKeyFirstPartReversed, 0, ref cliqKey, 0, 7);
						arrayUtils.CopyArrayIntoArray(cliqKeySecondPartReversed, 0, ref cliqKey, 7, 7);

						remotePDKey = new ProtectedBytes(cliqKey);
						sessionOpenKrl = CLIQAPIRemotePDCommandGenerator.GenerateOpenSessionCommand(krm, revalidationDateTime, remotePDKey);
					}

					klrCounter++;

					DateTime validationActivationTime = revalidationDateTime;
					ProtectedBytes clipStamp = remotePDKey;
					int krlCount = klrCounter;

					var setKeyValidityMode = Types.Keys.KeyValidityMode.FromToNever;
					// FromToNever with a window from now to one minute later. DateTime.Now is read
					// separately for each bound and for the session timestamp.
					byte[] setPresentTime = CLIQAPIRemotePDCommandGenerator.GenerateSetKeyValidityCommand(validationActivationTime, clipStamp, krlCount, setKeyValidityMode, new DateTime?(DateTime.Now), new DateTime?(DateTime.Now.AddMinutes(1)));
					dynamicKrls.Add(setPresentTime);
					klrCounter++;

					// create CLOSE KRL
					sessionCloseKrl = CLIQAPIRemotePDCommandGenerator.GenerateCloseSessionCommand(revalidationDateTime, remotePDKey, klrCounter);
					klrCounter++;

					// The framed command bytes become the job's remote data.
					remotePDJob.RemoteCommandData = this.ApplyAAWrappingLayer(sessionOpenKrl, dynamicKrls, sessionCloseKrl);
					// The stamp bytes are kept on the job as its JobKey.
					remotePDJob.JobKey = remotePDKey.GetData();

					jobs.Add(remotePDJob);
				}

				// Nothing is sent when the input list is empty.
				if (jobs.Count > 0)
				{
					var icontrollerService = ServiceLocator.Current.GetService<IControllersService>();

					//Control de vigencias por .AA
					var controller = icontrollerService.GetControllerBySystem(ProgramContext.Current.System.CurrentSystem.ID);

					LogManager.LogRemote(ResourceUtils.GetString("LSendingRetrieveAndVerificationJobToController"));

					// Jobs are sent with the device configuration AA code and the current system
					// number.
					var result = await icontrollerService.SendJobsToController(
						this.DevicesService.GetConfigurationAACode(),
						ProgramContext.Current.System.CurrentSystem.SystemNumber,
						jobs
						);

					LogManager.LogRemote(ResourceUtils.GetString("LSendRetrieveAndVerificationJobsStatus") + result.StatusCode.ToString());
				}

			}
			catch (Exception ex)
			{
				// Errors are logged and swallowed, so callers get no signal of failure.
				LogManager.LogException(ex);
			}
		}

		/// <summary>
		/// Reports the current system's active remote PDs to the controller as available wall PDs.
		/// Returns the response's boolean data when the response is OK, otherwise false.
		/// </summary>
		public async Task<bool> DisableWalletsAsync()
		{
			LogManager.LogRemote(ResourceUtils.GetString("LStartingDisablingWallOfflinePDsProcess"));

			var icontrollerService = ServiceLocator.Current.GetService<IControllersService>();
			var allOfflineSystemWalls = ServiceLocator.Current.GetService<IRemotePDsService>().GetActiveRemotePDsBySystem(ProgramContext.Current.System.CurrentSystem.ID);

			List<AvailableWallPD> availableWallPDs = new List<AvailableWallPD>();

			foreach(var pds in allOfflineSystemWalls)
			{
				// Each PD becomes an AvailableWallPD with the AA code value, the system number,
				// its type converted by ConvertPDTypeToAAType, and its group and UID.
				availableWallPDs.Add(new AvailableWallPD(DevicesService.GetConfigurationAACode().Value, ProgramContext.Current.System.CurrentSystem.SystemNumber, ConvertPDTypeToAAType(pds.Type), pds.CLIQGroup, pds.CLIQUID));	
			}

			LogManager.LogRemote(ResourceUtils.GetString("LActiveRemotePDBySystem: ") + availableWallPDs.Count.ToString() + ResourceUtils.GetString("LSentToController"));
			// The list is sent even when empty.
			var result =  await icontrollerService.SetAvailableWallPDsAsync(availableWallPDs);

			LogManager.LogRemote(ResourceUtils.GetString("LSendDisableWalletProcessStatusCode") + result.StatusCode.ToString());

			// Only an OK response's Data is returned; any other status yields false.
			if (result.IsOK())
			{
				return result.Data;
			}

			return false;

		}
		#endregion
	}
}
