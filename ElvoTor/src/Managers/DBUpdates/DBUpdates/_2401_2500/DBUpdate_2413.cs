namespace ElvoTor.Managers.DBUpdates.DBUpdates._2401_2500
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Lets [systems].[CreateSystem] and [systems].[UpdateSystem] write the branding code, as a number
    /// in place of the unique text of update 1104, and the approver C-Key setting (1134), spelt as the
    /// field indexer reads it, and creates the other system procedures the program calls.
    /// </summary>
    [DBUpdateInformation(2413, "Change the stored procedures [systems].[CreateSystem] and [systems].[UpdateSystem] to handle BrandingCode and EnableApproverCKey, create the other system stored procedures")]
    public class DBUpdate_2413 : DBUpdateBase
    {
        public DBUpdate_2413()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            const string PARAMETERS =
@"	@_project NVARCHAR(50),
	@_version BIGINT,
	@_notes NVARCHAR(MAX),
	@_customer_name NVARCHAR(50),
	@_customer_address NVARCHAR(50),
	@_customer_city NVARCHAR(30),
	@_customer_zip_code NVARCHAR(10),
	@_customer_country NVARCHAR(30),
	@_customer_phone NVARCHAR(35),
	@_customer_email NVARCHAR(100),
";

            const string COLUMNS = "[SystemNumber], [Project], [Version], [Notes], [CustomerName], [CustomerAddress], [CustomerCity], [CustomerZipCode], [CustomerCountry], [CustomerPhone], [CustomerEmail], [EncryptionMode], [Type], [DSTEnabled], [BrandingCode], [EnableApproverCKey]";

            const string VALUES = "@_system_number, @_project, @_version, @_notes, @_customer_name, @_customer_address, @_customer_city, @_customer_zip_code, @_customer_country, @_customer_phone, @_customer_email, @_encryption_mode, @_type, @_dst_enabled, @_branding_code, @_enable_approver_ckey";

            string[] queries =
            {
                // Update 1104 adds BrandingCode as unique text; the program keeps a number that several
                // systems may share, so the text column goes under another name and the number comes in.
                "ALTER TABLE [systems].[Systems] DROP CONSTRAINT [AK_Systems_BrandingCode]",
                "EXEC sp_rename 'systems.Systems.BrandingCode', 'BrandingCodeText', 'COLUMN'",
                "ALTER TABLE [systems].[Systems] ADD [BrandingCode] INT NOT NULL DEFAULT (0)",
                // Update 1134 spells the approver field EnableApproverCkey; the field indexer finds it as EnableApproverCKey.
                "EXEC sp_rename 'systems.Systems.EnableApproverCkey', 'EnableApproverCKey', 'COLUMN'",

@"ALTER PROCEDURE [systems].[CreateSystem](
	@_system_number NVARCHAR(20),
" + PARAMETERS + @"	@_encryption_mode TINYINT,
	@_type TINYINT,
	@_dst_enabled BIT,
	@_branding_code INT,
	@_enable_approver_ckey BIT
) AS
	INSERT INTO [systems].[Systems](" + COLUMNS + @")
	VALUES(" + VALUES + @");
	SELECT CAST(SCOPE_IDENTITY() AS INT) AS [ID];",

@"CREATE PROCEDURE [systems].[CreateSystemExtended](
	@_id_system INT,
	@_system_number NVARCHAR(20),
" + PARAMETERS + @"	@_encryption_mode TINYINT,
	@_type TINYINT,
	@_dst_enabled BIT,
	@_branding_code INT,
	@_enable_approver_ckey BIT
) AS
BEGIN
	SET IDENTITY_INSERT [systems].[Systems] ON;
	INSERT INTO [systems].[Systems]([ID], " + COLUMNS + @")
	VALUES(@_id_system, " + VALUES + @");
	SET IDENTITY_INSERT [systems].[Systems] OFF;
END",

@"ALTER PROCEDURE [systems].[UpdateSystem](
	@_id_system INT,
" + PARAMETERS + @"	@_dst_enabled BIT,
	@_branding_code INT,
	@_enable_approver_ckey BIT
) AS
	UPDATE [systems].[Systems] SET [Project]=@_project, [Version]=@_version, [Notes]=@_notes, [CustomerName]=@_customer_name,
	[CustomerAddress]=@_customer_address, [CustomerCity]=@_customer_city, [CustomerZipCode]=@_customer_zip_code,
	[CustomerCountry]=@_customer_country, [CustomerPhone]=@_customer_phone, [CustomerEmail]=@_customer_email,
	[DSTEnabled]=@_dst_enabled, [BrandingCode]=@_branding_code, [EnableApproverCKey]=@_enable_approver_ckey
	WHERE [ID]=@_id_system;",

@"CREATE PROCEDURE [systems].[CountSystems]
AS
	SELECT COUNT(*) FROM [systems].[Systems]",

@"CREATE PROCEDURE [systems].[GetSystems]
AS
	SELECT * FROM [systems].[Systems] ORDER BY [ID]",

@"CREATE PROCEDURE [systems].[ExistsSystemByMKS]
	@_system_number NVARCHAR(20)
AS
	SELECT COUNT(*) FROM [systems].[Systems] WHERE [SystemNumber]=@_system_number",

@"CREATE PROCEDURE [systems].[GetSystemByID]
	@_id_system INT
AS
	SELECT * FROM [systems].[Systems] WHERE [ID]=@_id_system",

@"CREATE PROCEDURE [systems].[GetSystemByMKS]
	@_system_number NVARCHAR(20)
AS
	SELECT * FROM [systems].[Systems] WHERE [SystemNumber]=@_system_number",

@"CREATE PROCEDURE [systems].[DeleteSystem]
	@_id_system INT
AS
	DELETE FROM [systems].[Systems] WHERE [ID]=@_id_system",
            };

            foreach (string query in queries)
            {
                connection.CreateQuery(query).Execute();
            }
        }
    }
}
