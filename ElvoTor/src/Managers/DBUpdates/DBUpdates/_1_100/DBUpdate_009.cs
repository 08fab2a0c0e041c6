namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the systems schema, the [systems].[Systems] table and the system procedures that steps
    /// 193, 1062 and 1063 change. Steps 702 and 703 drop the two C-Key group SID fields; DSTEnabled
    /// (1061), BrandingCode (1104) and EnableApproverCkey (1134) are added later.
    /// </summary>
    [DBUpdateInformation(9, "Create schema systems, table [systems].[Systems] and its stored procedures")]
    public class DBUpdate_009 : DBUpdateBase
    {
        public DBUpdate_009()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string TABLE =
@"CREATE TABLE [systems].[Systems](
	[ID] INT IDENTITY(1, 1) NOT NULL,
	[SystemNumber] NVARCHAR(20) NOT NULL,
	[Project] NVARCHAR(50) NULL,
	[Version] BIGINT NOT NULL DEFAULT(0),
	[Notes] NVARCHAR(MAX) NULL,
	[CustomerName] NVARCHAR(50) NULL,
	[CustomerAddress] NVARCHAR(50) NULL,
	[CustomerCity] NVARCHAR(30) NULL,
	[CustomerZipCode] NVARCHAR(10) NULL,
	[CustomerCountry] NVARCHAR(30) NULL,
	[CustomerPhone] NVARCHAR(35) NULL,
	[CustomerEmail] NVARCHAR(100) NULL,
	[EncryptionMode] TINYINT NOT NULL,
	[Type] TINYINT NOT NULL,
	[MasterCKeyGroupSIDWrong] BIT NULL,
	[NormalCKeyGroupSIDWrong] BIT NULL,
	CONSTRAINT [PK_Systems] PRIMARY KEY ([ID])
)";

            const string GET_SYSTEM_VERSION_BY_MKS =
@"CREATE PROCEDURE [systems].[GetSystemVersionByMKS]
	@_system_number NVARCHAR(20)
AS
	SELECT [Version] FROM [systems].[Systems] WHERE [SystemNumber] = @_system_number";

            const string CREATE_SYSTEM =
@"CREATE PROCEDURE [systems].[CreateSystem](
	@_system_number NVARCHAR(20),
	@_project NVARCHAR(50),
	@_version BIGINT,
	@_notes NVARCHAR(MAX),
	@_customer_name NVARCHAR(50),
	@_customer_address NVARCHAR(50),
	@_customer_city NVARCHAR(30),
	@_customer_zip_code NVARCHAR(10),
	@_customer_country NVARCHAR(30),
	@_customer_phone NVARCHAR(35),
	@_customer_email NVARCHAR(100),
	@_encryption_mode TINYINT,
	@_type TINYINT
) AS
	INSERT INTO [systems].[Systems]([SystemNumber], [Project], [Version], [Notes], [CustomerName], [CustomerAddress], [CustomerCity],
		[CustomerZipCode], [CustomerCountry], [CustomerPhone], [CustomerEmail], [EncryptionMode], [Type])
	VALUES(@_system_number, @_project, @_version, @_notes, @_customer_name, @_customer_address, @_customer_city,
		@_customer_zip_code, @_customer_country, @_customer_phone, @_customer_email, @_encryption_mode, @_type);
	SELECT CAST(SCOPE_IDENTITY() AS INT) AS [ID];";

            const string UPDATE_SYSTEM =
@"CREATE PROCEDURE [systems].[UpdateSystem](
	@_id_system INT,
	@_project NVARCHAR(50),
	@_version BIGINT,
	@_notes NVARCHAR(MAX),
	@_customer_name NVARCHAR(50),
	@_customer_address NVARCHAR(50),
	@_customer_city NVARCHAR(30),
	@_customer_zip_code NVARCHAR(10),
	@_customer_country NVARCHAR(30),
	@_customer_phone NVARCHAR(35),
	@_customer_email NVARCHAR(100)
) AS
	UPDATE [systems].[Systems] SET [Project]=@_project, [Version]=@_version, [Notes]=@_notes, [CustomerName]=@_customer_name,
	[CustomerAddress]=@_customer_address, [CustomerCity]=@_customer_city, [CustomerZipCode]=@_customer_zip_code,
	[CustomerCountry]=@_customer_country, [CustomerPhone]=@_customer_phone, [CustomerEmail]=@_customer_email
	WHERE [ID]=@_id_system;";

            this.CreateSchema(connection, "systems");
            connection.CreateQuery(TABLE).Execute();
            connection.CreateQuery(GET_SYSTEM_VERSION_BY_MKS).Execute();
            connection.CreateQuery(CREATE_SYSTEM).Execute();
            connection.CreateQuery(UPDATE_SYSTEM).Execute();
        }
    }
}
