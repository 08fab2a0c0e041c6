/*
 * Maps one database row onto a new CKey. GenerateFieldIndexes looks up each column's position by
 * name once and stores it in the public int fields. Read then fetches every value by those stored
 * positions rather than by name. All indexes start at -1, which IsInitialized and the
 * optional-column checks in Read treat as not set, so GenerateFieldIndexes must run on a row set
 * with the same layout before Read is called.
 */
using ElvoTor.DataModel;
using ElvoTor.DataModel.SubModel;
using ElvoTor.Managers.Database.Interfaces;
using ElvoTor.Types.CKeys;
using ElvoTor.Utils.ListSizes;
using ElvoTor.DataModel.Validators.Utils;

namespace ElvoTor.Managers.Database.FieldIndexers
{
    /// <summary>
    /// Each public int holds a column position for the row set passed to GenerateFieldIndexes, and
    /// Read applies it to whatever rows it is given, so the positions only fit row sets with the
    /// same column order.
    /// </summary>
    public class CKeyFieldIndexer : IDatabaseFieldIndexer
    {
        //Fixed settings (fields indexes initialized to -1)
        public int IDSystem = -1;
        public int ID = -1;
        public int Name = -1;
        public int Marking = -1;
        public int IDUser = -1;
        public int IDHandOut = -1;
        public int IDHandIn = -1;
        public int Type = -1;
        public int Status = -1;
        public int CLIQGroup = -1;
        public int CLIQUID = -1;
        public int ProgrammedMode = -1;
        public int Notes = -1;
        public int StatusChangedNotes = -1;
        public int IDExternal = -1;
        public int GroupSIDWrong = -1;
        public int TotalMemorySize = -1;
        public int UpgradeCylinderFirmwaresMode = -1;
        public int ListSizes = -1;

        //CLIQ Firmware v2
        public int ASICVersion = -1;
        public int FirmwareVersionMajor = -1;
        public int FirmwareVersionMinor = -1;
        public int FirmwareVersionStamp = -1;

        public CKeyFieldIndexer()
        {

        }

        //Auxiliar objects
        private static ListSizesUtils _listSizesUtils = new ListSizesUtils();

        //Returns true if the indexer is already initialized, false otherwise
        public bool IsInitialized
        {
            // Only IDSystem is tested, so a true result says nothing about the other columns; if
            // the IDSystem lookup itself returns -1, the indexer still reports not initialized
            // after GenerateFieldIndexes has run.
            get { return (IDSystem != -1); }
        }

        //Generates the field indexes to improve the reading performance
        public void GenerateFieldIndexes(IDatabaseRows rows)
        {
            // Every lookup overwrites the previous value, so calling this again moves the indexer
            // to a new layout; optional columns such as GroupSIDWrong and ASICVersion keep
            // whatever index the lookup returns, and Read compares those indexes with -1.
            IDSystem = rows.GetFieldIndex("IDSystem");
            ID = rows.GetFieldIndex("ID");
            Name = rows.GetFieldIndex("Name");
            Marking = rows.GetFieldIndex("Marking");
            IDUser = rows.GetFieldIndex("IDUser");
            IDHandOut = rows.GetFieldIndex("IDHandOut");
            IDHandIn = rows.GetFieldIndex("IDHandIn");
            Type = rows.GetFieldIndex("Type");
            Status = rows.GetFieldIndex("Status");
            CLIQGroup = rows.GetFieldIndex("CLIQGroup");
            CLIQUID = rows.GetFieldIndex("CLIQUID");
            ProgrammedMode = rows.GetFieldIndex("ProgrammedMode");
            Notes = rows.GetFieldIndex("Notes");
            StatusChangedNotes = rows.GetFieldIndex("StatusChangedNotes");
            IDExternal = rows.GetFieldIndex("IDExternal");
            GroupSIDWrong = rows.GetFieldIndex("GroupSIDWrong");
            TotalMemorySize = rows.GetFieldIndex("TotalMemorySize");
            UpgradeCylinderFirmwaresMode = rows.GetFieldIndex("UpgradeCylinderFirmwaresMode");
            ListSizes = rows.GetFieldIndex("ListSizes");

            ASICVersion = rows.GetFieldIndex("ASICVersion");
            FirmwareVersionMajor = rows.GetFieldIndex("FirmwareVersionMajor");
            FirmwareVersionMinor = rows.GetFieldIndex("FirmwareVersionMinor");
            FirmwareVersionStamp = rows.GetFieldIndex("FirmwareVersionStamp");
        }

        //Read the setting from the database and assings them to a new C-Key object
        public CKey Read(IDatabaseRows rows)
        {
            // All property assignments happen inside the ValidationsIgnorer scope, which is
            // disposed when the method returns or throws.
            using (var validationsIgnorer = new ValidationsIgnorer())
            {
                CKey cKey = new CKey();

                cKey.IDSystem = rows.GetInteger(IDSystem);
                cKey.ID = rows.GetInteger(ID);
                cKey.Name = rows.GetString(Name);

                cKey.Marking = rows.GetString(Marking);

                cKey.IDUser = rows.GetInteger(IDUser);
                cKey.IDHandOut = rows.GetInteger(IDHandOut);
                cKey.IDHandIn = rows.GetInteger(IDHandIn);
                // The byte is cast straight to the enum with no range check, so a stored value
                // with no matching CKeyType member still comes through as that number; Status and
                // ProgrammedMode below work the same way.
                cKey.Type = (CKeyType)rows.GetByte(Type);
                cKey.Status = (CKeyStatus)rows.GetByte(Status);
                cKey.CLIQGroup = rows.GetInteger(CLIQGroup);
                cKey.CLIQUID = rows.GetInteger(CLIQUID);
                cKey.ProgrammedMode = (ElvoTor.CLIQApi.Types.CLIQAPIProgrammingMode)rows.GetByte(ProgrammedMode);
                cKey.Notes = rows.GetString(Notes);
                cKey.StatusChangedNotes = rows.GetString(StatusChangedNotes);
                cKey.IDExternal = rows.GetString(IDExternal);

                // GroupSIDWrong is read only when its index is not -1; otherwise the property
                // keeps the value that new CKey() gave it.
                if (GroupSIDWrong != -1)
                {
                    cKey.GroupSIDWrong = rows.GetBoolean(GroupSIDWrong);
                }

                cKey.TotalMemorySize = rows.GetInteger(TotalMemorySize);
                cKey.UpgradeCylinderFirmwaresMode = rows.GetBoolean(UpgradeCylinderFirmwaresMode);
                // The raw bytes go to the static converter, so every CKeyFieldIndexer instance
                // shares one ListSizesUtils object.
                cKey.ListSizes = _listSizesUtils.GetCKeyListSizes(rows.GetBytes(ListSizes));

                // Only ASICVersion's index is checked, but the three firmware version columns are
                // read too, so this block relies on all four columns being present together.
                if (ASICVersion != -1)
                {
                    cKey.ASICVersion = rows.GetByte(ASICVersion);
                    cKey.FirmwareVersion = new FirmwareVersion(rows.GetInteger(FirmwareVersionMajor), rows.GetInteger(FirmwareVersionMinor), rows.GetInteger(FirmwareVersionStamp));
                }

                return cKey;
            }
        }
    }
}
