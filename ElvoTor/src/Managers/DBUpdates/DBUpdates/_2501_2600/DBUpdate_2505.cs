/*
 * Redefines the two stored procedures that write electronic keys so that both carry the LOTMaxSize
 * and LOTCurrentSize columns. The create procedure inserts one key row from its parameters and
 * returns the generated identity through @ID. The update procedure overwrites the listed columns
 * of the key matched by ID and system version, and returns a bit for whether a row matched. The
 * two procedures declare the same parameters in the same order, so a caller can bind one set of
 * values to either.
 */
using System;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._2501_2600
{
	[DBUpdateInformation(2505, "Change Stored Procedure [electronicKeys].[CreateElectronicKey] and [UpdateElectronicKey] to handle new LOT fields")]
	public class DBUpdate_2505 : DBUpdateBase
	{
		public DBUpdate_2505() : base()
		{        
		}
		public override void Execute(IDatabaseConnection connection)
		{
			// The insert column list and the values list must stay in the same order, with one
			// entry for each parameter except @ID. A column added to one list without the matching
			// entry at the same place in the other either puts values into the wrong columns or
			// fails on a count mismatch. String and binary values longer than their parameter
			// sizes, such as a PIN code over six characters or a key over 128 bytes, are cut to
			// those sizes when passed in. @ID gets the new row's identity from @@IDENTITY.
			int resultAlterList = connection.CreateQuery(@"
Create or Alter procedure [electronicKeys].[CreateElectronicKey](
	@IDSystemVersion int,
	@ID int output,
	@PID varchar(14),
	@IDRoot int,
	@Type varchar(19),
	@Time datetimeoffset(7),
	@IDTimeZone int,
	@Status varchar(16),
	@AccessPersons bit,
	@SalesOrder bit,
	@WriteProtect bit,
	@IDLocalizedText int,
	@IDLanguage varchar(3),
	@IDCountry varchar(3),
	@LDAPUser nvarchar(256),
	@Deleted bit,
	@IDExternal int,
	@MifareAuthentication varchar(10),
	@MifareMasterKey varbinary(128),
	@MifareFirstDifKey varbinary(128),
	@MifareSecondDifKey varbinary(128),
	@SecurID varchar(64),
	@DOSActivationDate date,
	@DOSExpiryDate date,
	@DOSValidityPeriod float,
	@IDSubZone int,
	@DOSReferenceDate datetimeoffset(7),
	@DOSUseReferenceTimeZone bit,
	@Blacklisted bit,
	@SalesOrderLocked bit,
	@DosActivationType varchar(3),
	@IsntStandardRoute bit,
	@SectorizationStatus varchar(20),
	@NConsecutiveFailedAccesses tinyint,
	@DVPWOConstraints bit,
	@DateBlacklist datetimeoffset(7),
	@LOTMaxSize int,
	@LOTCurrentSize int,
	@PinCode varchar(6)
) as
	insert into electronicKeys.electronicKeys
	(
		[IDSystemVersion],
		[PID],
		[IDRoot],
		[Type],
		[Time],
		[IDTimeZone],
		[Status],
		[AccessPersons],
		[SalesOrder],
		[WriteProtect],
		[IDLocalizedText],
		[IDLanguage],
		[IDCountry],
		[LDAPUser],
		[Deleted],
		[IDExternal],
		[MifareAuthentication],
		[MifareMasterKey],
		[MifareFirstDifKey],
		[MifareSecondDifKey],
		[SecurID],
		[DOSActivationDate],
		[DOSExpiryDate],
		[DOSValidityPeriod],
		[IDSubZone],
		[DOSReferenceDate],
		[DOSUseReferenceTimeZone],
		[Blacklisted],
		[SalesOrderLocked],
		[DosActivationType],
		[IsntStandardRoute],
		[SectorizationStatus],
		[NConsecutiveFailedAccesses],
		[DVPWOConstraints],
		[DateBlacklist],
		[LOTMaxSize],
		[LOTCurrentSize],
		[PinCode]
	) 
	values(
		@IDSystemVersion,
		@PID,
		@IDRoot,
		@Type,
		@Time,
		@IDTimeZone,
		@Status,
		@AccessPersons,
		@SalesOrder,
		@WriteProtect,
		@IDLocalizedText,
		@IDLanguage,
		@IDCountry,
		@LDAPUser,
		@Deleted,
		@IDExternal,
		@MifareAuthentication,
		@MifareMasterKey,
		@MifareFirstDifKey,
		@MifareSecondDifKey,
		@SecurID,
		@DOSActivationDate,
		@DOSExpiryDate,
		@DOSValidityPeriod,
		@IDSubZone,
		@DOSReferenceDate,
		@DOSUseReferenceTimeZone,
		@Blacklisted,
		@SalesOrderLocked,
		@DosActivationType,
		@IsntStandardRoute,
		@SectorizationStatus,
		@NConsecutiveFailedAccesses,
		@DVPWOConstraints,
		@DateBlacklist,
		@LOTMaxSize,
		@LOTCurrentSize,
		@PinCode
	)
	set @ID=@@IDENTITY;
	select cast(@@ROWCOUNT as bit);").Execute();

			// Every listed column is overwritten, so a caller must pass the current value of any
			// field it means to keep, and a null passed in replaces what was stored. The where
			// clause needs both the key ID and its system version, so an ID paired with another
			// version matches nothing. The select directly follows the update, so the bit is 1
			// when a row was updated and 0 when none matched.
			int resultAlterUpdate = connection.CreateQuery(@"
Create or Alter procedure [electronicKeys].[UpdateElectronicKey](
	@IDSystemVersion int,
	@ID int output,
	@PID varchar(14),
	@IDRoot int,
	@Type varchar(19),
	@Time datetimeoffset(7),
	@IDTimeZone int,
	@Status varchar(16),
	@AccessPersons bit,
	@SalesOrder bit,
	@WriteProtect bit,
	@IDLocalizedText int,
	@IDLanguage varchar(3),
	@IDCountry varchar(3),
	@LDAPUser nvarchar(256),
	@Deleted bit,
	@IDExternal int,
	@MifareAuthentication varchar(10),
	@MifareMasterKey varbinary(128),
	@MifareFirstDifKey varbinary(128),
	@MifareSecondDifKey varbinary(128),
	@SecurID varchar(64),
	@DOSActivationDate date,
	@DOSExpiryDate date,
	@DOSValidityPeriod float,
	@IDSubZone int,
	@DOSReferenceDate datetimeoffset(7),
	@DOSUseReferenceTimeZone bit,
	@Blacklisted bit,
	@SalesOrderLocked bit,
	@DosActivationType varchar(3),
	@IsntStandardRoute bit,
	@SectorizationStatus varchar(20),
	@NConsecutiveFailedAccesses tinyint,
	@DVPWOConstraints bit,
	@DateBlacklist datetimeoffset(7),
	@LOTMaxSize int,
	@LOTCurrentSize int,
	@PinCode varchar(6)
) as
	update electronicKeys.electronicKeys
	set
		[PID]=@PID,
		[IDRoot]=@IDRoot,
		[Type]=@Type,
		[Time]=@Time,
		[IDTimeZone]=@IDTimeZone,
		[Status]=@Status,
		[AccessPersons]=@AccessPersons,
		[SalesOrder]=@SalesOrder,
		[WriteProtect]=@WriteProtect,
		[IDLocalizedText]=@IDLocalizedText,
		[IDLanguage]=@IDLanguage,
		[IDCountry]=@IDCountry,
		[LDAPUser]=@LDAPUser,
		[Deleted]=@Deleted,
		[IDExternal]=@IDExternal,
		[MifareAuthentication]=@MifareAuthentication,
		[MifareMasterKey]=@MifareMasterKey,
		[MifareFirstDifKey]=@MifareFirstDifKey,
		[MifareSecondDifKey]=@MifareSecondDifKey,
		[SecurID]=@SecurID,
		[DOSActivationDate]=@DOSActivationDate,
		[DOSExpiryDate]=@DOSExpiryDate,
		[DOSValidityPeriod]=@DOSValidityPeriod,
		[IDSubZone]=@IDSubZone,
		[DOSReferenceDate]=@DOSReferenceDate,
		[DOSUseReferenceTimeZone]=@DOSUseReferenceTimeZone,
		[Blacklisted]=@Blacklisted,
		[SalesOrderLocked]=@SalesOrderLocked,
		[DosActivationType]=@DosActivationType,
		[IsntStandardRoute]=@IsntStandardRoute,
		[SectorizationStatus]=@SectorizationStatus,
		[NConsecutiveFailedAccesses]=@NConsecutiveFailedAccesses,
		[DVPWOConstraints]=@DVPWOConstraints,
		[DateBlacklist]=@DateBlacklist,
		[LOTMaxSize]=@LOTMaxSize,
		[LOTCurrentSize]=@LOTCurrentSize,
		[PinCode]=@PinCode
	where IDElectronicKey=@ID and IDSystemVersion=@IDSystemVersion;
	select cast(@@ROWCOUNT as bit); ").Execute();
		}
	}
}
