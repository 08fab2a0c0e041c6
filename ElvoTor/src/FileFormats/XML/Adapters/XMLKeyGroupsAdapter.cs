/*
 * Converts key groups parsed from the XML, taken first from the programmed list and then from the
 * unprogrammed elements, into stored key groups of the context's system, each tied to a key line
 * registered by the key cuttings adapter in the same run. Groups whose ID contains Cm or Sm are
 * not stored but kept in CKeyGroups instead. Save assigns consecutive IDs for a fresh import,
 * while Update matches groups by external ID, creates the missing ones with IDs after the highest
 * stored ID, and refills only selected fields on existing ones. Each stored group gets a zero
 * entry in KeyGroupElectronicKeysQty, raises its key line's count in KeyLineKeyGroupsQty, and
 * produces a business log entry.
 */
using ElvoTor.CLIQ.CLIQObjects;
using ElvoTor.CLIQApi.Types;
using ElvoTor.CustomExceptions.KeyGroups;
using ElvoTor.DataModel;
using ElvoTor.DataModel.Sizes;
using ElvoTor.FileFormats.XML.Adapters.Base;
using ElvoTor.FileFormats.XML.AdapterUtils;
using ElvoTor.FileFormats.XML.Sections;
using ElvoTor.FileFormats.XML.Types;
using ElvoTor.Managers.Logs.Interfaces;
using ElvoTor.Managers.Logs.LogBusinessDataModel;
using ElvoTor.Managers.Logs.LogBusinessMessages.SGUFI;
using ElvoTor.Managers.Logs.Types;
using ElvoTor.Services.Interfaces;
using ElvoTor.Transceivers.Interfaces;
using ElvoTor.Types.Keys;
using ElvoTor.UIModel.ViewProgressTasks;
using ElvoTor.Utils.DependencyInjection;
using System.Collections.Generic;
using System.Linq;

namespace ElvoTor.FileFormats.XML.Adapters
{
	public class XMLKeyGroupsAdapter : XMLAdapterBase
	{
		public XMLKeyGroupsAdapter(XMLAdapterContext context)
			: base(context)
		{
		}

		/// <summary>
		/// Imports every key group as new. IDs come from a counter that advances only for stored
		/// groups, so they stay consecutive: with groups G1, xCm, G2 the IDs are 1 and 2, and
		/// GroupPosition copies the ID.
		/// </summary>
		public void Save()
		{
			int keyGroupsCount = this.AdapterContext.Data.KeyGroups.Count;
			int unprogrammedKeyGroupsCount = this.AdapterContext.Data.UnprogrammedElements.KeyGroups.Count;
			int keyGroupIDCounter = 0;
			// Both lists are walked as one range: with 3 programmed and 2 unprogrammed groups, i =
			// 4 reads UnprogrammedElements.KeyGroups[1].
			ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, keyGroupsCount + unprogrammedKeyGroupsCount, 0);
			for (int i = 0; i < keyGroupsCount + unprogrammedKeyGroupsCount; i++)
			{
				ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.SaveXML);
				ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.SaveXML, 0, keyGroupsCount + unprogrammedKeyGroupsCount, i + 1);
				XMLKeyGroup keyGroup;
				if (i < keyGroupsCount)
				{
					keyGroup = this.AdapterContext.Data.KeyGroups[i];
				}
				else
				{
					keyGroup = this.AdapterContext.Data.UnprogrammedElements.KeyGroups[i - keyGroupsCount];
				}
				// An ID containing Cm or Sm anywhere, in that exact case, skips all of the storing
				// below and is only added to CKeyGroups.
				if (keyGroup.ID.IndexOf("Cm") != -1 || keyGroup.ID.IndexOf("Sm") != -1)
				{
					this.AdapterContext.DataLookups.CKeyGroups.Add(keyGroup.ID, keyGroup);
				}
				else
				{
					KeyGroup importedKeyGroup = new KeyGroup();
					importedKeyGroup.IDSystem = this.AdapterContext.IDSystem;
					importedKeyGroup.ID = keyGroupIDCounter + 1;
					importedKeyGroup.IDExternal = keyGroup.ID;
					string keyLineKey = keyGroup.KeyCuttingReference.Ref;
					KeyLine importedKeyLine;
					// The group's key cutting reference must name a cutting stored by the key
					// cuttings adapter in this run; otherwise the error is logged and thrown,
					// ending the import.
					if (!this.AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(keyLineKey, out importedKeyLine))
					{
						LogManager.LogException(new KeyGroupsImportingInvalidDataException(keyGroup.ID, "Keygroup reference", keyGroup.KeyCuttingReference.Ref));
						throw new KeyGroupsImportingInvalidDataException(keyGroup.ID, "Keygroup reference", keyGroup.KeyCuttingReference.Ref);
					}
					importedKeyGroup.IDKeyLine = importedKeyLine.ID;
					importedKeyGroup.Name = GetString(keyGroup.Name, DataModelSizes.KeyGroups.Name);
					importedKeyGroup.Notes = "";
					importedKeyGroup.CLIQGroup = keyGroup.GR;
					// A GR value of 65535 is stored as 0.
					if (importedKeyGroup.CLIQGroup == 65535)
					{
						importedKeyGroup.CLIQGroup = 0;
					}
					// Only device types NK and TK are accepted; any other yields None and the
					// import stops with an exception.
					importedKeyGroup.CLIQFCode = GetCLIQFCode(keyGroup);
					if (importedKeyGroup.CLIQFCode == CLIQAPIFCode.None)
					{
						throw new KeyGroupsImportingInvalidDataException(keyGroup.ID, "CLIQ F Code", keyGroup.DeviceType.ToString());
					}
					importedKeyGroup.Status = KeyStatus.None;
					// Planned status comes only from the FuturePlanned flag, and GroupSIDWrong
					// copies BrokenSID unchanged.
					if (keyGroup.FuturePlanned)
					{
						importedKeyGroup.Status = KeyStatus.Planned;
					}
					importedKeyGroup.GroupSIDWrong = keyGroup.BrokenSID;
					importedKeyGroup.GroupPosition = importedKeyGroup.ID;
					this.AdapterContext.DataLookups.ImportedKeyGroups.Add(importedKeyGroup.IDExternal, importedKeyGroup);
					ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().CreateKeyGroup(importedKeyGroup);
					keyGroupIDCounter++;
					this.AdapterContext.DataLookups.KeyGroupElectronicKeysQty.Add(importedKeyGroup.ID, 0);
					// Relies on the zero entry that the key cuttings adapter created for this key
					// line ID.
					this.AdapterContext.DataLookups.KeyLineKeyGroupsQty[importedKeyGroup.IDKeyLine]++;
					this.AdapterContext.Issues.ImportedCount++;
					ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
					logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), this.AdapterContext.Data.MKSInfo.MKSName, "Group", LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(this.AdapterContext.AACompany).ToLogBusiness(), this.AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(importedKeyGroup.CLIQFCode).ToLogBusiness(), importedKeyGroup.CLIQGroup, 0), LogBusinessAction.Import));
				}
			}
		}

		/// <summary>
		/// Merges the XML groups into the groups already stored for the system. A group found by
		/// external ID keeps its ID, key line, notes, SID flag and position, and only fields that
		/// are empty or unset are refilled; a group not found is built as in Save but numbered
		/// after the highest stored ID.
		/// </summary>
		public void Update()
		{
			var systemCountersService = ServiceLocator.Current.GetService<ISystemCountersService>();

			List<KeyGroup> importedKeyGroups = new List<KeyGroup>(ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().GetKeyGroupsBySystem(this.AdapterContext.IDSystem));

			int keyGroupsCount = this.AdapterContext.Data.KeyGroups.Count;
			int unprogrammedKeyGroupsCount = this.AdapterContext.Data.UnprogrammedElements.KeyGroups.Count;
			int updateCount = GetNewExtendedKeysCount(this.AdapterContext.IDSystem);
			// The next ID is one above the highest stored ID, not the count: stored IDs 2, 5 and 7
			// give 8; with none stored it starts at 1.
			int keyGroupIDCounter = importedKeyGroups.Count > 0 ? importedKeyGroups.OrderBy(o => o.ID).Last().ID + 1 : 1;

			ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, keyGroupsCount + unprogrammedKeyGroupsCount, 0);
			for (int i = 0; i < keyGroupsCount + unprogrammedKeyGroupsCount; i++)
			{
				ProgressViewActions.CancelIfNeeded(ViewProgressTaskIDs.UpdateXML);
				ProgressViewActions.SetProgressViewProgressBarData(ViewProgressTaskIDs.UpdateXML, 0, keyGroupsCount + unprogrammedKeyGroupsCount, i + 1);
				XMLKeyGroup keyGroup;
				if (i < keyGroupsCount)
				{
					keyGroup = this.AdapterContext.Data.KeyGroups[i];
				}
				else
				{
					keyGroup = this.AdapterContext.Data.UnprogrammedElements.KeyGroups[i - keyGroupsCount];
				}
				if (keyGroup.ID.IndexOf("Cm") != -1 || keyGroup.ID.IndexOf("Sm") != -1)
				{
					this.AdapterContext.DataLookups.CKeyGroups.Add(keyGroup.ID, keyGroup);
				}
				else
				{
					bool created = false;
					bool oldfurturePlanned = false;
					KeyGroup importedKeyGroup = GetKeyGroupsByExternalID(keyGroup.ID);
					if (importedKeyGroup == null)
					{
						importedKeyGroup = new KeyGroup();
						created = true;
					}
					else
					{
						// Remembers whether the stored group was planned, since only then is its
						// status recomputed from the XML below.
						oldfurturePlanned = importedKeyGroup.Status == KeyStatus.Planned;
					}

					if (created)
					{
						importedKeyGroup.IDSystem = this.AdapterContext.IDSystem;
					}

					if (created)
					{
						importedKeyGroup.ID = keyGroupIDCounter++;
					}
					if (created)
					{
						importedKeyGroup.IDExternal = keyGroup.ID;
					}
					string keyLineKey;
					KeyLine importedKeyLine;
					// Existing groups keep their stored IDKeyLine, so only new groups resolve the
					// key cutting reference against ImportedKeyLines.
					if (created)
					{
						keyLineKey = keyGroup.KeyCuttingReference.Ref;
						if (!this.AdapterContext.DataLookups.ImportedKeyLines.TryGetValue(keyLineKey, out importedKeyLine))
						{
							LogManager.LogException(new KeyGroupsImportingInvalidDataException(keyGroup.ID, "Keygroup reference", keyGroup.KeyCuttingReference.Ref));
							throw new KeyGroupsImportingInvalidDataException(keyGroup.ID, "Keygroup reference", keyGroup.KeyCuttingReference.Ref);
						}
						importedKeyGroup.IDKeyLine = importedKeyLine.ID;
					}

					if (IsEmptyField(importedKeyGroup.Name))
					{
						importedKeyGroup.Name = GetString(keyGroup.Name, DataModelSizes.KeyGroups.Name);
					}

					if (created)
					{
						importedKeyGroup.Notes = "";
					}

					// The XML group number replaces a stored one only if that is zero or negative;
					// the 65535 mapping below then applies to new and stored values alike.
					if (created || importedKeyGroup.CLIQGroup <= 0)
					{
						importedKeyGroup.CLIQGroup = keyGroup.GR;
					}

					if (importedKeyGroup.CLIQGroup == 65535)
					{
						importedKeyGroup.CLIQGroup = 0;
					}

					// The F code is recomputed when the group is new or its code is None; an
					// unsupported device type is logged and thrown as in Save.
					if (created || importedKeyGroup.CLIQFCode == CLIQAPIFCode.None)
					{
						importedKeyGroup.CLIQFCode = GetCLIQFCode(keyGroup);
						if (importedKeyGroup.CLIQFCode == CLIQAPIFCode.None)
						{
							LogManager.LogException(new KeyGroupsImportingInvalidDataException(keyGroup.ID, "CLIQ F Code", keyGroup.DeviceType.ToString()));
							throw new KeyGroupsImportingInvalidDataException(keyGroup.ID, "CLIQ F Code", keyGroup.DeviceType.ToString());
						}
					}

					// A group stored as planned becomes None once the XML no longer marks it
					// FuturePlanned, while a stored unplanned group keeps its status.
					if (created || oldfurturePlanned)
					{
						importedKeyGroup.Status = KeyStatus.None;
						if (keyGroup.FuturePlanned)
						{
							importedKeyGroup.Status = KeyStatus.Planned;
						}
					}

					if (created)
					{
						importedKeyGroup.GroupSIDWrong = keyGroup.BrokenSID;
					}

					// As with key lines, a new group gets GroupPosition equal to its ID only if
					// some group stored before this run has a nonzero position.
					if (created)
					{
						if (importedKeyGroups.FindAll(element => element.GroupPosition != 0).Count > 0)
						{
							importedKeyGroup.GroupPosition = importedKeyGroup.ID;
						}
					}

					// ImportedKeyGroups receives every new or updated group, ExtendedKeyGroups
					// only the newly created ones.
					this.AdapterContext.DataLookups.ImportedKeyGroups.Add(importedKeyGroup.IDExternal, importedKeyGroup);
					if (created)
					{
						this.AdapterContext.DataLookups.ExtendedKeyGroups.Add(importedKeyGroup.IDExternal, importedKeyGroup);
					}
					if (created)
					{
						ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().CreateKeyGroup(importedKeyGroup);
					}
					else
					{
						ServiceLocator.Current.GetService<IKeyGroupsTransceiver>().UpdateKeyGroup(importedKeyGroup);
					}
					this.AdapterContext.DataLookups.KeyGroupElectronicKeysQty.Add(importedKeyGroup.ID, 0);
					this.AdapterContext.DataLookups.KeyLineKeyGroupsQty[importedKeyGroup.IDKeyLine]++;

					ILogManager logManager = ServiceLocator.Current.GetService<ILogManager>();
					// New groups are logged as ImportExtension and counted in ImportedCount;
					// existing ones are logged as UpdateExtension without counting.
					if (created)
					{
						logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), this.AdapterContext.Data.MKSInfo.MKSName, "Group", LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(this.AdapterContext.AACompany).ToLogBusiness(), this.AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(importedKeyGroup.CLIQFCode).ToLogBusiness(), importedKeyGroup.CLIQGroup, 0), LogBusinessAction.ImportExtension));
						updateCount++;
						this.AdapterContext.Issues.ImportedCount++;
					}
					else
					{
						logManager.LogBusiness(new LogBusinessSGUFIImportMessage(logManager.GetCurrentUserInformation(), this.AdapterContext.Data.MKSInfo.MKSName, "Group", LogBusinessEntityType.KeyGroup, new LogBusinessCLIQEntityIDInformation(AACode.FromCLIQAACompany(this.AdapterContext.AACompany).ToLogBusiness(), this.AdapterContext.Data.MKSInfo.MKSName, FCode.FromCLIQAPIFCode(importedKeyGroup.CLIQFCode).ToLogBusiness(), importedKeyGroup.CLIQGroup, 0), LogBusinessAction.UpdateExtension));
					}

				}
			}
		}

		/// <summary>
		/// Maps the XML device type to a CLIQ F code: NK becomes NormalKey, TK becomes DynamicKey,
		/// and every other type gives None, which both callers reject with an exception.
		/// </summary>
		private CLIQAPIFCode GetCLIQFCode(XMLKeyGroup xmlKeyGroup)
		{
			CLIQAPIFCode CLIQFCode;

			switch (xmlKeyGroup.DeviceType)
			{
				case XMLKeyDeviceType.NK:
					CLIQFCode = CLIQAPIFCode.NormalKey;
					break;

				case XMLKeyDeviceType.TK:
					CLIQFCode = CLIQAPIFCode.DynamicKey;
					break;

				default:
					CLIQFCode = CLIQAPIFCode.None;
					break;
			}
			return CLIQFCode;
		}

		/// <summary>
		/// Returns how many key groups the key groups service holds for the given system.
		/// </summary>
		private int GetNewExtendedKeysCount(int IDSystem)
		{
			return ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupsBySystem(IDSystem).Count;
		}

		/// <summary>
		/// Finds a stored key group of the context's system by its external ID; Update treats null
		/// as a group to create.
		/// </summary>
		private KeyGroup GetKeyGroupsByExternalID(string externalIDKey)
		{
			return ServiceLocator.Current.GetService<IKeyGroupsService>().GetKeyGroupByExternalID(this.AdapterContext.IDSystem, externalIDKey);
		}
	}
}
