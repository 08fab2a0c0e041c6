/*
 * Storage contract for per-system CLIQ API records: software and system information, groups,
 * system keys, random modifiers and crypto keys, each addressed by idSystem. All byte data passes
 * as ProtectedBytes. Each record kind has a get, a create and a delete covering a whole system, so
 * one system's data can be cleared kind by kind.
 */
using System.Collections.Generic;

using ElvoTor.CLIQApi.Parts.DataModel.Entities;
using ElvoTor.CLIQApi.Types;
using ElvoTor.Utils.Security;

namespace ElvoTor.Transceivers.Interfaces
{
	public interface ICLIQAPITransceiver
	{
		CLIQAPISoftwareInformation GetSoftwareInformation(int idSystem);

		void CreateSoftwareInformation(int idSystem, CLIQAPIAACompany aaCompany, CLIQAPIFCode softwareFCode, ProtectedBytes kpwdData);

		void DeleteSoftwareBySystem(int idSystem);

		ProtectedBytes GetKPWDData(int idSystem);

		CLIQAPISystemInformation GetSystemInformation(int idSystem);

		/// <summary>
		/// Takes the MKS as a plain string next to three ProtectedBytes keys, and GetIDSystemByMKS
		/// maps that same MKS back to an idSystem.
		/// </summary>
		void CreateSystemInformation(int idSystem, CLIQAPIAACompany aaCompany, string mks, CLIQAPISystemType systemType, ProtectedBytes kdm, ProtectedBytes kdes, ProtectedBytes kCommonUpdateKey);

		void DeleteSystem(int idSystem);

		int GetIDSystemByMKS(string mks);

		/// <summary>
		/// Unlike the other members here, neither this nor EnableAESSystemsMKSIndex takes an
		/// idSystem.
		/// </summary>
		void DisableAESSystemsMKSIndex();

		void EnableAESSystemsMKSIndex();

		void UpdateSystemInformation(int idSystem, ProtectedBytes kCommonUpdateKey);

		List<CLIQAPIGroupInformation> GetGroupsBySystem(int idSystem);

		void CreateGroup(int idSystem, CLIQAPIFCode fCode, int group, ProtectedBytes sid, ProtectedBytes kgr);

		void DeleteGroupsBySystem(int idSystem);

		CLIQAPIGroupInformation GetGroup(int idSystem, CLIQAPIFCode fCode, int group);

		List<CLIQAPIGroupInformation> GetGroupsByFCode(int idSystem, CLIQAPIFCode fCode);

		List<CLIQAPISystemKeyInformationExtended> GetSystemKeysBySystem(int idSystem);

		/// <summary>
		/// The caller supplies idSystemKey, which is the id that DisableSystemKey,
		/// ReplaceMasterCKey, DeleteCryptoKeysBySystemKey and the crypto-key members take. The
		/// lookups instead use group and uid.
		/// </summary>
		void CreateSystemKey(int idSystem, int idSystemKey, CLIQAPIFCode fCode, int group, int uid, CLIQAPISystemKeyStatus status, ProtectedBytes kswid, ProtectedBytes kswidpwd, ProtectedBytes pin, ProtectedBytes puk, ProtectedBytes kUpdate, ProtectedBytes KV2HmacKey);

		void DeleteSystemKeysBySystem(int idSystem);

		ProtectedBytes GetSystemKeyKSWIDPWD(int idSystem, CLIQAPIFCode fCode, int group, int uid);

		/// <summary>
		/// Unlike GetSystemKeyKSWIDPWD and GetRemotePD, this lookup and GetSystemKeyExtended take
		/// no fCode, only group and uid.
		/// </summary>
		CLIQAPISystemKeyInformation GetSystemKey(int idSystem, int group, int uid);

		CLIQAPISystemKeyInformationExtended GetSystemKeyExtended(int idSystem, int group, int uid);

		void DisableSystemKey(int idSystem, int idSystemKey);

		void DeleteCryptoKeysBySystemKey(int idSystem, int idSystemKey);

		void ReplaceMasterCKey(int idSystem, int idSystemKey);

		CLIQAPISystemKeyInformationExtended GetRemotePD(int idSystem, CLIQAPIFCode fCode, int group, int uid);

		List<CLIQAPIRandomModifierInformation> GetRandomModifiersBySystem(int idSystem);

		void CreateRandomModifier(int idSystem, int idFile, ProtectedBytes keyModifier, ProtectedBytes mac);

		void DeleteRandomModifiersBySystem(int idSystem);

		CLIQAPIRandomModifierInformation GetRandomModifier(int idSystem, int idFile);

		List<CLIQAPICryptoKeyInformation> GetCryptoKeysBySystem(int idSystem);

		/// <summary>
		/// Links an idFile to an idSystemKey. GetCryptoKey takes the same pair in the reverse
		/// order, idSystemKey then idFile, so a swapped call still compiles.
		/// </summary>
		void CreateCryptoKey(int idSystem, int idFile, int idSystemKey, ProtectedBytes cryptoKey);

		void DeleteCryptoKeysBySystem(int idSystem);

		ProtectedBytes GetCryptoKey(int idSystem, int idSystemKey, int idFile);
	}
}
