/*
 * Redefines [persons].[UpdatePerson] so that updates also write Photo. The procedure is left
 * unchanged when update 763 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Stored Procedure [persons].[UpdatePerson] to handle new field Photo
    /// </summary>
    [DBUpdateInformation(1048, "Change Stored Procedure [persons].[UpdatePerson] to handle new field Photo")]
    public class DBUpdate_1048 : DBUpdateBase
    {
        /// <summary>
        /// This is the same number as in updates 1046 and 1047, so all three are skipped or applied
        /// together.
        /// </summary>
        private const int m_version = 763;

        public DBUpdate_1048()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1048.m_version;

            // A true result returns before the ALTER, and the definition from update 1041 stays in
            // place.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL UpdatePerson]

            // Photo is overwritten on every call, so passing NULL clears a stored photo. Suffix is
            // not in the SET list, so its stored value is left as it is. The row is found by @ID
            // only.
            string SQL = "ALTER PROCEDURE [persons].[UpdatePerson] (@ID INT, @IDSystem INT, @CID INT, @Title VARCHAR(25), @FirstName NVARCHAR(50), @Initials NVARCHAR(5), @Name NVARCHAR(150), @PhoneNo VARCHAR(35), @Address VARCHAR(50), @City VARCHAR(30), @Email VARCHAR(100), @Locked BIT, @DateTime DATETIME, @DateUntil DATETIME, @ShowWarnings BIT, @Version BIGINT, @Comment VARCHAR(1024), @Photo VARBINARY(MAX))" +
            "AS BEGIN UPDATE persons SET IDSystem = @IDSystem, CID = @CID, Title = @Title, FirstName = @FirstName, Initials = @Initials, Name = @Name, PhoneNo = @PhoneNo, Address = @Address, City = @City, Email = @Email, Locked = @Locked, [DateTime] = @DateTime, DateUntil = @DateUntil, ShowWarnings = @ShowWarnings, Version = @Version, Comment = @Comment, Photo = @Photo WHERE ID = @ID " +
            "END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
