/*
 * Redefines [persons].[UpdatePerson] so that @Title is VARCHAR(25), like the column after update
 * 1035. The procedure is left unchanged when update 746 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Stored Procedure [persons].[UpdatePerson] to handle Title as VarChar
    /// </summary>
    [DBUpdateInformation(1037, "Change Stored Procedure [persons].[UpdatePerson] to handle Title as VarChar")]
    public class DBUpdate_1037 : DBUpdateBase
    {
        /// <summary>
        /// Update number checked with IsDBUpdateApplied. A true result skips the ALTER.
        /// </summary>
        private const int m_version = 746;

        public DBUpdate_1037()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1037.m_version;

            // The check uses the same connection as the ALTER that follows.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL UpdatePerson]

            // The row is chosen by @ID alone, and all other listed columns, IDSystem and CID
            // included, are overwritten with the passed values. An @ID that matches nothing
            // updates no row and raises no error.
            string SQL = "ALTER PROCEDURE [persons].[UpdatePerson] (@ID INT, @IDSystem INT, @CID INT, @Title VARCHAR(25), @FirstName NVARCHAR(50), @Initials NVARCHAR(5), @Name NVARCHAR(150), @PhoneNo VARCHAR(35), @Address VARCHAR(50), @City VARCHAR(30), @Email VARCHAR(100), @Locked BIT, @DateTime DATETIME, @DateUntil DATETIME, @ShowWarnings BIT, @Version BIGINT, @Comment VARCHAR(1024))" +
            "AS BEGIN UPDATE persons SET IDSystem = @IDSystem, CID = @CID, Title = @Title, FirstName = @FirstName, Initials = @Initials, Name = @Name, PhoneNo = @PhoneNo, Address = @Address, City = @City, Email = @Email, Locked = @Locked, [DateTime] = @DateTime, DateUntil = @DateUntil, ShowWarnings = @ShowWarnings, Version = @Version, Comment = @Comment WHERE ID = @ID " +
            "END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
