/*
 * Database update 395 re-creates the users and persons that had IDSystem 0 as rows tied to each
 * system, numbered afresh within every system. It first loads those users and persons into memory,
 * because the next step renames Users and Persons to Users_Old and Persons_Old, and the load
 * queries name the original tables. Then, for each ID in Systems, it numbers the users referenced
 * by that system's Managers rows from 1, inserts the loaded ones into Users, and rewrites the
 * manager references. It then copies every loaded person into Persons_Old with fresh IDs and
 * extends that numbering to visitors found in GPOChecks_Old. Finally it remaps person and user
 * references in shifts, doors and persons through the two old-to-new dictionaries.
 */
using ElvoTor.DataModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using System;
using System.Collections.Generic;
using ElvoTor.Managers.Database.FieldIndexers;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._301_400
{
	[DBUpdateInformation(395, "Convert system unrelated persons and users to system related")]
	public class DBUpdate_395 : DBUpdateBase
	{
		public DBUpdate_395() {}

		/// <summary>
		/// Within each system the user and person dictionaries must be filled before the reference
		/// tables are rewritten through them. Both counters restart at 0 per system, so new IDs
		/// begin at 1 in every system.
		/// </summary>
		public override void Execute(IDatabaseConnection connection)
		{
			#region Load Users

			IDatabaseQuery usersSqlQuery = connection.CreateQuery("SELECT * FROM Users WHERE IDSystem = 0");
			UserFieldIndexer uFI = new UserFieldIndexer();

			IDatabaseRows usersRows = usersSqlQuery.ExecuteQuery(uFI);
			int usersCount = usersRows.CountRows();

			// Keyed by the old user ID, and Add throws if the query returns the same ID twice.
			// Lookups here later decide which Managers references get a real Users row.
			Dictionary<int, User> usersDictionary = new Dictionary<int, User>();

			for (int i = 0; i < usersCount; ++i)
			{
				// Reads the row at the current position, then NextRow moves on; the loop runs
				// exactly CountRows times, the pattern every read loop below follows.
				User user = uFI.Read(usersRows);
				usersDictionary.Add(user.ID, user);
				usersRows.NextRow();
			}

			usersRows.Close();

			#endregion Load Users

			#region Load Persons

			IDatabaseQuery personsSqlQuery = connection.CreateQuery("SELECT * FROM Persons WHERE IDSystem = 0");
			PersonFieldIndexer pFI = new PersonFieldIndexer();

			IDatabaseRows personsRows = personsSqlQuery.ExecuteQuery(pFI);
			int personsCount = personsRows.CountRows();

			Dictionary<int, Person> personsDictionary = new Dictionary<int, Person>();
			// The list keeps query order, and that order fixes the new person IDs: the nth loaded
			// person gets ID n in every system.
			List<Person> personsList = new List<Person>();

			for (int i = 0; i < personsCount; ++i)
			{
				Person person = pFI.ReadOld(personsRows);
				personsDictionary.Add(person.ID, person);
				personsList.Add(person);
				personsRows.NextRow();
			}

			personsRows.Close();

			#endregion Load Persons

			#region Rename Tables and Columns

			// These renames must come after both loads, since those queries name Users and Persons
			// directly; from here on the old data is reached only through the _Old names.
			connection.CreateQuery("ALTER TABLE Users RENAME TO Users_Old;").Execute();
			// The new Users insert below lists no password column, so the old value survives only
			// as Password_Old.
			connection.CreateQuery("ALTER TABLE Users_Old RENAME COLUMN Password TO Password_Old;").Execute();
			connection.CreateQuery("ALTER TABLE Persons RENAME TO Persons_Old;").Execute();
			// Existing Users_Old rows take the default, so every one of them gets IDSystem 0.
			connection.CreateQuery("ALTER TABLE Users_Old ADD COLUMN IDSystem INTEGER NOT NULL DEFAULT(0);").Execute();

			#endregion Rename Tables and Columns

			#region Create Users and Persons

			// All system IDs are gathered into a list and the cursor is closed before the
			// per-system loop starts issuing its own queries.
			IDatabaseRows systemListRows = connection.CreateQuery("SELECT ID FROM Systems").ExecuteQuery();
			int systemListCount = systemListRows.CountRows();
			List<int> systemList = new List<int>();

			for (int i = 0; i < systemListCount; ++i)
			{
				int systemId = systemListRows.GetInteger(0);
				systemList.Add(systemId);
				systemListRows.NextRow();
			}

			systemListRows.Close();

			systemListCount = systemList.Count;

			// Process Systems
			for (int p = 0; p < systemListCount; ++p)
			{
				int systemId = systemList[p];

				#region Get All Users and SubSystem List

				// The distinct nonzero IDUser values of this system's Managers rows hold old user
				// IDs, and their order sets the new user numbering.
				IDatabaseRows currentUserIdScanRows = connection
					.CreateQuery("SELECT DISTINCT IDUser FROM Managers WHERE IDSystem = " + systemId.ToString() + " AND IDUser <> 0")
					.ExecuteQuery();
				int currentUserIdScanCount = currentUserIdScanRows.CountRows();

				List<int> subSystemIdList = new List<int>();

				for (int i = 0; i < currentUserIdScanCount; ++i)
				{
					int subSystemId = currentUserIdScanRows.GetInteger(0);
					subSystemIdList.Add(subSystemId);
					currentUserIdScanRows.NextRow();
				}

				currentUserIdScanRows.Close();

				#endregion Get All Users and SubSystem List

				#region Create Users

				int subSystemIdListCount = subSystemIdList.Count;
				// Restarted for each system, so new user IDs run 1, 2, 3 and so on within every
				// system.
				int currentUserId = 0;

				#region Assign Current User IDSystem and set new IDs

				Dictionary<int, int> oldUserIdToNewUserId = new Dictionary<int, int>();

				for (int i = 0; i < subSystemIdListCount; ++i)
				{
					User oldUser;

					// Example: Managers gives old IDs [7, 3, 9] and only 7 and 9 were loaded. Then
					// 7 becomes 1 and is inserted, 3 becomes 2 with no Users row, and 9 becomes 3
					// and is inserted.
					if (usersDictionary.TryGetValue(subSystemIdList[i], out oldUser)) // is current user
					{
						currentUserId++;

						// Insert current User
						connection
							.CreateQuery("INSERT INTO Users (Name, Role, Status, Notes, Language, IDEmployee, IDSystem, ID) VALUES (@Name, @Role, @Status, @Notes, @Language, @IDEmployee, @IDSystem, @ID)")
								.AddParameter("@Name",			DatabaseParameterFieldType.String,		oldUser.Name)
								.AddParameter("@Role",			DatabaseParameterFieldType.Byte,		oldUser.Role)
								.AddParameter("@Status",		DatabaseParameterFieldType.Byte,		oldUser.Status)
								.AddParameter("@Notes",			DatabaseParameterFieldType.String,		oldUser.Notes)
								.AddParameter("@Language",		DatabaseParameterFieldType.String,		oldUser.Language)
								.AddParameter("@IDEmployee",	DatabaseParameterFieldType.Integer,		oldUser.IDEmployee)
								.AddParameter("@IDSystem",		DatabaseParameterFieldType.Integer,		systemId)
								.AddParameter("@ID",			DatabaseParameterFieldType.Integer,		currentUserId)
								.Execute();
					}
					else // aux user
					{
						// An ID without a loaded user still consumes a number, so it gets its own
						// mapping even though no Users row is written.
						currentUserId++;
					}

					// Every old ID from the list is mapped, loaded or not, so the TryGetValue
					// calls in the two Managers loops always find their key.
					oldUserIdToNewUserId.Add(subSystemIdList[i], currentUserId);
				}

				#endregion Assign Current User IDSystem and set new IDs

				#region Update Managers

				IDatabaseRows systemUserRows = connection
					.CreateQuery("SELECT * FROM Managers_Old WHERE IDSystem = 0 AND IDUser = " + (currentUserId+1).ToString() + " AND IDSubSystem = " + systemId.ToString())
					.ExecuteQuery();

				// Rewrites this system's Managers rows from each old user ID to its new one, one
				// UPDATE per ID in list order.
				for (int i = 0; i < subSystemIdListCount; ++i)
				{
					int oldUserId = subSystemIdList[i];
					int newUserId;
					bool assertion0 = oldUserIdToNewUserId.TryGetValue(oldUserId, out newUserId);

					connection
						.CreateQuery("UPDATE Managers SET IDUser = @NewUserId WHERE IDSystem = @IDSystem AND IDUser = @OldUserId")
						.AddParameter("@NewUserId", DatabaseParameterFieldType.Integer, newUserId)
						.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, systemId)
						.AddParameter("@OldUserId", DatabaseParameterFieldType.Integer, oldUserId)
						.Execute();
				}

				// Managers_Old receives the identical rewrite, again limited to rows with this
				// IDSystem.
				for (int i = 0; i < subSystemIdListCount; ++i)
				{
					int oldUserId = subSystemIdList[i];
					int newUserId;
					bool assertion0 = oldUserIdToNewUserId.TryGetValue(oldUserId, out newUserId);

					connection
						.CreateQuery("UPDATE Managers_Old SET IDUser = @NewUserId WHERE IDSystem = @IDSystem AND IDUser = @OldUserId")
							.AddParameter("@NewUserId", DatabaseParameterFieldType.Integer, newUserId)
							.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, systemId)
							.AddParameter("@OldUserId", DatabaseParameterFieldType.Integer, oldUserId)
							.Execute();
				}

				#endregion Update Managers

				#endregion Create Users

				#region Create Persons

				int personsListCount = personsList.Count;
				// Also restarted per system. After the copy loop it equals the number of loaded
				// persons, and it grows further for visitors not yet mapped.
				int currentPersonId = 0;

				#region Assign Current User IDSystem and set new IDs

				Dictionary<int, int> oldPersonIdToNewPersonId = new Dictionary<int, int>();

				// Every loaded person is inserted once per system. With 4 systems and 10 persons,
				// Persons_Old gains 40 rows, with IDs 1 to 10 in each system.
				for (int i = 0; i < personsListCount; ++i)
				{
					Person person = personsList[i];

					// The insert fixes IDPersonList at 2 and Assigned at 0, stores person.Number
					// as CardNumber and person.CreationDateTime as CardCreationDateTime, and tags
					// the row with the current systemId.
					currentPersonId++;


					// Insert current Person
					IDatabaseQuery sqlInsert = connection
						.CreateQuery("INSERT INTO Persons_Old (IDPersonList, Type, Assigned, FirstName, MiddleName, LastName, CardNumber, Status, Phone, WorkFax, Email, Organization, WorkPlace, Profession, Department, Office, Notes, CardCreationDateTime, EmployeeValidDateTime, IDUser, MeetingInDateTime, MeetingOutDateTime, AddressStreet, AddressCity, AddressZipCode, AddressState, AddressCountry, IDSystem, ID) VALUES (2, @Type, @Assigned, @FirstName, @MiddleName, @LastName, @CardNumber, @Status, @Phone, @WorkFax, @Email, @Organization, @WorkPlace, @Profession, @Department, @Office, @Notes, @CardCreationDateTime, @EmployeeValidDateTime, @IDUser, @MeetingInDateTime, @MeetingOutDateTime, @AddressStreet, @AddressCity, @AddressZipCode, @AddressState, @AddressCountry, @IDSystem, @ID)")
						.AddParameter("@ID",						DatabaseParameterFieldType.Integer,		currentPersonId)
						.AddParameter("@Type",						DatabaseParameterFieldType.Byte,		person.Type)
						.AddParameter("@Assigned",					DatabaseParameterFieldType.Byte,		0)
						.AddParameter("@FirstName",					DatabaseParameterFieldType.String,		person.FirstName)
						.AddParameter("@MiddleName",				DatabaseParameterFieldType.String,		person.MiddleName)
						.AddParameter("@LastName",					DatabaseParameterFieldType.String,		person.LastName)
						.AddParameter("@CardNumber",				DatabaseParameterFieldType.String,		person.Number)
						.AddParameter("@Status",					DatabaseParameterFieldType.Byte,		person.Status)
						.AddParameter("@Phone",						DatabaseParameterFieldType.String,		person.Phone)
						.AddParameter("@WorkFax",					DatabaseParameterFieldType.String,		person.WorkFax)
						.AddParameter("@Email",						DatabaseParameterFieldType.String,		person.Email)
						.AddParameter("@Organization",				DatabaseParameterFieldType.String,		person.Organization)
						.AddParameter("@WorkPlace",					DatabaseParameterFieldType.String,		person.WorkPlace)
						.AddParameter("@Profession",				DatabaseParameterFieldType.String,		person.Profession)
						.AddParameter("@Department",				DatabaseParameterFieldType.String,		person.Department)
						.AddParameter("@Office",					DatabaseParameterFieldType.String,		person.Office)
						.AddParameter("@Notes",						DatabaseParameterFieldType.String,		person.Notes)
						.AddParameter("@CardCreationDateTime",		DatabaseParameterFieldType.DateTime,	person.CreationDateTime);

					// A missing nullable date is written as DateTime.MinValue rather than null,
					// and the meeting in and out times below follow the same rule.
					if (person.EmployeeValidDateTime.HasValue)
						sqlInsert.AddParameter("@EmployeeValidDateTime",DatabaseParameterFieldType.DateTime,	person.EmployeeValidDateTime.Value);
					else
						sqlInsert.AddParameter("@EmployeeValidDateTime",DatabaseParameterFieldType.DateTime,	DateTime.MinValue);

					sqlInsert
						.AddParameter("@IDUser",					DatabaseParameterFieldType.Integer,		person.IDUser);

					if (person.VisitorInDateTime.HasValue)
						sqlInsert.AddParameter("@MeetingInDateTime",DatabaseParameterFieldType.DateTime,	person.VisitorInDateTime);
					else
						sqlInsert.AddParameter("@MeetingInDateTime",DatabaseParameterFieldType.DateTime,	DateTime.MinValue);

					if (person.VisitorOutDateTime.HasValue)
						sqlInsert.AddParameter("@MeetingOutDateTime",DatabaseParameterFieldType.DateTime,	person.VisitorOutDateTime);
					else
						sqlInsert.AddParameter("@MeetingOutDateTime",DatabaseParameterFieldType.DateTime,	DateTime.MinValue);


					sqlInsert
						.AddParameter("@AddressStreet",				DatabaseParameterFieldType.String,		person.AddressStreet)
						.AddParameter("@AddressCity",				DatabaseParameterFieldType.String,		person.AddressCity)
						.AddParameter("@AddressZipCode",			DatabaseParameterFieldType.String,		person.AddressZipCode)
						.AddParameter("@AddressState",				DatabaseParameterFieldType.String,		person.AddressState)
						.AddParameter("@AddressCountry",			DatabaseParameterFieldType.String,		person.AddressCountry)
						.AddParameter("@IDSystem",					DatabaseParameterFieldType.Integer,		systemId)
						.Execute();

					// Keyed by the old person ID; the GPOChecks_Old pass below both looks up and
					// extends this map.
					oldPersonIdToNewPersonId.Add(person.ID, currentPersonId);
				}

				#endregion Assign Current User IDSystem and set new IDs

				#region Update Person in Systems

				// Distinct visitors referenced by this system's GPOChecks_Old rows; each one's
				// Persons_Old rows in this system get renumbered.
				IDatabaseRows systemPersonRows = connection
					.CreateQuery("SELECT DISTINCT IDVisitor FROM GPOChecks_Old WHERE IDSystem = " + systemId.ToString())
					.ExecuteQuery();
				int systemPersonRowsCount = systemPersonRows.CountRows();

				for (int i = 0; i < systemPersonRowsCount; ++i)
				{
					int currentSystemPersonID = 0;
					int oldPersonID = systemPersonRows.GetInteger(0);

					int previousAssignedPersonID;

					// A visitor already copied keeps the ID given above. Any other gets the next
					// number: with 10 persons copied, the first unknown visitor becomes 11 and is
					// added to the map so later lookups find it.
					if (oldPersonIdToNewPersonId.TryGetValue(oldPersonID, out previousAssignedPersonID)) // is current person
					{
						currentSystemPersonID = previousAssignedPersonID;
					}
					else // aux person
					{
						++currentPersonId;
						currentSystemPersonID = currentPersonId;
						oldPersonIdToNewPersonId.Add(oldPersonID, currentSystemPersonID);
					}

					// Update current Person System ID
					IDatabaseQuery sqlUpdate = connection
						.CreateQuery("UPDATE Persons_Old SET ID = " + currentSystemPersonID.ToString() + " WHERE IDSystem = " + systemId.ToString() + " AND ID = " + oldPersonID.ToString());

					// Changes ID only on rows that carry this systemId and whose ID equals the old
					// visitor ID.
					sqlUpdate.Execute();
					systemPersonRows.NextRow();
				}

				systemPersonRows.Close();

				#endregion Update Person in Systems

				IDatabaseRows currentPersonIdRows = connection
					.CreateQuery("SELECT MAX(ID) FROM Persons_Old WHERE ID >= " + (currentPersonId + 1).ToString() + " AND IDSystem = " + systemId.ToString()).ExecuteQuery();

				#region Disconnect Person Values from Shifts

				Dictionary<int, int> shiftsToSetToZero = new Dictionary<int, int>();

				// Each nonzero IDShift in this system's Shifts_Current_Old rows is treated as an
				// old person ID and replaced by its mapped value.
				IDatabaseRows shiftsIdRows = connection
					.CreateQuery("SELECT DISTINCT IDShift FROM Shifts_Current_Old WHERE IDSystem = " + systemId.ToString())
					.ExecuteQuery();
				int shiftsIdCount = shiftsIdRows.CountRows();

				for (int i = 0; i < shiftsIdCount; ++i)
				{
					int idShift = shiftsIdRows.GetInteger(0);
					if (idShift != 0)
					{
						int assertion;
						// When the ID is not in the map, TryGetValue sets the out value to 0, so
						// those rows end up with IDShift 0.
						bool worked = oldPersonIdToNewPersonId.TryGetValue(idShift, out assertion);

						connection
							.CreateQuery("UPDATE Shifts_Current_Old SET IDShift = @IDMapping WHERE IDSystem = @IDSystem AND IDShift = @IDShift")
							.AddParameter("@IDMapping", DatabaseParameterFieldType.Integer, assertion)
							.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, systemId)
							.AddParameter("@IDShift", DatabaseParameterFieldType.Integer, idShift)
							.Execute();
					}
					shiftsIdRows.NextRow();
				}
				shiftsIdRows.Close();

				// The same remapping is applied to the door column for the next shift's person,
				// again skipping 0 values.
				IDatabaseRows doorsCPIdRows = connection
					.CreateQuery("SELECT DISTINCT IDChangePersonOnNextShift FROM Doors_Old WHERE IDSystem = " + systemId.ToString())
					.ExecuteQuery();
				int doorsCPIdCount = doorsCPIdRows.CountRows();

				for (int i = 0; i < doorsCPIdCount; ++i)
				{
					int idShift = doorsCPIdRows.GetInteger(0);
					if (idShift != 0)
					{
						int assertion;
						bool worked = oldPersonIdToNewPersonId.TryGetValue(idShift, out assertion);

						connection
							.CreateQuery("UPDATE Doors_Old SET IDChangePersonOnNextShift = @IDMapping WHERE IDSystem = @IDSystem AND IDChangePersonOnNextShift = @IDShift")
							.AddParameter("@IDMapping", DatabaseParameterFieldType.Integer, assertion)
							.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, systemId)
							.AddParameter("@IDShift", DatabaseParameterFieldType.Integer, idShift)
							.Execute();
					}
					doorsCPIdRows.NextRow();
				}
				doorsCPIdRows.Close();

				IDatabaseRows doorsCPIdPrevRows = connection
					.CreateQuery("SELECT DISTINCT IDChangePersonOnShift FROM Doors_Old WHERE IDSystem = " + systemId.ToString())
					.ExecuteQuery();
				int doorsCPIdPrevCount = doorsCPIdPrevRows.CountRows();

				// Unlike the two loops above, this one has no zero check, so a 0 value is also
				// looked up and written back through the map.
				for (int i = 0; i < doorsCPIdPrevCount; ++i)
				{
					int idShift = doorsCPIdPrevRows.GetInteger(0);
					int assertion;
					bool worked = oldPersonIdToNewPersonId.TryGetValue(idShift, out assertion);
					connection
						.CreateQuery("UPDATE Doors_Old SET IDChangePersonOnShift = @NewPersonId WHERE IDSystem = @IDSystem AND IDChangePersonOnShift = @OldPersonId")
						.AddParameter("@NewPersonId", DatabaseParameterFieldType.Integer, assertion)
						.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, systemId)
						.AddParameter("@OldPersonId", DatabaseParameterFieldType.Integer, idShift)
						.Execute();
					doorsCPIdPrevRows.NextRow();
				}
				doorsCPIdPrevRows.Close();

				#endregion Disconnect Person Values from Shifts

				#region Update Person Users

				// Person rows copied earlier still carry old user IDs, so each distinct nonzero
				// one in this system is swapped for its new user ID.
				IDatabaseRows personUserIdRows = connection
					.CreateQuery("SELECT DISTINCT IDUser FROM Persons_Old WHERE IDSystem = " + systemId.ToString() + " AND IDUser <> 0")
					.ExecuteQuery();
				int personUserIdCount = personUserIdRows.CountRows();

				for (int i = 0; i < personUserIdCount; ++i)
				{
					int oldUserId = personUserIdRows.GetInteger(0);
					int newUserId;
					// An old user ID missing from this system's user map yields 0, which leaves
					// those persons with IDUser 0.
					bool assertion0 = oldUserIdToNewUserId.TryGetValue(oldUserId, out newUserId);

					connection
						.CreateQuery("UPDATE Persons_Old SET IDUser = @NewUserId WHERE IDSystem = @IDSystem AND IDUser = @OldUserId")
						.AddParameter("@NewUserId", DatabaseParameterFieldType.Integer, newUserId)
						.AddParameter("@IDSystem", DatabaseParameterFieldType.Integer, systemId)
						.AddParameter("@OldUserId", DatabaseParameterFieldType.Integer, oldUserId)
						.Execute();
					personUserIdRows.NextRow();
				}
				personUserIdRows.Close();

				#endregion Update Person Users
			}

			#endregion Create Persons

			#endregion Create Users and Persons
		}
	}
}
