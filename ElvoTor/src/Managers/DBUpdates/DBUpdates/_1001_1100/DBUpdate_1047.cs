/*
 * Redefines [persons].[CreatePerson] to insert a Photo value. The procedure is left unchanged when
 * update 763 is reported as applied.
 */
using ElvoTor.Managers.DBUpdates.DataModel.Base;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Utils.DependencyInjection;
using ElvoTor.Managers.DBUpdates.Utils;

namespace ElvoTor.Managers.DBUpdates.DBUpdates._1001_1100
{
    /// <summary>
    /// Change Stored Procedure [persons].[CreatePerson] to handle new field Photo
    /// </summary>
    [DBUpdateInformation(1047, "Change Stored Procedure [persons].[CreatePerson] to handle new field Photo")]
    public class DBUpdate_1047 : DBUpdateBase
    {
        /// <summary>
        /// This is the same number used by updates 1046 and 1048, so the three updates share one
        /// applied-or-not result.
        /// </summary>
        private const int m_version = 763;

        public DBUpdate_1047()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            int targetVersion = DBUpdate_1047.m_version;

            // A true result skips the ALTER, leaving the definition written by update 1040.
            if (ServiceLocator.Current.GetService<Database.Interfaces.IDatabaseManager>().IsDBUpdateApplied(targetVersion, connection))
            {
                return;
            }

            #region [SQL CreatePerson]

            // @Photo is the last parameter and is the only column added to the insert in this
            // definition. Suffix does not appear in the column list, so new rows get that column's
            // default. @personKeyID is set from SCOPE_IDENTITY().
            string SQL = "ALTER PROCEDURE [persons].[CreatePerson] (@personKeyID INT out, @IDSystem INT, @CID INT, @Title VARCHAR(25), @FirstName NVARCHAR(50), @Initials NVARCHAR(5), @Name NVARCHAR(150), @PhoneNo VARCHAR(35), @Address VARCHAR(50), @City VARCHAR(30), @Email VARCHAR(100), @Locked BIT, @DateTime DATETIME, @DateUntil DATETIME, @ShowWarnings BIT, @Version BIGINT, @Comment VARCHAR(1024), @Photo VARBINARY(MAX))" +
            "AS BEGIN INSERT INTO persons (IDSystem, CID, Title, FirstName, Initials, Name, PhoneNo, Address, City, Email, Locked, [DateTime], DateUntil, ShowWarnings, Version, Comment, Photo) VALUES (@IDSystem, @CID, @Title, @FirstName, @Initials, @Name, @PhoneNo, @Address, @City, @Email, @Locked, @DateTime, @DateUntil, @ShowWarnings, @Version, @Comment, @Photo) SET @personKeyID = SCOPE_IDENTITY() END";

            #endregion

            int execute = connection.CreateQuery(SQL).Execute();
        }
    }
}
