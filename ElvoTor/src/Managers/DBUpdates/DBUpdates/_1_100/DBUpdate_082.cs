namespace ElvoTor.Managers.DBUpdates.DBUpdates._1_100
{
    using ElvoTor.Managers.Database.Interfaces;
    using ElvoTor.Managers.DBUpdates.DataModel.Base;
    using ElvoTor.Managers.DBUpdates.Utils;

    /// <summary>
    /// Creates the table Cylinders in the cylinders schema (step 80), with the columns that steps
    /// 90 to 138 and 473/474 read and that step 99 drops; steps 99, 471 and 618 add the rest.
    /// </summary>
    [DBUpdateInformation(82, "Create the table Cylinders")]
    public class DBUpdate_082 : DBUpdateBase
    {
        public DBUpdate_082()
        {
        }

        public override void Execute(IDatabaseConnection connection)
        {
            this.CreateTable(connection, "cylinders", "Cylinders",
                " Idk INT default 0 not null" +
                ",IDSystem INT default 0 not null" +
                ",ID INT default 0 not null" +
                ",MechanicalKeywayCode INT null" +
                ",CylinderType INT null" +
                ",Kdesc VARCHAR (100) null" +
                ",Blank1 VARCHAR (50) null" +
                ",Blank2 VARCHAR (50) null" +
                ",Blank3 VARCHAR (50) null" +
                ",Blank4 VARCHAR (50) null" +
                ",KGrp INT null" +
                ",Marking NVARCHAR (100) null" +
                ",Cntry INT null" +
                ",ProjectIdk INT null" +
                ",AltMarking NVARCHAR (100) null" +
                ",Idper INT null" +
                ",Kdate DATETIME null" +
                ",Kwh_point INT null" +
                ",KCR INT null" +
                ",Codelenth INT null" +
                ",Emb INT null" +
                ",KwH_Dig INT null" +
                ",KwhDate DATETIME null" +
                ",CardProfile INT null" +
                ",KwhOf INT null" +
                ",KwhProd INT null" +
                ",KwhRec INT null" +
                ",PIDGroup INT null" +
                ",IDStatus INT null" +
                ",IDPerson INT null" +
                ",IDSchedule INT null" +
                ",Name NVARCHAR (50) null" +
                ",Description NVARCHAR (MAX) null" +
                ",Type TINYINT default 0 not null" +
                ",LastUpdate DATETIME null" +
                ",FirmwareVersion INT null" +
                ",AccessesIndex INT default 0 not null");
        }
    }
}
