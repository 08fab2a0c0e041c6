/*
 * Builds a chain of SQL Server schema changes: each class derives from DBUpdateBase, carries its
 * step number and text in a DBUpdateInformation attribute, and its Execute sends one SQL batch
 * through the given IDatabaseConnection without reading any result. Taken together, the steps
 * create the handOutTextTemplates, handOuts, accesses and handIns schemas, each with a table, a
 * (IDSystem, ID) index and create, read, update, delete and paged-list procedures. They also
 * extend the CKeys and SystemCounters tables and their procedures, add company columns to
 * Configuration, and remove the cKeys_X_User schema. The steps depend on one another by number: a
 * schema before its table, a table before its index, and a CREATE before the ALTER of the same
 * procedure. The classes are declared from the highest number down, so the text order is not the
 * dependency order.
 */
using System;
using System.Linq;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._201_300
{
    #region 254

    [DBUpdateInformation(254, "Change the stored procedure [cKeys].[CreateCKey] to handle the field IDHandIn")]
    public class DBUpdate_254 : DBUpdateBase
    {
        /// <summary>
        /// Adds nothing to the base constructor. The number and description used for this step sit
        /// in the attribute above, not in the object.
        /// </summary>
        public DBUpdate_254() : base()
        {
        }

        /// <summary>
        /// Runs a single ALTER PROCEDURE batch. ALTER keeps the procedure's permissions and
        /// replaces only its body and parameter list.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The INSERT lists 18 columns and 18 values, matched by position: the first 15
            // parameters, then two literal NULLs for DateTimeLastCredit and DateTimeBlocked, then
            // @IDHandInUSB. A new key therefore never takes those two timestamps from the caller.
            // Inserting a column means adding it at the same position in both lists. An empty @ID
            // is turned into NULL before the insert.
            connection.CreateQuery(@" 
ALTER PROCEDURE [cKeys].[CreateCKey] 
-- Add the parameters for the stored procedure here 
@ID NVARCHAR(50), 
@IDCyls NVARCHAR(50), 
@IDHandIns NVARCHAR(50), 
@IDHandOuts NVARCHAR(50), 
@IDSystems NVARCHAR(50), 
@NumberOfCylinders INT, 
@TypeOfCylinders INT, 
@SoftwareCylinders BIT, 
@Status INT, 
@Digipad BIT, 
@BaseValue INT, 
@DateTimeCreated DATETIMEOFFSET, 
@DateTimeCreatedTimeZoneOffset INT,
@SoftwareCylindersLeft BIT, 
@SoftwareCylindersRight BIT,
@IDHandInUSB INT
AS 
BEGIN 
SET NOCOUNT ON; 
IF(@ID = '') SET @ID = NULL; 
INSERT INTO [cKeys].[CKeys]([ID], [IDCyls], [IDHandIns], [IDHandOuts], [IDSystems], [NumberOfCylinders], [TypeOfCylinders], [SoftwareCylinders], [Status], [Digipad], [BaseValue], [DateTimeCreated], [DateTimeCreatedTimeZoneOffset], [SoftwareCylindersLeft], [SoftwareCylindersRight], [DateTimeLastCredit], [DateTimeBlocked],IDHandInUSB) 
VALUES (@ID, @IDCyls, @IDHandIns, @IDHandOuts, @IDSystems, @NumberOfCylinders, @TypeOfCylinders, @SoftwareCylinders, @Status, @Digipad, @BaseValue, @DateTimeCreated, @DateTimeCreatedTimeZoneOffset, @SoftwareCylindersLeft, @SoftwareCylindersRight,NULL,NULL,@IDHandInUSB); 
END
").Execute();
        }
    }

    #endregion 254

    #region 253

    /// <summary>
    /// Adds a nullable NVARCHAR(50) column to cKeys.CKeys. Because the column allows NULL and has
    /// no default, the ALTER works on a table that already holds rows, and every existing key gets
    /// NULL in it.
    /// </summary>
    [DBUpdateInformation(253, "Add the field IdHandIn to the C-Keys")]
    public class DBUpdate_253 : DBUpdateBase
    {
        public DBUpdate_253() : base()
        {
        }

        /// <summary>
        /// A single ALTER TABLE statement is sent. Running the step a second time fails, because
        /// the column name would already exist.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            connection.CreateQuery(@"ALTER TABLE cKeys.CKeys ADD IDHandIn NVARCHAR(50) null").Execute();
        }
    }

    #endregion 253

    #region 252

    /// <summary>
    /// Creates the paged, searchable list of hand-ins. It reads [handIns].[HandIns], so it needs
    /// steps 246 and 247 to have run first.
    /// </summary>
    [DBUpdateInformation(252, "Create the stored procedure [handIns].[GetHandInsBySystem]")]
    public class DBUpdate_252 : DBUpdateBase
    {
        public DBUpdate_252() : base()
        {
        }

        /// <summary>
        /// CREATE PROCEDURE fails if a procedure of that name already exists, so this step works
        /// only once per database.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An empty @IDSystem becomes NULL and matches every system. An empty @Search matches
            // every row; otherwise ID must contain the text, and a NULL @Search matches nothing.
            // SearchKey1 is Value, and SearchKey2 is SortOrder with NULL read as 0. Order codes: 3
            // sorts by Value, 104 by DateTimeCreated, 100 by SortOrder, each only with exactly
            // 'ASC' or 'DESC'; any other pair leaves the order unspecified. Pages count from zero:
            // RowsPerPage 20 and PageNumber 2 skip 40 rows and return rows 41 to 60.
            // OPTION(RECOMPILE) builds a fresh plan for each call's parameter values.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 08.09.2024
	-- Description:	Returns all the Hand-Ins. for a specific System
	-- =============================================
		CREATE PROCEDURE [handIns].[GetHandInsBySystem]
	(
		@Search NVARCHAR(500),
		@IDSystem NVARCHAR(50),
	
		@OrderFieldId INT,
		@OrderFieldDescription NVARCHAR(20),
		@PageNumber INT,
		@RowsPerPage INT
	)
	AS
	BEGIN
		SET NOCOUNT ON;


		IF(@IDSystem = '') SET @IDSystem = NULL;

		;WITH CTE_Main AS 
		(
			SELECT
				[ID],
				[IDSystem],
				[DateTimeCreated],
				[DateTimeCreatedTimeZoneOffset],
				[Value] AS SearchKey1,
				IsNull([SortOrder],0) AS SearchKey2
			FROM
				[handIns].[HandIns]
			WHERE 
				(ID LIKE '%' + @Search + '%' 
				OR @Search = '')
			AND
				(IDSystem = @IDSystem 
				OR @IDSystem IS NULL)

		),
		CTE_RowConstraint AS
		(
			SELECT [ID], COUNT(*) AS TotalRows
			FROM CTE_MAIN
		)
		SELECT * 
		FROM CTE_Main M
		INNER JOIN CTE_RowConstraint RC
			ON M.ID = RC.ID
		ORDER BY
			CASE WHEN @OrderFieldId= 3 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey1] END ASC,
			CASE WHEN @OrderFieldId= 3 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey1] END DESC,
			CASE WHEN @OrderFieldId= 104 AND @OrderFieldDescription = 'ASC' THEN M.[DateTimeCreated] END ASC,
			CASE WHEN @OrderFieldId= 104 AND @OrderFieldDescription = 'DESC' THEN M.[DateTimeCreated] END DESC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey2] END ASC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey2] END DESC
	
	
		OFFSET @RowsPerPage * @PageNumber ROWS
		FETCH NEXT @RowsPerPage ROWS ONLY OPTION(RECOMPILE);
	
	END
").Execute();
        }
    }

    #endregion 252

    #region 251

    /// <summary>
    /// Creates the single-row lookup of a hand-in by its ID, reading the table created in step 247.
    /// </summary>
    [DBUpdateInformation(251, "Create the stored procedure [handIns].[GetHandInByID]")]
    public class DBUpdate_251 : DBUpdateBase
    {
        public DBUpdate_251() : base()
        {
        }

        /// <summary>
        /// Sends one CREATE PROCEDURE batch, which fails if the procedure already exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An empty @ID is turned into NULL, and with ANSI_NULLS on, `@ID = ID` is never true
            // for NULL. An empty or NULL ID therefore returns an empty result rather than an
            // error. Because ID is the primary key of HandIns, a match returns at most one row.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 27.02.2025
	-- Description:	Returns  the HandIn
	-- =============================================
	CREATE PROCEDURE [handIns].[GetHandInByID]
		@ID NVARCHAR(50)
	AS
	BEGIN
		SET NOCOUNT ON;

		IF(@ID = '') SET @ID = NULL;

		SELECT 
			[DateTimeCreated],
			[DateTimeCreatedTimeZoneOffset],
			[Value],
			[SortOrder],
			[IDSystem],
			[ID]
		FROM
			[handIns].[HandIns]
		WHERE 
			@ID = ID

	END
").Execute();
        }
    }

    #endregion 251

    #region 250

    /// <summary>
    /// Creates the insert procedure for hand-ins. Its column list must match the HandIns table from
    /// step 247.
    /// </summary>
    [DBUpdateInformation(250, "Create the stored procedure [handIns].[CreateHandIn]")]
    public class DBUpdate_250 : DBUpdateBase
    {
        public DBUpdate_250() : base()
        {
        }

        /// <summary>
        /// Sends one CREATE PROCEDURE batch. Running it again fails on the existing name.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An empty @ID becomes NULL. Since ID is declared NOT NULL in HandIns, that insert is
            // rejected instead of storing an empty key. A repeated ID is rejected by PK_HandIns,
            // because IGNORE_DUP_KEY is OFF. Every other column accepts NULL.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 08.09.2024
	-- Description:	Creates a new Hand-In Element
	-- =============================================
		CREATE PROCEDURE [handIns].[CreateHandIn] 
		-- Add the parameters for the stored procedure here
		@ID NVARCHAR(50),
		@Value NVARCHAR(500),
		@SortOrder INT,
		@IDSystem NVARCHAR(50),
		@DateTimeCreated DATETIMEOFFSET,
		@DateTimeCreatedTimeZoneOffset INT
	AS
	BEGIN
		SET NOCOUNT ON;

		IF(@ID = '') SET @ID = NULL

		INSERT INTO [handIns].[HandIns]([ID],[Value],[SortOrder],[IDSystem],[DateTimeCreated],[DateTimeCreatedTimeZoneOffset])
		VALUES(@ID, @Value, @SortOrder, @IDSystem, @DateTimeCreated, @DateTimeCreatedTimeZoneOffset);
	END
").Execute();
        }
    }

    #endregion 250

    #region 249

    /// <summary>
    /// Creates the bulk delete of all hand-ins that belong to one system.
    /// </summary>
    [DBUpdateInformation(249, "Create the stored procedure [handIns].[DeleteHandInsBySystem]")]
    public class DBUpdate_249 : DBUpdateBase
    {
        public DBUpdate_249() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, valid only while the name is free.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The match is exact and @IDSystem is not converted. An empty string deletes only rows
            // whose IDSystem is the empty string, and a NULL argument deletes nothing, because `=
            // NULL` is never true. Rows whose IDSystem is NULL cannot be removed through this
            // procedure.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Lorronia Ixnonix
	-- Create date: 2024.09.08
	-- Description:	Delets all the Hand-ins for a specific system.
	-- =============================================
		CREATE PROCEDURE [handIns].[DeleteHandInsBySystem] 
		-- Add the parameters for the stored procedure here
		@IDSystem NVARCHAR(50)
	AS
	BEGIN
		SET NOCOUNT ON;
		
		DELETE FROM [handIns].[HandIns] 
		WHERE ([IDSystem] = @IDSystem);
	END
").Execute();
        }
    }

    #endregion 249

    #region 248

    /// <summary>
    /// Adds a nonclustered index on HandIns keyed by IDSystem, then ID. This serves the filters by
    /// system in GetHandInsBySystem and DeleteHandInsBySystem. It needs the table from step 247.
    /// </summary>
    [DBUpdateInformation(248, "Create the main index for the HandIns table")]
    public class DBUpdate_248 : DBUpdateBase
    {
        public DBUpdate_248() : base()
        {
        }

        /// <summary>
        /// Sends one CREATE INDEX batch. With DROP_EXISTING OFF, it fails if an index of that name
        /// already exists on the table.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // With IDSystem as the leading key, a `WHERE IDSystem = @x` filter can seek straight
            // to one system's rows. A filter on ID alone cannot use this index that way. The
            // header inside the SQL text is only a comment and is not executed.
            connection.CreateQuery(@"
/****** Object:  Index [IX_HandIns_IDSystem_ID]    Script Date: 08.09.2024 09:52:03 ******/
CREATE NONCLUSTERED INDEX [IX_HandIns_IDSystem_ID] ON [handIns].[HandIns]
(
	[IDSystem] ASC,
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
").Execute();
        }
    }

    #endregion 248

    #region 247

    /// <summary>
    /// Creates the HandIns table inside the handIns schema, so step 246 must run first.
    /// </summary>
    [DBUpdateInformation(247, "Create the table HandIns")]
    public class DBUpdate_247 : DBUpdateBase
    {
        public DBUpdate_247() : base()
        {
        }

        /// <summary>
        /// Runs the table script as one batch. CREATE TABLE fails if the table already exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // ID is NOT NULL and is the clustered primary key, so hand-ins are stored in ID order
            // and each ID occurs once. FILLFACTOR 80 leaves about a fifth of each leaf page free
            // when the index is built, which gives inserts room before pages split.
            // DateTimeCreated uses datetimeoffset(7), which stores 100-nanosecond precision
            // together with the offset.
            connection.CreateQuery(@"
/****** Object:  Table [handIns].[HandIns]    Script Date: 08.09.2024 09:48:06 ******/
SET ANSI_NULLS ON

SET QUOTED_IDENTIFIER ON

CREATE TABLE [handIns].[HandIns](
	[ID] [nvarchar](50) NOT NULL,
	[Value] [nvarchar](500) NULL,
	[SortOrder] [int] NULL,
	[IDSystem] [nvarchar](50) NULL,
	[DateTimeCreated] [datetimeoffset](7) NULL,
	[DateTimeCreatedTimeZoneOffset] [int] NULL,
 CONSTRAINT [PK_HandIns] PRIMARY KEY CLUSTERED 
(
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 80) ON [PRIMARY]
) ON [PRIMARY]
").Execute();
        }
    }

    #endregion 247

    #region 246

    /// <summary>
    /// Creates the handIns schema owned by dbo. Steps 247 to 252 place their objects in it.
    /// </summary>
    [DBUpdateInformation(246, "Create the schema handIns")]
    public class DBUpdate_246 : DBUpdateBase
    {
        public DBUpdate_246() : base()
        {
        }

        /// <summary>
        /// The statement is sent alone because CREATE SCHEMA must be the first statement in its
        /// batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Running this step again fails, because the schema name would already exist.
            connection.CreateQuery(@"CREATE SCHEMA [handIns] AUTHORIZATION [dbo]").Execute();
        }
    }

    #endregion 246

    #region 245

    /// <summary>
    /// Redefines [handOuts].[UpdateHandOut], which step 223 creates. The parameter list and the
    /// UPDATE stay the same as there.
    /// </summary>
    [DBUpdateInformation(245, "Change the stored procedure [handOuts].[UpdateHandOut] to handle the ID")]
    public class DBUpdate_245 : DBUpdateBase
    {
        public DBUpdate_245() : base()
        {
        }

        /// <summary>
        /// One ALTER PROCEDURE batch. It fails if step 223 has not created the procedure.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The row is found by ID, and ID is then set to the value it already holds. An unknown
            // ID updates no row and raises no error. Every other column is overwritten, so the
            // caller must pass the whole row: a NULL argument clears that column.
            connection.CreateQuery(@" 

ALTER PROCEDURE [handOuts].[UpdateHandOut]
	-- Add the parameters for the stored procedure here
	@ID NVARCHAR(50),
	@DateTimeCreated DATETIMEOFFSET,
	@DateTimeCreatedTimeZoneOffset INT,
	@Value NVARCHAR(500),
	@SortOrder INT,
	@IDSystem NVARCHAR(50)
AS
BEGIN
	SET NOCOUNT ON;

    UPDATE [handOuts].[HandOuts] 
    SET [ID]=@ID, [DateTimeCreated]=@DateTimeCreated, [DateTimeCreatedTimeZoneOffset]=@DateTimeCreatedTimeZoneOffset, [Value]=@Value, [SortOrder]=@SortOrder, [IDSystem]=@IDSystem
    WHERE ([ID]=@ID)
END

").Execute();
        }
    }

    #endregion 245

    #region 244

    /// <summary>
    /// Creates the delete of all access rows for one system, acting on the Accesses table from step
    /// 239.
    /// </summary>
    [DBUpdateInformation(244, "Create stored procedure [accesses].[DeleteAccessesBySystem]")]
    public class DBUpdate_244 : DBUpdateBase
    {
        public DBUpdate_244() : base()
        {
        }

        /// <summary>
        /// Sends one CREATE PROCEDURE batch, which fails if the name exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The match on IDSystem is exact. There is no empty-to-NULL step here, so an empty
            // string deletes only rows with an empty IDSystem, and NULL deletes nothing. Despite
            // its description, the statement does not look at CKeys at all.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 06.11.2024
	-- Description:	Deletes the Accesses that are used by existing CKeys for a specific System
	-- =============================================
	CREATE PROCEDURE [accesses].[DeleteAccessesBySystem]
	(
		@IDSystem NVARCHAR(50)
	)
	AS
	BEGIN
		SET NOCOUNT ON;

		DELETE FROM [accesses].[Accesses]
		WHERE ([IDSystem] = @IDSystem);
	
	END
").Execute();
        }
    }

    #endregion 244

    #region 243

    /// <summary>
    /// Creates the paged, searchable access list over [accesses].[Accesses].
    /// </summary>
    [DBUpdateInformation(243, "Create stored procedure [accesses].[GetAccessesBySystem]")]
    public class DBUpdate_243 : DBUpdateBase
    {
        public DBUpdate_243() : base()
        {
        }

        /// <summary>
        /// The SQL text starts on the line after CreateQuery( only for layout; it is still a single
        /// batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The search runs on AccessID, and an empty @IDSystem becomes NULL meaning all
            // systems. This list has only two sort options: 104 sorts by DateTimeCreated, and 100
            // sorts by SortOrder with NULL read as 0. Any other code leaves the order unspecified.
            // OFFSET is RowsPerPage times a zero-based PageNumber; for example, 10 and 0 return
            // the first ten rows. FETCH NEXT needs a RowsPerPage greater than zero.
            connection.CreateQuery(
                @"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 07.11.2024
	-- Description:	Returns a list with the Accesses
	-- =============================================
		CREATE PROCEDURE [accesses].[GetAccessesBySystem]
	(
		@Search NVARCHAR(500),
		@IDSystem NVARCHAR(50),
	
		@OrderFieldId INT,
		@OrderFieldDescription NVARCHAR(20),
		@PageNumber INT,
		@RowsPerPage INT
	)
	AS
	BEGIN
		SET NOCOUNT ON;


		IF(@IDSystem = '') SET @IDSystem = NULL;

		;WITH CTE_Main AS 
		(
			SELECT 
				[AccessID],
				[IDSystem],
				[DateTimeCreated],
				[DateTimeCreatedTimeZoneOffset],
				IsNull([SortOrder],0) AS SearchKey1
			FROM
				[accesses].[Accesses]
			WHERE 
				(AccessID Like '%' + @Search + '%'
				OR @Search = '')
			AND
				(IDSystem = @IDSystem 
				OR @IDSystem IS NULL)

		),
		CTE_RowConstraint AS
		(
			SELECT [AccessID], COUNT(*) AS TotalRows
			FROM CTE_MAIN
		)
		SELECT * 
		FROM CTE_Main M
		INNER JOIN CTE_RowConstraint RC
			ON M.AccessID = RC.AccessID
		ORDER BY
			CASE WHEN @OrderFieldId= 104 AND @OrderFieldDescription = 'ASC' THEN M.[DateTimeCreated] END ASC,
			CASE WHEN @OrderFieldId= 104 AND @OrderFieldDescription = 'DESC' THEN M.[DateTimeCreated] END DESC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey1] END ASC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey1] END DESC
	
	
		OFFSET @RowsPerPage * @PageNumber ROWS
		FETCH NEXT @RowsPerPage ROWS ONLY OPTION(RECOMPILE);
	
	
END
").Execute();
        }
    }

    #endregion 243

    #region 242

    /// <summary>
    /// Creates the update procedure for one access row, found by AccessID.
    /// </summary>
    [DBUpdateInformation(242, "Create stored procedure [accesses].[UpdateAccesses]")]
    public class DBUpdate_242 : DBUpdateBase
    {
        public DBUpdate_242() : base()
        {
        }

        /// <summary>
        /// CREATE PROCEDURE must be the only statement in its batch, so the text holds nothing
        /// else.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // AccessID is used to find the row and is then written back with the same value. An
            // unmatched AccessID changes nothing and does not fail. DateTimeCreated, its offset,
            // SortOrder and IDSystem are all replaced, so omitted values must be passed as the
            // current ones.
            connection.CreateQuery(@" 

-- =============================================
-- Author:		Lorronia Ixnonix
-- Create date: 07.11.2024
-- Description:	Changes an already existing Access
-- =============================================
CREATE PROCEDURE [accesses].[UpdateAccesses]
	-- Add the parameters for the stored procedure here
	@AccessID NVARCHAR(50),
	@DateTimeCreated DATETIMEOFFSET,
	@DateTimeCreatedTimeZoneOffset INT,
	@SortOrder INT,
	@IDSystem NVARCHAR(50)
AS
BEGIN
	SET NOCOUNT ON;

	UPDATE [accesses].[Accesses]
	SET [AccessID] = @AccessID, [DateTimeCreated] = @DateTimeCreated, [DateTimeCreatedTimeZoneOffset] = @DateTimeCreatedTimeZoneOffset, [SortOrder] = @SortOrder, [IDSystem] = @IDSystem
	WHERE ([AccessID] = @AccessID)
END
").Execute();
        }
    }

    #endregion 242

    #region 241

    /// <summary>
    /// Creates the insert procedure for access rows. It needs the table from step 239.
    /// </summary>
    [DBUpdateInformation(241, "Create stored procedure [accesses].[CreateAccesses]")]
    public class DBUpdate_241 : DBUpdateBase
    {
        public DBUpdate_241() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails if it is run twice.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An empty @AccessID becomes NULL, and the NOT NULL primary key of Accesses then
            // rejects the insert. A duplicate AccessID is rejected by PK_Accesses. The remaining
            // columns accept NULL.
            connection.CreateQuery(@"
-- =============================================
-- Author:		Lorronia Ixnonix
-- Create date: 06.11.2024
-- Description:	Creates a new Access
-- =============================================
CREATE PROCEDURE [accesses].[CreateAccesses]
	-- Add the parameters for the stored procedure here
	@AccessID NVARCHAR(50),
	@DateTimeCreated DATETIMEOFFSET,
	@DateTimeCreatedTimeZoneOffset INT,
	@SortOrder INT,
	@IDSystem NVARCHAR(50)
AS
BEGIN
	SET NOCOUNT ON;

	IF(@AccessID = '') SET @AccessID = NULL;

	INSERT INTO [accesses].[Accesses] ([AccessID],[DateTimeCreated],[DateTimeCreatedTimeZoneOffset],[SortOrder],[IDSystem])
	VALUES(@AccessID, @DateTimeCreated,@DateTimeCreatedTimeZoneOffset, @SortOrder, @IDSystem);
END
").Execute();
        }
    }

    #endregion 241

    #region 240

    /// <summary>
    /// Adds the (IDSystem, AccessID) nonclustered index that supports the per-system filters of
    /// steps 243 and 244.
    /// </summary>
    [DBUpdateInformation(240, "Create main index for the table Accesses")]
    public class DBUpdate_240 : DBUpdateBase
    {
        public DBUpdate_240() : base()
        {
        }

        /// <summary>
        /// A single CREATE INDEX batch, which fails if the index name already exists on the table.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // IDSystem comes first, so filtering by system can seek; AccessID second keeps each
            // system's rows in key order within the index.
            connection.CreateQuery(@"
/****** Object:  Index [IX_Accesses_IDSystem_AccessesID]    Script Date: 06.11.2024 14:28:59 ******/
CREATE NONCLUSTERED INDEX [IX_Accesses_IDSystem_AccessesID] ON [accesses].[Accesses]
(
	[IDSystem] ASC,
	[AccessID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
").Execute();
        }
    }

    #endregion 240

    #region 239

    /// <summary>
    /// Creates the Accesses table in the accesses schema from step 238.
    /// </summary>
    [DBUpdateInformation(239, "Create table Accesses")]
    public class DBUpdate_239 : DBUpdateBase
    {
        public DBUpdate_239() : base()
        {
        }

        /// <summary>
        /// Runs the table script as one batch, together with its SET options.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // AccessID is the NOT NULL clustered key, so each access ID is stored once. Unlike
            // HandIns and HandOuts, this table has no Value column, which is why the access
            // procedures never sort by text. FILLFACTOR 80 keeps about 20 percent free space per
            // leaf page when the index is built.
            connection.CreateQuery(@"
/****** Object:  Table [accesses].[Accesses]    Script Date: 06.11.2024 14:27:51 ******/
SET ANSI_NULLS ON

SET QUOTED_IDENTIFIER ON

CREATE TABLE [accesses].[Accesses](
	[AccessID] [nvarchar](50) NOT NULL,
	[DateTimeCreated] [datetimeoffset](7) NULL,
	[DateTimeCreatedTimeZoneOffset] [int] NULL,
	[SortOrder] [int] NULL,
	[IDSystem] [nvarchar](50) NULL,
 CONSTRAINT [PK_Accesses] PRIMARY KEY CLUSTERED 
(
	[AccessID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 80) ON [PRIMARY]
) ON [PRIMARY]
").Execute();
        }
    }

    #endregion 239

    #region 238

    /// <summary>
    /// Creates the accesses schema owned by dbo. Steps 239 to 244 depend on it.
    /// </summary>
    [DBUpdateInformation(238, "Create schema accesses")]
    public class DBUpdate_238 : DBUpdateBase
    {
        public DBUpdate_238() : base()
        {
        }

        /// <summary>
        /// Sent alone, because CREATE SCHEMA has to open its batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // A second run fails on the existing schema name.
            connection.CreateQuery(@"CREATE SCHEMA [accesses] AUTHORIZATION [dbo]").Execute();
        }
    }

    #endregion 238

    #region 237

    /// <summary>
    /// Creates the single hand-out lookup by ID over the HandOuts table from step 218.
    /// </summary>
    [DBUpdateInformation(237, "Create Stored Procedure [handOuts].[GetHandOutByID]")]
    public class DBUpdate_237 : DBUpdateBase
    {
        public DBUpdate_237() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails on an existing name.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An empty @ID is set to NULL and then matches no row with ANSI_NULLS on, so the
            // caller gets an empty result, not an error. ID is the primary key, so at most one row
            // comes back.
            connection.CreateQuery(@"
-- =============================================
-- Author:		Ixnonix Lorronia
-- Create date: 8.10.2024
-- Description:	Returns  the HandOut
-- =============================================
CREATE PROCEDURE [handOuts].[GetHandOutByID]
	@ID NVARCHAR(50)
AS
BEGIN
	SET NOCOUNT ON;

	IF(@ID = '') SET @ID = NULL;

	SELECT 
		[DateTimeCreated],
		[DateTimeCreatedTimeZoneOffset],
		[Value],
		[SortOrder],
		[IDSystem],
		[ID]
	FROM 
		[handOuts].[HandOuts]
	WHERE 
		@ID = ID
END
").Execute();
        }
    }

    #endregion 237

    #region 236

    /// <summary>
    /// Removes the cKeys_X_User schema itself. It must run after steps 230 to 235.
    /// </summary>
    [DBUpdateInformation(236, "Drop schema cKeys_X_User")]
    public class DBUpdate_236 : DBUpdateBase
    {
        public DBUpdate_236() : base()
        {
        }

        /// <summary>
        /// DROP SCHEMA fails while the schema still holds a table or procedure, which is why the
        /// table and every procedure in it are dropped first.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The schema name is unbracketed; SQL Server resolves it the same as the bracketed
            // form.
            connection.CreateQuery(@"DROP SCHEMA cKeys_X_User").Execute();
        }
    }

    #endregion 236

    #region 235

    /// <summary>
    /// Drops one procedure of the cKeys_X_User schema. This is one of the steps that must finish
    /// before the schema drop in step 236.
    /// </summary>
    [DBUpdateInformation(235, "Delete Procedure [CKeys_X_User].[GetSystemCKeyByUser]")]
    public class DBUpdate_235 : DBUpdateBase
    {
        public DBUpdate_235() : base()
        {
        }

        /// <summary>
        /// DROP PROCEDURE fails if the procedure does not exist, so this step cannot simply be
        /// repeated.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The attribute writes the schema as CKeys_X_User and the SQL as cKeys_X_User. Whether
            // these names match depends on the database collation, and the SQL text is what
            // actually runs.
            connection.CreateQuery(@"DROP PROCEDURE [cKeys_X_User].[GetSystemCKeyByUser]").Execute();
        }
    }

    #endregion 235

    #region 234

    /// <summary>
    /// Drops another procedure of the cKeys_X_User schema, as part of emptying it before step 236.
    /// </summary>
    [DBUpdateInformation(234, "Delete Procedure [CKeys_X_User].[GetCKeyUsersBySystem]")]
    public class DBUpdate_234 : DBUpdateBase
    {
        public DBUpdate_234() : base()
        {
        }

        /// <summary>
        /// Fails if the procedure is already gone.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Removes only the procedure; any data it returned stays in the table until step 230.
            connection.CreateQuery(@"DROP PROCEDURE [cKeys_X_User].[GetCKeyUsersBySystem]").Execute();
        }
    }

    #endregion 234

    #region 233

    /// <summary>
    /// Drops the cKeys_X_User copy of GetCKeysByUser. The procedure of the same name that step 228
    /// creates lives in the cKeys schema and is not affected.
    /// </summary>
    [DBUpdateInformation(233, "Delete Procedure [CKeys_X_User].[GetCKeysByUser]")]
    public class DBUpdate_233 : DBUpdateBase
    {
        public DBUpdate_233() : base()
        {
        }

        /// <summary>
        /// The schema prefix is what keeps this DROP away from [cKeys].[GetCKeysByUser].
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // A second run fails because the object no longer exists.
            connection.CreateQuery(@"DROP PROCEDURE [cKeys_X_User].[GetCKeysByUser]").Execute();
        }
    }

    #endregion 233

    #region 232

    /// <summary>
    /// Drops the per-system delete procedure of the cKeys_X_User schema.
    /// </summary>
    [DBUpdateInformation(232, "Delete Procedure [CKeys_X_User].[DeleteCKeysXUserBySystem]")]
    public class DBUpdate_232 : DBUpdateBase
    {
        public DBUpdate_232() : base()
        {
        }

        /// <summary>
        /// One DROP statement, which fails if the procedure is missing.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The spaces around the statement inside the string have no effect on execution.
            connection.CreateQuery(@" DROP PROCEDURE [cKeys_X_User].[DeleteCKeysXUserBySystem] ").Execute();
        }
    }

    #endregion 232

    #region 231

    /// <summary>
    /// Drops the insert procedure of the cKeys_X_User schema.
    /// </summary>
    [DBUpdateInformation(231, "Delete Procedure [CKeys_X_User].[CreateCKeyXUser]")]
    public class DBUpdate_231 : DBUpdateBase
    {
        public DBUpdate_231() : base()
        {
        }

        /// <summary>
        /// Fails if run when the procedure has already been removed.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // After this, rows can no longer be added through that procedure.
            connection.CreateQuery(@"DROP PROCEDURE [cKeys_X_User].[CreateCKeyXUser]").Execute();
        }
    }

    #endregion 231

    #region 230

    /// <summary>
    /// Drops the CKeys_X_User table together with all its rows.
    /// </summary>
    [DBUpdateInformation(230, "Delete Table CKeys_X_User")]
    public class DBUpdate_230 : DBUpdateBase
    {
        public DBUpdate_230() : base()
        {
        }

        /// <summary>
        /// DROP TABLE deletes the data permanently; no step in this file restores it.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The table must be gone before step 236 can drop the schema.
            connection.CreateQuery(@"DROP TABLE [cKeys_X_User].[CKeys_X_User]").Execute();
        }
    }

    #endregion 230

    #region 229

    /// <summary>
    /// Creates a paged list of the keys of one system that are linked to at least one user.
    /// </summary>
    [DBUpdateInformation(229, "Create Stored procedure [cKeys].[GetCKeysAssignedToUsersBySystem]")]
    public class DBUpdate_229 : DBUpdateBase
    {
        public DBUpdate_229() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails if the name is taken.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The INNER JOIN keeps only keys that have a user link, and DISTINCT collapses the
            // repeats when one key is linked to several users. The LEFT JOINs keep keys that have
            // no hand-in, hand-out or access. SearchKey2 takes the access SortOrder first, then
            // the hand-out's, then the hand-in's: with NULL, 5 and 9 it is 5, and with none of
            // them it is NULL. Order code 2 sorts by ID and 100 by SearchKey2. An empty @IDSystem
            // matches all systems. Pages are zero-based.
            connection.CreateQuery(@"  
	-- =============================================
	-- Author:		<Author,,Name>
	-- Create date: 01.06.2022
	-- Description:	Returns a list of C-Keys from a specific System which are assigned to Users of the System.
	-- =============================================
	CREATE PROCEDURE [cKeys].[GetCKeysAssignedToUsersBySystem]
	(
		@Search NVARCHAR(500),
		@IDSystem NVARCHAR(50),

		@OrderFieldId INT,
		@OrderFieldDescription NVARCHAR(20),
		@PageNumber INT,
		@RowsPerPage INT
	)
	AS
	BEGIN
	SET NOCOUNT ON;
	
	
		IF(@IDSystem = '') SET @IDSystem = NULL;

		;WITH CTE_Main AS 
		(
			SELECT Distinct
				[ID],
				[IDCyls],
				[IDSystems],
				[NumberOfCylinders],
				[TypeOfCylinders],
				[SoftwareCylinders],
				[Status],
				[Digipad],
				[BaseValue],
				[DateTimeCreated],
				[DateTimeCreatedTimeZoneOffset],
				[SoftwareCylindersLeft],
				[SoftwareCylindersRight],
				[DateTimeBlocked],
				[DateTimeLastCredit],
				[ID] AS SearchKey1,
				Coalesce(acc.[SortOrder],hO.[SortOrder],hI.[SortOrder]) AS SearchKey2
			FROM
				[cKeys].[CKeys]
			INNER JOIN 
				[cKeys_X_User].[CKeys_X_User]
				ON [cKeys].[CKeys].[ID] = [cKeys_X_User].[CKeys_X_User].CKeyID
			LEFT JOIN [handIns].HandIns hI
				ON [cKeys].[CKeys].IDHandIns = hI.ID
			LEFT JOIN [handOuts].HandOuts hO
				ON [cKeys].[CKeys].IDHandOuts = hO.ID
			LEFT JOIN [accesses].Accesses acc
				On [cKeys].[CKeys].IDCyls = acc.AccessID
			WHERE
				(@Search = '' 
				OR [ID] LIKE '%' + @search + '%')
			AND
				(@IDSystem = [IDSystems] 
				OR @IDSystem IS NULL)
		),
		CTE_RowConstraint AS
		(
			SELECT [ID], COUNT(*) AS TotalRows
			FROM CTE_MAIN
		)
		SELECT * 
		FROM CTE_Main M
		INNER JOIN CTE_RowConstraint RC
			ON M.ID = RC.ID
		ORDER BY
			CASE WHEN @OrderFieldId= 2 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey1] END ASC,
			CASE WHEN @OrderFieldId= 2 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey1] END DESC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey2] END ASC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey2] END DESC
		OFFSET @RowsPerPage * @PageNumber ROWS
		FETCH NEXT @RowsPerPage ROWS ONLY OPTION(RECOMPILE);

	END
").Execute();
        }
    }

    #endregion 229

    #region 228

    /// <summary>
    /// Creates the list of keys that are linked to one given user, optionally narrowed to one
    /// system.
    /// </summary>
    [DBUpdateInformation(228, "Create Stored procedure [cKeys].[GetCKeysByUser]")]
    public class DBUpdate_228 : DBUpdateBase
    {
        public DBUpdate_228() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails if run twice.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // @IDUser must match exactly, so NULL returns nothing. An empty @IDSystem becomes NULL
            // and then allows any system. There is no DISTINCT, so a key that appears twice in the
            // link table for the same user is returned twice. The result is not paged or sorted.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 31.05.2024
	-- Description:	Returns a C-Key from a specific System and a specific User
	-- =============================================
	CREATE PROCEDURE [cKeys].[GetCKeysByUser]
	(
		@IDUser NVARCHAR(50),
		@IDSystem NVARCHAR(50)
	
	)
	AS
	BEGIN
		SET NOCOUNT ON;
		IF(@IDSystem = '') SET @IDSystem = NULL;

		SELECT 
		[ID],
		[IDCyls],
		[IDSystems],
		[NumberOfCylinders],
		[TypeOfCylinders],
		[SoftwareCylinders],
		[Status],
		[Digipad],
		[BaseValue],
		[DateTimeCreated],
		[DateTimeCreatedTimeZoneOffset],
		[SoftwareCylindersLeft],
		[SoftwareCylindersRight],
		[DateTimeBlocked],
		[DateTimeLastCredit]
		FROM 
			[cKeys].[CKeys]
		INNER JOIN 
			[cKeys_X_User].[CKeys_X_User]
		ON 
			[cKeys].[CKeys].[ID] = [cKeys_X_User].[CKeys_X_User].CKeyID
		WHERE 
			[cKeys_X_User].[CKeys_X_User].[IDUser] = @IDUser
		AND
			(@IDSystem = IDSystems OR @IDSystem IS NULL)
	END
").Execute();
        }
    }

    #endregion 228

    #region 227

    /// <summary>
    /// Creates the paged key list filtered by system and by user, both optional.
    /// </summary>
    [DBUpdateInformation(227, "Create Stored procedure [cKeys].[GetCKeysBySystemAndUser]")]
    public class DBUpdate_227 : DBUpdateBase
    {
        public DBUpdate_227() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails if the name exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // A NULL @IDUser lifts the user filter, but an empty one is not converted and matches
            // only an empty IDUser. There is no DISTINCT, so with the user filter lifted, a key
            // linked to three users appears three times and counts three times toward the page.
            // SearchKey2 prefers the access SortOrder, then the hand-out's, then the hand-in's.
            // Order code 2 sorts by ID and 100 by SearchKey2. OFFSET is RowsPerPage times a
            // zero-based PageNumber.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 18.04.2024
	-- Description:	Returns a list of C-Keys assigned to a specific System
	-- =============================================
	CREATE PROCEDURE [cKeys].[GetCKeysBySystemAndUser]
	(	
		@Search NVARCHAR(500),
		@IDSystem NVARCHAR(50),
		@IDUser NVARCHAR(50),
	
		@OrderFieldId INT,
		@OrderFieldDescription NVARCHAR(20),
		@PageNumber INT,
		@RowsPerPage INT
	)
	AS
	BEGIN
	SET NOCOUNT ON;

		IF(@IDSystem = '') SET @IDSystem = NULL;

		;WITH CTE_Main AS 
		(
			SELECT
				[ID],
				[IDCyls],
				[IDSystems],
				[NumberOfCylinders],
				[TypeOfCylinders],
				[SoftwareCylinders],
				[Status],
				[Digipad],
				[BaseValue],
				[DateTimeCreated],
				[DateTimeCreatedTimeZoneOffset],
				[SoftwareCylindersLeft],
				[SoftwareCylindersRight],
				[DateTimeBlocked],
				[DateTimeLastCredit],
				[ID] AS SearchKey1,
				Coalesce(acc.[SortOrder],hO.[SortOrder],hI.[SortOrder]) AS SearchKey2
			FROM
				[cKeys].[CKeys]
			INNER JOIN 
				[cKeys_X_User].[CKeys_X_User]
			ON [cKeys].[CKeys].[ID] = [cKeys_X_User].[CKeys_X_User].CKeyID
			LEFT JOIN [handIns].HandIns hI
				ON [cKeys].[CKeys].IDHandIns = hI.ID
			LEFT JOIN [handOuts].HandOuts hO
				ON [cKeys].[CKeys].IDHandOuts = hO.ID
			LEFT JOIN [accesses].Accesses acc
				On [cKeys].[CKeys].IDCyls = acc.AccessID
			WHERE
				(@Search = '' 
				OR [ID] LIKE '%' + @search + '%')
			AND
				(@IDSystem = [IDSystems] 
				OR @IDSystem IS NULL)
			AND 
				(
					(@IDUser = [cKeys_X_User].[CKeys_X_User].[IDUser]) 
					OR @IDUser IS NULL
				)
		),
		CTE_RowConstraint AS
		(
			SELECT [ID], COUNT(*) AS TotalRows
			FROM CTE_MAIN
		)
		SELECT * 
		FROM CTE_Main M
		INNER JOIN CTE_RowConstraint RC
			ON M.ID = RC.ID
		ORDER BY
			CASE WHEN @OrderFieldId= 2 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey1] END ASC,
			CASE WHEN @OrderFieldId= 2 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey1] END DESC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey2] END ASC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey2] END DESC
		OFFSET @RowsPerPage * @PageNumber ROWS
		FETCH NEXT @RowsPerPage ROWS ONLY OPTION(RECOMPILE);
	END
").Execute();
        }
    }

    #endregion 227

    #region 226

    /// <summary>
    /// Replaces [systemCounters].[UpdateSystemCounters] so that it also writes NextIDHandOut and
    /// NextIDHandIn. It needs the columns added in step 224.
    /// </summary>
    [DBUpdateInformation(226, "Change Stored procedure [systemCoutners].[UpdateSystemCounters] to handle NextIDHandOut and NextIDHandIn")]
    public class DBUpdate_226 : DBUpdateBase
    {
        public DBUpdate_226() : base()
        {
        }

        /// <summary>
        /// One ALTER PROCEDURE batch. The procedure must already exist.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // All seven counters are overwritten on every call. A caller changing one counter must
            // still pass the current values of the other six, or they are replaced. The row is
            // found by IDSystem; an unknown system updates nothing and raises no error. The
            // counters are BIGINT, which holds values up to 9223372036854775807.
            connection.CreateQuery(@"  
	-- =============================================
	-- Author:		<Ixnonix Lorronia>
	-- Create date: <28.07.2020>
	-- Description:	<Update the system counters>
	-- =============================================
	ALTER PROCEDURE [systemCounters].[UpdateSystemCounters] 
		-- Add the parameters for the stored procedure here
		@IDSystem NVARCHAR(50),
		@NextCKeyID BIGINT,
		@NextCylinderID BIGINT,
		@NextAccessID BIGINT,
		@NextHandOutID BIGINT,
		@NextUserID BIGINT,
		@NextIDHandOut BIGINT,
		@NextIDHandIn BIGINT
	AS
	BEGIN
		SET NOCOUNT ON;

		UPDATE 
			[systemCounters].[SystemCounters]
		SET 
			[NextCKeyID] = @NextCKeyID,
			[NextCylinderID] = @NextCylinderID,
			[NextAccessID] = @NextAccessID,
			[NextHandOutID] = @NextHandOutID,
			[NextUserID] = @NextUserID,
			[NextIDHandOut] = @NextIDHandOut,
			[NextIDHandIn] = @NextIDHandIn
		WHERE
			[IDSystem] = @IDSystem
	END
").Execute();
        }
    }

    #endregion 226

    #region 225

    /// <summary>
    /// Replaces [systemCounters].[CreateSystemCounters] so that a new system row also sets the two
    /// counters added in step 224.
    /// </summary>
    [DBUpdateInformation(225, "Change Stored procedure [systemCoutners].[CreateSystemCounters] to handle NextIDHandOut and NextIDHandIn")]
    public class DBUpdate_225 : DBUpdateBase
    {
        public DBUpdate_225() : base()
        {
        }

        /// <summary>
        /// One ALTER PROCEDURE batch, which needs the procedure to exist already.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The INSERT ... SELECT ... WHERE NOT EXISTS inserts the row only if no row for
            // @IDSystem exists. A second call for the same system does nothing and reports no
            // error. For example, creating system A with NextCKeyID 1 and then calling again with
            // 50 leaves 1. @CollectiveSystemID is CHAR(8), so shorter values are padded with
            // spaces.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		<Author,,Name>
	-- Create date: <27.07.2020>
	-- Description:	<Creates the System-hasher for a specific System>
	-- =============================================
	ALTER PROCEDURE [systemCounters].[CreateSystemCounters] 
		-- Add the parameters for the stored procedure here
		@IDSystem NVARCHAR(50),
		@CollectiveSystemID CHAR(8),
		@NextCKeyID BIGINT,
		@NextCylinderID BIGINT,
		@NextAccessID BIGINT,
		@NextHandOutID BIGINT,
		@NextUserID BIGINT,
		@NextIDHandOut BIGINT,
		@NextIDHandIn BIGINT
	AS
	BEGIN
		SET NOCOUNT ON;
		
		INSERT INTO
			[systemCounters].[SystemCounters]([IDSystem],[CollectiveSystemID],[NextCKeyID],[NextCylinderID],[NextAccessID],[NextHandOutID],[NextUserID],[NextIDHandOut],[NextIDHandIn])
				SELECT 
					@IDSystem,
					@CollectiveSystemID,
					@NextCKeyID,
					@NextCylinderID,
					@NextAccessID,
					@NextHandOutID,
					@NextUserID,
					@NextIDHandOut,
					@NextIDHandIn
				WHERE NOT EXISTS(SELECT * FROM [systemCounters].[SystemCounters] WHERE [IDSystem] = @IDSystem)
	END
").Execute();
        }
    }

    #endregion 225

    #region 224

    /// <summary>
    /// Adds NextIDHandOut and NextIDHandIn to SystemCounters. Steps 225 and 226 read and write both
    /// columns.
    /// </summary>
    [DBUpdateInformation(224, "Add NextIDHandOut and NextIDHandIn to the SystemCounters Table")]
    public class DBUpdate_224 : DBUpdateBase
    {
        public DBUpdate_224() : base()
        {
        }

        /// <summary>
        /// One ALTER TABLE statement adds both columns at once.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // NOT NULL is only possible on a table that already has rows because each column has
            // DEFAULT 0, which fills the existing rows with 0. The defaults get constraint names
            // chosen by the server, because none are given.
            connection.CreateQuery(@"ALTER TABLE [systemCounters].[SystemCounters] ADD NextIDHandOut BIGINT NOT NULL DEFAULT 0, NextIDHandIn BIGINT NOT NULL DEFAULT 0").Execute();
        }
    }

    #endregion 224

    #region 223

    /// <summary>
    /// Creates the hand-out update procedure. Step 245 later redefines it with the same parameters.
    /// </summary>
    [DBUpdateInformation(223, "Create stored procedure [handOuts].[UpdateHandOut]")]
    public class DBUpdate_223 : DBUpdateBase
    {
        public DBUpdate_223() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails if the name exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // ID locates the row and is written back unchanged. A missing ID updates zero rows
            // silently. Value, SortOrder, IDSystem and both creation fields are all replaced, so
            // any NULL passed clears that column.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 04.07.2024
	-- Description:	Updates a HandOut
	-- =============================================
	CREATE PROCEDURE [handOuts].[UpdateHandOut]
		-- Add the parameters for the stored procedure here
		@ID NVARCHAR(50),
		@DateTimeCreated DATETIMEOFFSET,
		@DateTimeCreatedTimeZoneOffset INT,
		@Value NVARCHAR(500),
		@SortOrder INT,
		@IDSystem NVARCHAR(50)
	AS
	BEGIN
		SET NOCOUNT ON;

		UPDATE [handOuts].[HandOuts] 
		SET [ID]=@ID, [DateTimeCreated]=@DateTimeCreated, [DateTimeCreatedTimeZoneOffset]=@DateTimeCreatedTimeZoneOffset, [Value]=@Value, [SortOrder]=@SortOrder, [IDSystem]=@IDSystem
		WHERE ([ID]=@ID);
	END
").Execute();
        }
    }

    #endregion 223

    #region 222

    /// <summary>
    /// Creates the bulk delete of one system's hand-outs.
    /// </summary>
    [DBUpdateInformation(222, "Create stored procedure [handOuts].[DeleteHandOutsBySystem]")]
    public class DBUpdate_222 : DBUpdateBase
    {
        public DBUpdate_222() : base()
        {
        }

        /// <summary>
        /// Sends one CREATE PROCEDURE batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The comparison is exact, with no empty-to-NULL conversion. An empty string deletes
            // only rows with an empty IDSystem, and a NULL argument deletes nothing.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 04.07.2024
	-- Description:	Deletes all HandOuts for a specific System
	-- =============================================
	CREATE PROCEDURE [handOuts].[DeleteHandOutsBySystem]
		@IDSystem NVARCHAR(50)
	AS
	BEGIN
		SET NOCOUNT ON;
		
		DELETE FROM [handOuts].[HandOuts] WHERE ([IDSystem]=@IDSystem);
	END
").Execute();
        }
    }

    #endregion 222

    #region 221

    /// <summary>
    /// Creates the paged, searchable hand-out list over [handOuts].[HandOuts].
    /// </summary>
    [DBUpdateInformation(221, "Create stored procedure [handOuts].[GetHandOutsBySystem]")]
    public class DBUpdate_221 : DBUpdateBase
    {
        public DBUpdate_221() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, valid once per database.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The search matches ID substrings, and an empty @Search returns all rows. An empty
            // @IDSystem lists every system. Order codes: 3 sorts by Value, 104 by DateTimeCreated,
            // 100 by SortOrder with NULL as 0. A code with any other direction text leaves the
            // order unspecified. With RowsPerPage 25 and PageNumber 1, rows 26 to 50 are returned.
            // RECOMPILE plans each call for its own parameter values.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 04.07.2024
	-- Description:	Returns all the HandOuts for a specific System
	-- =============================================
	CREATE PROCEDURE [handOuts].[GetHandOutsBySystem]
	(
		@Search NVARCHAR(500),
		@IDSystem NVARCHAR(50),
	
		@OrderFieldId INT,
		@OrderFieldDescription NVARCHAR(20),
		@PageNumber INT,
		@RowsPerPage INT
	)
	AS
	BEGIN
		SET NOCOUNT ON;


		IF(@IDSystem = '') SET @IDSystem = NULL;

		;WITH CTE_Main AS 
		(
			SELECT
				[ID],
				[IDSystem],
				[DateTimeCreated],
				[DateTimeCreatedTimeZoneOffset],
				[Value] AS SearchKey1,
				IsNull([SortOrder],0) AS SearchKey2
			FROM
				[handOuts].[HandOuts]
			WHERE 
				(ID LIKE '%' + @Search + '%' 
				OR @Search = '')
			AND
				(IDSystem = @IDSystem 
				OR @IDSystem IS NULL)

		),
		CTE_RowConstraint AS
		(
			SELECT [ID], COUNT(*) AS TotalRows
			FROM CTE_MAIN
		)
		SELECT * 
		FROM CTE_Main M
		INNER JOIN CTE_RowConstraint RC
			ON M.ID = RC.ID
		ORDER BY
			CASE WHEN @OrderFieldId= 3 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey1] END ASC,
			CASE WHEN @OrderFieldId= 3 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey1] END DESC,
			CASE WHEN @OrderFieldId= 104 AND @OrderFieldDescription = 'ASC' THEN M.[DateTimeCreated] END ASC,
			CASE WHEN @OrderFieldId= 104 AND @OrderFieldDescription = 'DESC' THEN M.[DateTimeCreated] END DESC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey2] END ASC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey2] END DESC


		OFFSET @RowsPerPage * @PageNumber ROWS
		FETCH NEXT @RowsPerPage ROWS ONLY OPTION(RECOMPILE);

	END
").Execute();
        }
    }

    #endregion 221

    #region 220

    /// <summary>
    /// Creates the insert procedure for hand-outs, matching the columns of step 218.
    /// </summary>
    [DBUpdateInformation(220, "Create stored procedure [handOuts].[CreateHandOut]")]
    public class DBUpdate_220 : DBUpdateBase
    {
        public DBUpdate_220() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails if run again.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An empty @ID is turned into NULL, which the NOT NULL primary key then refuses, so no
            // row with an empty key can be stored. A repeated ID fails on PK_HandOuts.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 04.07.2024
	-- Description:	Creates a HandOut
	-- =============================================
	CREATE PROCEDURE [handOuts].[CreateHandOut] 
		-- Add the parameters for the stored procedure here
		@ID NVARCHAR(50),
		@Value NVARCHAR(500),
		@SortOrder INT,
		@IDSystem NVARCHAR(50),
		@DateTimeCreated DATETIMEOFFSET,
		@DateTimeCreatedTimeZoneOffset INT
	AS
	BEGIN
		SET NOCOUNT ON;

		IF(@ID = '') SET @ID = NULL

		INSERT INTO [handOuts].[HandOuts] ([ID],[Value],[SortOrder],[IDSystem],[DateTimeCreated],[DateTimeCreatedTimeZoneOffset])
		VALUES(@ID,@Value,@SortOrder,@IDSystem,@DateTimeCreated,@DateTimeCreatedTimeZoneOffset);
	END
").Execute();
        }
    }

    #endregion 220

    #region 219

    /// <summary>
    /// Adds the (IDSystem, ID) index on HandOuts that serves the per-system list and delete
    /// procedures.
    /// </summary>
    [DBUpdateInformation(219, "Create main index for the table HandOuts")]
    public class DBUpdate_219 : DBUpdateBase
    {
        public DBUpdate_219() : base()
        {
        }

        /// <summary>
        /// One CREATE INDEX batch, which fails if the index already exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // IDSystem as the leading key lets system filters seek instead of scanning the whole
            // clustered index.
            connection.CreateQuery(@"
/****** Object:  Index [IX_HandOuts_IDSystem]    Script Date: 04.07.2024 16:51:21 ******/
CREATE NONCLUSTERED INDEX [IX_HandOuts_IDSystem] ON [handOuts].[HandOuts]
(
	[IDSystem] ASC,
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
").Execute();
        }
    }

    #endregion 219

    #region 218

    /// <summary>
    /// Creates the HandOuts table inside the schema from step 217.
    /// </summary>
    [DBUpdateInformation(218, "Create table HandOuts")]
    public class DBUpdate_218 : DBUpdateBase
    {
        public DBUpdate_218() : base()
        {
        }

        /// <summary>
        /// Sends the table script with its SET options as one batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // ID is NOT NULL and the clustered primary key, so each hand-out ID is unique. All
            // other columns allow NULL. FILLFACTOR 80 reserves free space on the leaf pages when
            // the index is built, which helps later inserts.
            connection.CreateQuery(@"
/****** Object:  Table [handOuts].[HandOuts]    Script Date: 04.07.2024 16:25:42 ******/
SET ANSI_NULLS ON

SET QUOTED_IDENTIFIER ON

CREATE TABLE [handOuts].[HandOuts](
	[ID] [nvarchar](50) NOT NULL,
	[Value] [nvarchar](500) NULL,
	[SortOrder] [int] NULL,
	[IDSystem] [nvarchar](50) NULL,
	[DateTimeCreated] [datetimeoffset](7) NULL,
	[DateTimeCreatedTimeZoneOffset] [int] NULL,
 CONSTRAINT [PK_HandOuts] PRIMARY KEY CLUSTERED 
(
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 80) ON [PRIMARY]
) ON [PRIMARY]
").Execute();
        }
    }

    #endregion 218

    #region 217

    /// <summary>
    /// Creates the handOuts schema owned by dbo. The stray bracket is only in the description text,
    /// not in the SQL.
    /// </summary>
    [DBUpdateInformation(217, "Create schema handOuts]")]
    public class DBUpdate_217 : DBUpdateBase
    {
        public DBUpdate_217() : base()
        {
        }

        /// <summary>
        /// Sent on its own, because CREATE SCHEMA must begin a batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Fails on a second run, because the schema then exists.
            connection.CreateQuery(@"CREATE SCHEMA [handOuts] AUTHORIZATION [dbo]").Execute();
        }
    }

    #endregion 217

    #region 216

    /// <summary>
    /// Creates the delete of one hand-out text template by ID.
    /// </summary>
    [DBUpdateInformation(216, "Create Stored Procedure [handOutTextTemplates].[DeleteHandOutTextTemplate]")]
    public class DBUpdate_216 : DBUpdateBase
    {
        public DBUpdate_216() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An unknown ID deletes nothing. There is no SET NOCOUNT issue here, since the
            // procedure sets it. There is no empty-to-NULL conversion, so an empty ID removes only
            // a row whose ID is empty.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 03.07.2024
	-- Description:	Deletes a HandOutTextTemplate
	-- =============================================
	CREATE PROCEDURE [handOutTextTemplates].[DeleteHandOutTextTemplate]
		@ID NVARCHAR(50)
	AS
	BEGIN
		SET NOCOUNT ON;
		DELETE FROM [handOutTextTemplates].[HandOutTextTemplates] WHERE [ID] = @ID
	END
").Execute();
        }
    }

    #endregion 216

    #region 215

    /// <summary>
    /// Creates the paged, searchable list of hand-out text templates.
    /// </summary>
    [DBUpdateInformation(215, "Create Stored Procedure [handOutTextTemplates].[GetHandOutTextTemplates]")]
    public class DBUpdate_215 : DBUpdateBase
    {
        public DBUpdate_215() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails if the name exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // This follows the same rules as the hand-out list: an ID substring search, where an
            // empty @Search returns all rows; an empty @IDSystem lists all systems; order code 3
            // sorts by Value, 104 by creation time and 100 by SortOrder with NULL as 0. Pages are
            // zero-based, so PageNumber 0 returns the first RowsPerPage rows. FETCH NEXT requires
            // a RowsPerPage above zero.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 03.07.2024
	-- Description:	Returns a list with HandOutTextTemplates for a specific System
	-- =============================================
	CREATE PROCEDURE [handOutTextTemplates].[GetHandOutTextTemplates]
	(
		@Search NVARCHAR(500),
		@IDSystem NVARCHAR(50),
	
		@OrderFieldId INT,
		@OrderFieldDescription NVARCHAR(20),
		@PageNumber INT,
		@RowsPerPage INT
	)
	AS
	BEGIN
		SET NOCOUNT ON;


		IF(@IDSystem = '') SET @IDSystem = NULL;

		;WITH CTE_Main AS 
		(
			SELECT
				[ID],
				[IDSystem],
				[DateTimeCreated],
				[DateTimeCreatedTimeZoneOffset],
				[Value] AS SearchKey1,
				IsNull([SortOrder],0) AS SearchKey2
			FROM
				[handOutTextTemplates].[HandOutTextTemplates]
			WHERE 
				(ID LIKE '%' + @Search + '%' 
				OR @Search = '')
			AND
				(IDSystem = @IDSystem 
				OR @IDSystem IS NULL)

		),
		CTE_RowConstraint AS
		(
			SELECT [ID], COUNT(*) AS TotalRows
			FROM CTE_MAIN
		)
		SELECT * 
		FROM CTE_Main M
		INNER JOIN CTE_RowConstraint RC
			ON M.ID = RC.ID
		ORDER BY
			CASE WHEN @OrderFieldId= 3 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey1] END ASC,
			CASE WHEN @OrderFieldId= 3 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey1] END DESC,
			CASE WHEN @OrderFieldId= 104 AND @OrderFieldDescription = 'ASC' THEN M.[DateTimeCreated] END ASC,
			CASE WHEN @OrderFieldId= 104 AND @OrderFieldDescription = 'DESC' THEN M.[DateTimeCreated] END DESC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'ASC' THEN M.[SearchKey2] END ASC,
			CASE WHEN @OrderFieldId= 100 AND @OrderFieldDescription = 'DESC' THEN M.[SearchKey2] END DESC


		OFFSET @RowsPerPage * @PageNumber ROWS
		FETCH NEXT @RowsPerPage ROWS ONLY OPTION(RECOMPILE);

END
").Execute();
        }
    }

    #endregion 215

    #region 214

    /// <summary>
    /// Creates the update procedure for text templates, which finds a row by its ID.
    /// </summary>
    [DBUpdateInformation(214, "Create Stored Procedure [handOutTextTemplates].[UpdateHandOutTextTemplate]")]
    public class DBUpdate_214 : DBUpdateBase
    {
        public DBUpdate_214() : base()
        {
        }

        /// <summary>
        /// An unknown ID updates nothing and raises no error. Value, SortOrder, IDSystem and the
        /// creation fields are all overwritten, so the caller passes the full row. Unlike the
        /// create procedure, an empty ID is not turned into NULL.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The ID is only used to find the row, so it is never changed.
            connection.CreateQuery(@" 

CREATE PROCEDURE [handOutTextTemplates].[UpdateHandOutTextTemplate]
	@ID NVARCHAR(50),
	@DateTimeCreated DATETIMEOFFSET,
	@DateTimeCreatedTimeZoneOffset INT,
	@Value NVARCHAR(500),
	@SortOrder INT,
	@IDSystem NVARCHAR(50)
AS
BEGIN
	SET NOCOUNT ON;

    UPDATE [handOutTextTemplates].[HandOutTextTemplates]
    SET [ID]=@ID, [DateTimeCreated]=@DateTimeCreated, [DateTimeCreatedTimeZoneOffset]=@DateTimeCreatedTimeZoneOffset, [Value]=@Value, [SortOrder]=@SortOrder, [IDSystem]=@IDSystem
    WHERE ([ID]=@ID)
END
").Execute();
        }
    }

    #endregion 214

    #region 213

    /// <summary>
    /// Creates the insert procedure for text templates. It needs the table from step 211.
    /// </summary>
    [DBUpdateInformation(213, "Create Stored Procedure [handOutTextTemplates].[CreateHandOutTextTemplate]")]
    public class DBUpdate_213 : DBUpdateBase
    {
        public DBUpdate_213() : base()
        {
        }

        /// <summary>
        /// One CREATE PROCEDURE batch, which fails on a second run.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The unbracketed name handOutTextTemplates.CreateHandOutTextTemplate names the same
            // object as the bracketed form. An empty @ID becomes NULL, which the NOT NULL key of
            // the table rejects, and a repeated ID fails on PK_HandOutTextTemplates.
            connection.CreateQuery(@"
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 02.07.2024
	-- Description:	Creates a HandOutTextTemplate
	-- =============================================
	CREATE PROCEDURE handOutTextTemplates.CreateHandOutTextTemplate 
		-- Add the parameters for the stored procedure here
		@ID NVARCHAR(50),
		@Value NVARCHAR(500),
		@SortOrder INT,
		@IDSystem NVARCHAR(50),
		@DateTimeCreated DATETIMEOFFSET,
		@DateTimeCreatedTimeZoneOffset INT
	AS
	BEGIN
		SET NOCOUNT ON;

		IF(@ID = '') SET @ID = NULL

		INSERT INTO [handOutTextTemplates].[HandOutTextTemplates] ([ID],[Value],[SortOrder],[IDSystem],[DateTimeCreated],[DateTimeCreatedTimeZoneOffset])
		VALUES(@ID,@Value,@SortOrder,@IDSystem,@DateTimeCreated,@DateTimeCreatedTimeZoneOffset);
	END
").Execute();
        }
    }

    #endregion 213

    #region 212

    /// <summary>
    /// Adds the (IDSystem, ID) index on HandOutTextTemplates that the per-system list in step 215
    /// filters on.
    /// </summary>
    [DBUpdateInformation(212, "Create Main Index for the table HandOutTextTemplates")]
    public class DBUpdate_212 : DBUpdateBase
    {
        public DBUpdate_212() : base()
        {
        }

        /// <summary>
        /// One CREATE INDEX batch, which fails if the index already exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The index is nonclustered and stores only IDSystem and ID. Other columns are read
            // through the clustered primary key.
            connection.CreateQuery(@"
/****** Object:  Index [IX_HandOutTextTemplates_IDSystem]    Script Date: 02.07.2024 15:50:06 ******/
CREATE NONCLUSTERED INDEX [IX_HandOutTextTemplates_IDSystem] ON [handOutTextTemplates].[HandOutTextTemplates]
(
	[IDSystem] ASC,
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, DROP_EXISTING = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON) ON [PRIMARY]
").Execute();
        }
    }

    #endregion 212

    #region 211

    /// <summary>
    /// Creates the HandOutTextTemplates table inside the schema from step 210.
    /// </summary>
    [DBUpdateInformation(211, "Create Table HandOutTextTemplates")]
    public class DBUpdate_211 : DBUpdateBase
    {
        public DBUpdate_211() : base()
        {
        }

        /// <summary>
        /// Runs the whole table script as one batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // DateTimeCreated is declared as datetimeoffset without a precision, which means
            // precision 7, the same as the other tables in this file. ID is the NOT NULL clustered
            // primary key, so each ID occurs once. The second header inside the SQL is only a
            // comment.
            connection.CreateQuery(@"
/****** Object:  Table [handOutTextTemplates].[HandOutTextTemplates]    Script Date: 02.07.2024 15:49:04 ******/
SET ANSI_NULLS ON

SET QUOTED_IDENTIFIER ON

/****** Object:  Table [dbo].[HandOutTextTemplates]    Script Date: 23.04.2024 16:41:25 ******/
CREATE TABLE [handOutTextTemplates].[HandOutTextTemplates](
	[ID] [nvarchar](50) NOT NULL,
	[Value] [nvarchar](500) NULL,
	[SortOrder] [int] NULL,
	[IDSystem] [nvarchar](50) NULL,
	[DateTimeCreated] [datetimeoffset] NULL,
	[DateTimeCreatedTimeZoneOffset] [int] NULL,
CONSTRAINT [PK_HandOutTextTemplates] PRIMARY KEY CLUSTERED
(
	[ID] ASC
)WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, IGNORE_DUP_KEY = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON, FILLFACTOR = 80) ON [PRIMARY]
) ON [PRIMARY]
").Execute();
        }
    }

    #endregion 211

    #region 210

    /// <summary>
    /// Creates the handOutTextTemplates schema owned by dbo. Steps 211 to 216 depend on it.
    /// </summary>
    [DBUpdateInformation(210, "Create Schema handOutTextTemplates")]
    public class DBUpdate_210 : DBUpdateBase
    {
        public DBUpdate_210() : base()
        {
        }

        /// <summary>
        /// Sent alone, because CREATE SCHEMA must start its batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // A second run fails on the existing name.
            connection.CreateQuery(@"CREATE SCHEMA [handOutTextTemplates] AUTHORIZATION [dbo]").Execute();
        }
    }

    #endregion 210

    #region 209

    /// <summary>
    /// Replaces [cKeys].[UpdateCKey] so that it writes both IDHandOuts and IDHandIns.
    /// </summary>
    [DBUpdateInformation(209, "Change Stored Procedure [cKeys].[UpdateCKey] to handle IDHandOut field")]
    public class DBUpdate_209 : DBUpdateBase
    {
        public DBUpdate_209() : base()
        {
        }

        /// <summary>
        /// One ALTER PROCEDURE batch, which needs the procedure to exist.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // All 19 parameters have no default, so every call must pass them all. Every column is
            // overwritten, including DateTimeBlocked, DateTimeLastCredit, DateTimeUnblocked and
            // DateTimeEveningSet. To keep a stored value, the caller must send it back, because a
            // NULL clears it. ID finds the row and is written back unchanged, and an unknown ID
            // updates nothing.
            connection.CreateQuery(@"
ALTER PROCEDURE [cKeys].[UpdateCKey]
	-- Add the parameters for the stored procedure here
	@ID NVARCHAR(50),
	@IDCyls NVARCHAR(50),
	@IDHandOuts NVARCHAR(50), 
	@IDHandIns NVARCHAR(50),
	@IDSystems NVARCHAR(50),
	@NumberOfCylinders INT,
	@TypeOfCylinders INT,
	@SoftwareCylinders BIT,
	@Status INT,
	@Digipad BIT,
	@BaseValue INT,
	@DateTimeCreated DATETIMEOFFSET,
	@DateTimeCreatedTimeZoneOffset INT,
	@SoftwareCylindersLeft BIT,
	@SoftwareCylindersRight BIT,
	@DateTimeBlocked DATETIMEOFFSET,
	@DateTimeLastCredit DATETIMEOFFSET,
	@DateTimeUnblocked DATETIMEOFFSET,
	@DateTimeEveningSet DATETIMEOFFSET
AS
BEGIN
	SET NOCOUNT ON;

   UPDATE [cKeys].[CKeys] 
   SET [ID]=@ID, [IDCyls]=@IDCyls, [IDHandOuts]=@IDHandOuts, IDHandIns=@IDHandIns, [IDSystems]=@IDSystems, [NumberOfCylinders]=@NumberOfCylinders, [TypeOfCylinders]=@TypeOfCylinders, [SoftwareCylinders]=@SoftwareCylinders, [Status]=@Status, [Digipad]=@Digipad, [BaseValue]=@BaseValue, [DateTimeCreated]=@DateTimeCreated, [DateTimeCreatedTimeZoneOffset]=@DateTimeCreatedTimeZoneOffset, [SoftwareCylindersLeft]=@SoftwareCylindersLeft, [SoftwareCylindersRight]=@SoftwareCylindersRight, [DateTimeBlocked]=@DateTimeBlocked, [DateTimeLastCredit]=@DateTimeLastCredit, [DateTimeUnblocked]=@DateTimeUnblocked,[DateTimeEveningSet]=@DateTimeEveningSet
   WHERE ([ID]=@ID)
END
").Execute();
        }
    }

    #endregion 209

    #region 208

    /// <summary>
    /// Replaces [cKeys].[CreateCKey] so that new keys store IDHandIns and IDHandOuts. Step 254
    /// later extends it again.
    /// </summary>
    [DBUpdateInformation(208, "Change Stored Procedure [cKeys].[CreateCKey] to handle IdHandOut field")]
    public class DBUpdate_208 : DBUpdateBase
    {
        public DBUpdate_208() : base()
        {
        }

        /// <summary>
        /// One ALTER PROCEDURE batch, which requires the procedure to exist.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An empty @ID becomes NULL before the insert. The INSERT lists 17 columns against 17
            // values: 15 parameters, then literal NULLs for DateTimeLastCredit and
            // DateTimeBlocked. A new key therefore never takes those two values from the caller,
            // and both lists must keep the same order.
            connection.CreateQuery(@" 
	-- =============================================
	-- Author:		Ixnonix Lorronia
	-- Create date: 2022.05.25
	-- Description:	Creates a C-Key element 
	-- =============================================
	ALTER PROCEDURE [cKeys].[CreateCKey] 
	-- Add the parameters for the stored procedure here
	@ID NVARCHAR(50),
	@IDCyls NVARCHAR(50),
	@IDHandIns NVARCHAR(50), 
	@IDHandOuts NVARCHAR(50), 
	@IDSystems NVARCHAR(50),
	@NumberOfCylinders INT,
	@TypeOfCylinders INT,
	@SoftwareCylinders BIT,
	@Status INT,
	@Digipad BIT,
	@BaseValue INT,
	@DateTimeCreated DATETIMEOFFSET,
	@DateTimeCreatedTimeZoneOffset INT,
	@SoftwareCylindersLeft BIT,
	@SoftwareCylindersRight BIT


AS
BEGIN
	SET NOCOUNT ON;
	IF(@ID = '') SET @ID = NULL
	INSERT INTO [cKeys].[CKeys]([ID],[IDCyls],[IDHandIns],[IDHandOuts],[IDSystems],[NumberOfCylinders],[TypeOfCylinders],[SoftwareCylinders],[Status],[Digipad],[BaseValue],[DateTimeCreated],[DateTimeCreatedTimeZoneOffset],[SoftwareCylindersLeft],[SoftwareCylindersRight],[DateTimeLastCredit],[DateTimeBlocked])
	VALUES(@ID, @IDCyls, @IDHandIns,  @IDHandOuts, @IDSystems, @NumberOfCylinders, @TypeOfCylinders, @SoftwareCylinders, @Status, @Digipad, @BaseValue, @DateTimeCreated, @DateTimeCreatedTimeZoneOffset, @SoftwareCylindersLeft, @SoftwareCylindersRight,NULL,NULL);
END
").Execute();
        }
    }

    #endregion 208

    #region 207

    /// <summary>
    /// Adds a nullable NVARCHAR(50) column to cKeys.CKeys. Because it allows NULL, the ALTER
    /// succeeds on a table that already holds rows, and those rows get NULL.
    /// </summary>
    [DBUpdateInformation(207, "Add the IDHandOut Field to the CKeys table")]
    public class DBUpdate_207 : DBUpdateBase
    {
        public DBUpdate_207() : base()
        {
        }

        /// <summary>
        /// One ALTER TABLE statement, which fails if run twice because the column would already
        /// exist.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The column has no default, so existing keys keep NULL until something writes it.
            connection.CreateQuery(@"ALTER TABLE cKeys.CKeys ADD IDHandOut NVARCHAR(50) null").Execute();
        }
    }

    #endregion 207

    #region 205

    /// <summary>
    /// Adds six nullable columns to [configuration].[Configuration]. Existing configuration rows
    /// get NULL in each of them.
    /// </summary>
    [DBUpdateInformation(205, "ADD Company Data fields to the Configuration table")]
    public class DBUpdate_205 : DBUpdateBase
    {
        public DBUpdate_205() : base()
        {
        }

        /// <summary>
        /// Sends all six ALTER TABLE statements as one batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // The widths limit the stored text: 255 characters for the name and both street lines,
            // 12 for the post code, and 50 each for city and country. Because every column allows
            // NULL, no default is needed for existing rows.
            connection.CreateQuery(@"ALTER TABLE [configuration].[Configuration] ADD CompanyName NVARCHAR(255) null

ALTER TABLE [configuration].[Configuration] ADD CompanyStreet NVARCHAR(255) null

ALTER TABLE [configuration].[Configuration] ADD CompanyStreet1 NVARCHAR(255) null

ALTER TABLE [configuration].[Configuration] ADD CompanyZipPostCode NVARCHAR(12) null

ALTER TABLE [configuration].[Configuration] ADD CompanyCity NVARCHAR(50) null

ALTER TABLE [configuration].[Configuration] ADD CompanyCountry NVARCHAR(50) null
").Execute();
        }
    }

    #endregion 205

    #region 204

    /// <summary>
    /// Creates the single-key lookup by ID on [cKeys].[CKeys].
    /// </summary>
    [DBUpdateInformation(204, "Create storedProcedure [cKeys].[GetCKeyByID]")]
    public class DBUpdate_204 : DBUpdateBase
    {
        public DBUpdate_204() : base()
        { }

        /// <summary>
        /// Here the SQL is first held in a local variable and then sent, which behaves the same as
        /// passing it inline.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // An empty @ID becomes NULL, and with ANSI_NULLS on it then matches no row, so the
            // caller gets an empty result. The select returns both IDHandOuts and IDHandIns, but
            // not DateTimeUnblocked or DateTimeEveningSet.
            var sql = @"
    -- =============================================
    -- Author:		<Author,,Name>
    -- Create date: 24.05.2022
    -- Description:	Returns a CKey based on the ID
    -- =============================================
    CREATE PROCEDURE [cKeys].[GetCKeyByID] 
	    -- Add the parameters for the stored procedure here
	    @ID NVARCHAR(50)
    AS
    BEGIN
	    SET NOCOUNT ON;

	    IF(@ID = '') SET @ID = NULL;

	    SELECT [ID],[IDCyls],[IDHandOuts],[IDHandIns],[IDSystems],[NumberOfCylinders],[TypeOfCylinders],[SoftwareCylinders],[Status],[Digipad],[BaseValue],[DateTimeCreated],[DateTimeCreatedTimeZoneOffset],[DateTimeBlocked],[DateTimeLastCredit],[SoftwareCylindersLeft],[SoftwareCylindersRight]
FROM [cKeys].[CKeys]
	    WHERE 
	    (
		    @ID = ID
	    )
    END
";

            var r = connection.CreateQuery(sql).Execute();
        }
    }

    #endregion 204

    #region 203

    /// <summary>
    /// Creates the delete of every user configuration row belonging to one user.
    /// </summary>
    [DBUpdateInformation(203, "Create storedProcedure [userConfiguration].[DeleteUserConfigurationByUser]")]
    public class DBUpdate_203 : DBUpdateBase
    {
        public DBUpdate_203() : base()
        { }

        /// <summary>
        /// Builds the SQL text, then sends it as one CREATE PROCEDURE batch.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // No SET NOCOUNT ON is issued, so the rows-affected count message is returned to the
            // client. @UserId is compared exactly: an empty string removes only rows with an empty
            // UserId, and NULL removes nothing.
            var sql = @"
    -- =============================================
    -- Author:		<Author,,Name>
    -- Create date: 21.06.2021
    -- Description:	Delete the Layout for a specific User
    -- =============================================
    CREATE PROCEDURE [userConfiguration].[DeleteUserConfigurationByUser]
    (
	    @UserId NVARCHAR(50)
    )
    AS
    BEGIN
    
    DELETE FROM [userConfiguration].[UserConfiguration]
    WHERE [UserId] = @UserId
    
    END
    ";

            var r = connection.CreateQuery(sql).Execute();
        }
    }

    #endregion 203

    #region 202

    /// <summary>
    /// Creates the read of user configuration rows by user or by context.
    /// </summary>
    [DBUpdateInformation(202, "Create storedProcedure [userConfiguration].[GetUserConfiguration]")]
    public class DBUpdate_202 : DBUpdateBase
    {
        public DBUpdate_202() : base()
        { }

        /// <summary>
        /// Sends the stored SQL text as one CREATE PROCEDURE batch, which fails if the procedure
        /// exists.
        /// </summary>
        public override void Execute(IDatabaseConnection connection)
        {
            // Empty parameters become NULL and never match. The two tests are joined by OR, so a
            // row is returned if either its user or its context matches. For example, UserID 'u1'
            // with an empty Context returns all of u1's rows in every context. Both empty returns
            // nothing, and both given returns u1's rows plus every user's rows for that context.
            var sql = @"
    -- =============================================
    -- Author:		Ixnonix Lorronia
    -- Create date: 14.06.2021
    -- Description:	Returns the Layout for a specific User
    -- =============================================
    CREATE PROCEDURE [userConfiguration].[GetUserConfiguration] 
    -- Add the parameters for the stored procedure here
	    @UserID NVARCHAR(50),
	    @Context NVARCHAR(200)
    AS
    BEGIN
	    SET NOCOUNT ON;

	    IF(@UserID = '') SET @UserID = NULL;
        IF(@Context = '') SET @Context = NULL;

	    SELECT [UserId], [Context], [Key], [DesValue], [DateTimeCreated], [DateTimeCreatedTimeZoneOffset]
	    FROM [userConfiguration].[UserConfiguration]
	    WHERE 
	    (
		    @UserID = UserId OR
		    @Context = Context
	    )
    END
";

            var r = connection.CreateQuery(sql).Execute();
        }
    }

    #endregion 202
}
