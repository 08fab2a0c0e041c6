/*
 * Redefines the database function cylinders.CreateCylinder, which adds one row to
 * cylinders.Cylinders from its arguments and returns nothing, so callers get no generated key
 * back. The body is a single INSERT with no checks or defaults. Each argument goes, in order, to
 * the column at the same position in the column list, and custid is written to CID. Because the
 * ListSizesA and ListSizesB arguments are copied straight across, a null passed for either is
 * stored as null unless the table itself rejects it. Execute sends the whole definition as one
 * statement through the given connection.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;
using ElvoTor.Managers.Database.Types;
using ElvoTor.Managers.Database.Interfaces;
namespace ElvoTor.Managers.DBUpdates.DBUpdates._501_600
{
	//--- DBUpdate Log ---
	// 22/06/2022
	//     - Change Stored Procedure [cylinders].[CreateCylinder] to handle ListSizesA and ListSizesB but accepting null values
	// ---
	[DBUpdateInformation(535, "Change Stored Procedure [cylinders].[CreateCylinder] to handle ListSizesA and ListSizesB but accepting null values")]
	public class DBUpdate_535 : DBUpdateBase
	{
		/// <summary>
		/// The constructor takes no arguments and adds nothing to the base constructor. The update
		/// changes the database only when Execute is called with a connection.
		/// </summary>
		public DBUpdate_535() : base() { }
		///Executes the DBUpdate: 535: "Change Stored Procedure [cylinders].[CreateCylinder] to handle ListSizesA and ListSizesB but accepting null values"
		public override void Execute(IDatabaseConnection connection)
		{
			// CREATE OR REPLACE keeps one function only while the argument types match the
			// existing definition. Changing any parameter type adds a second overload beside the
			// old one instead of replacing it.
			IDatabaseRows MySqlIDatabaseRows = connection.CreateQuery(@"CREATE OR REPLACE FUNCTION ""cylinders"".""CreateCylinder""(
    akid int,                           --Access Key ID
    manufacturerid int,                 --ManufacturerID
    custid int,                         --Customer ID
    desc1 varchar(25),
    desc2 varchar(25),
    desc3 varchar(25),
	issuper int, 
	isloadable int,  -- 1=Loadable , 0=Not Loadable, -1=Not Used
    --Stroes as int
    sizea int,                          --Cylinder Size A
    sizedepth boolean,                  --Cylinder Size uses Depth 1=Depth, 0=Class
    --Stroes as int
    sizeb int,                          --Cylinder Size B
	--BackupType, --backup type
	stacklevel int,
	changelevel int,
	pinsystemtype int,
	pinsystemcode int,
	nb  varchar(2) ,  --New Blank
    pj8200_zone int, --we will need problems with 8200. In access PJ8200_ZONE smallint field  in the DB
    pj8200_subzone int, --we will need problems with 8200. In access PJ8200_SUBZONE smallint field  in the DB
    listsizesa varchar(MAX),  --comma separted list of all posible cuts
    listsizesb varchar(MAX),  --comma separted list of all posible cuts
	driverpins int,
	drivertype varchar(4),
	cldtype int,  --1=IDEA , 2=PJ8200 , 3=PJ1 , 4=P30 , 5=SFIC
	idea_coding_code varchar(4), --7,8 S1,S2 ,type E1-E9 or empty
	idea_coding_code_type int, -- -1(no use), 1=no key , 2=key on master ring, 3=key on master ring AND the one on this ring
	shearprofiletype int,   --0:no key, 1/30:master ring, 34
	shearprofile int		
) RETURNS void
AS $$
BEGIN
    INSERT INTO ""cylinders"".""Cylinders"" 
        (""AKID"", ""ManufacturerID"", ""CID"", ""Desc1"", ""Desc2"", ""Desc3"",
         ""IsSuper"", 
		 ""IsLoadable"",
         ""SizeA"", ""SizeDepth"", ""SizeB"", /*""BackupType,*/ 
		 ""StackLevel"", ""ChangeLevel"", ""PinSystemType"", ""PinSystemCode"", ""NB"", ""PJ8200_Zone"", ""PJ8200_SubZone"", ""ListSizesA"", ""ListSizesB"", 
         ""DriverPins"", ""DriverType"", 
		 ""CLDType"", ""IDEACodingCode"", ""IDEACodingCodeType"",
		 ""ShearProfileType"",""ShearProfile"")
    VALUES 
        (akid, manufacturerid, custid, desc1, desc2, desc3,
         issuper,
		 isloadable,
         sizea, sizedepth, sizeb, --BackupType,
		 stacklevel, changelevel, pinsystemtype,pinsystemcode, nb, pj8200_zone, pj8200_subzone,listsizesa,listsizesb,
         driverpins, drivertype, 
         cldtype,idea_coding_code,idea_coding_code_type,
		 shearprofiletype,shearprofile);
END;
$$ LANGUAGE plpgsql;")
				.ExecuteQuery();

        }
	}
}
