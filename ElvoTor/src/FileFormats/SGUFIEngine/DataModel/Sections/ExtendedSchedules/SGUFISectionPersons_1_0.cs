/*
 * Holds one person record of the Persons section and fills it from the import stream. The
 * attribute ties the class to that section type. Read first lets the base class handle the reader,
 * then checks CanReadMoreFields. When the check passes, Read pulls 50 values in one fixed
 * sequence, each through its property into the matching private field. Callers must only read the
 * properties after Read has returned. Any field Read does not reach keeps its C# default: 0,
 * false, null or DateTime.MinValue.
 */
using ElvoTor.FileFormats.SGUFIEngine.Interfaces;
using ElvoTor.FileFormats.SGUFIEngine.Types;
using ElvoTor.FileFormats.SGUFIEngine.Utils;
using ElvoTor.Utils.IO;
using System;
using System.Data.Common;
using ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.Persons;


namespace ElvoTor.FileFormats.SGUFIEngine.DataModel.Sections.ExtendedSchedules
{
    /// <summary>
    /// The 1, 0 pair in the attribute is the same pair Read passes to CanReadMoreFields, so a
    /// change to one should be made to the other.
    /// </summary>
    [SGUFISectionDataClass(SGUFISectionType.Persons, 1, 0)]
    public class SGUFISectionPersons_1_0 : SGUFISectionData
    {
        #region Variables declaration 

        /// <summary>
        /// Identifier fields such as this one, mPosPerson and mIDSystem are 32-bit values, so
        /// ReadInteger fills them.
        /// </summary>
        private int mIDPerson;
        private string mLectorCode;
        /// <summary>
        /// The date fields stay at DateTime.MinValue when Read returns before reaching them, which
        /// makes that value indistinguishable from a real minimum date.
        /// </summary>
        private DateTime mCreationDate;
        private DateTime mFinishDate;
        private string mFormOfAddress;
        private string mName;
        private string mSurnames;
        private string mPostName;
        private string mNickName;
        private string mWorkStreet;
        private string mWorkCity;
        private string mWorkState;
        private string mWorkPostalAddress;
        private string mWorkCountry;
        private string mParticularStreet;
        private string mParticularCity;
        private string mParticularState;
        private string mParticularPostalAddress;
        private string mParticularCountry;
        private string mOrganizationPhone;
        private string mWorkPhone;
        private string mWorkPhone2;
        private string mWorkFax;
        private string mExtension;
        private string mParticularPhone;
        private string mElectronicAddress;
        private string mElectronicAddress2;
        private string mElectronicAddress3;
        private string mOrganization;
        private string mWorkPlace;
        private string mDepartment;
        private string mOffice;
        private string mProfession;
        private string mNotes;
        /// <summary>
        /// The photo fields hold whatever byte array ReadImage returns and are null if Read stops
        /// early; no image format is checked here.
        /// </summary>
        private byte[] mPhoto;
        private byte[] mSignaturePhoto;
        private string mEmployeeNumber;
        private string mPage;
        private DateTime mOldInDate;
        private DateTime mOldOutDate;
        /// <summary>
        /// The old time values are kept as strings beside the DateTime old dates; nothing here
        /// parses them or merges them with the dates.
        /// </summary>
        private string mOldInTime;
        private string mOldOutTime;
        private string mPersonType;
        private string mGroupKey;
        private string mMobile;
        /// <summary>
        /// ReadShort fills this field, so changing it to a wider type without changing that call
        /// would shift every value read after it.
        /// </summary>
        private short mState;
        private int mPosPerson;
        private bool mVisitor;
        private bool mIsComment;
        private int mIDSystem;
        #endregion

        /// <summary>
        /// The constructor does no work, so every field keeps its default until Read runs.
        /// </summary>
        public SGUFISectionPersons_1_0()
        {
        }

        #region Properties

        /// <summary>
        /// Properties are bare pass-throughs with no validation; Read assigns through them, so
        /// setter logic added here would also run during import.
        /// </summary>
        public int IDPerson { get => mIDPerson; set => mIDPerson = value; }
        public string LectorCode { get => mLectorCode; set => mLectorCode = value; }
        public DateTime CreationDate { get => mCreationDate; set => mCreationDate = value; }
        public DateTime FinishDate { get => mFinishDate; set => mFinishDate = value; }
        public string FormOfAddress { get => mFormOfAddress; set => mFormOfAddress = value; }
        public string Name { get => mName; set => mName = value; }
        public string Surnames { get => mSurnames; set => mSurnames = value; }
        public string PostName { get => mPostName; set => mPostName = value; }
        public string NickName { get => mNickName; set => mNickName = value; }
        public string WorkStreet { get => mWorkStreet; set => mWorkStreet = value; }
        public string WorkCity { get => mWorkCity; set => mWorkCity = value; }
        public string WorkState { get => mWorkState; set => mWorkState = value; }
        public string WorkPostalAddress { get => mWorkPostalAddress; set => mWorkPostalAddress = value; }
        public string WorkCountry { get => mWorkCountry; set => mWorkCountry = value; }
        public string ParticularStreet { get => mParticularStreet; set => mParticularStreet = value; }
        public string ParticularCity { get => mParticularCity; set => mParticularCity = value; }
        public string ParticularState { get => mParticularState; set => mParticularState = value; }
        public string ParticularPostalAddress { get => mParticularPostalAddress; set => mParticularPostalAddress = value; }
        public string ParticularCountry { get => mParticularCountry; set => mParticularCountry = value; }
        public string OrganizationPhone { get => mOrganizationPhone; set => mOrganizationPhone = value; }
        public string WorkPhone { get => mWorkPhone; set => mWorkPhone = value; }
        public string WorkPhone2 { get => mWorkPhone2; set => mWorkPhone2 = value; }
        public string WorkFax { get => mWorkFax; set => mWorkFax = value; }
        public string Extension { get => mExtension; set => mExtension = value; }
        public string ParticularPhone { get => mParticularPhone; set => mParticularPhone = value; }
        public string ElectronicAddress { get => mElectronicAddress; set => mElectronicAddress = value; }
        public string ElectronicAddress2 { get => mElectronicAddress2; set => mElectronicAddress2 = value; }
        public string ElectronicAddress3 { get => mElectronicAddress3; set => mElectronicAddress3 = value; }
        public string Organization { get => mOrganization; set => mOrganization = value; }
        public string WorkPlace { get => mWorkPlace; set => mWorkPlace = value; }
        public string Department { get => mDepartment; set => mDepartment = value; }
        public string Office { get => mOffice; set => mOffice = value; }
        public string Profession { get => mProfession; set => mProfession = value; }
        public string Notes { get => mNotes; set => mNotes = value; }
        public byte[] Photo { get => mPhoto; set => mPhoto = value; }
        public byte[] SignaturePhoto { get => mSignaturePhoto; set => mSignaturePhoto = value; }
        public string EmployeeNumber { get => mEmployeeNumber; set => mEmployeeNumber = value; }
        public string Page { get => mPage; set => mPage = value; }
        public DateTime OldInDate { get => mOldInDate; set => mOldInDate = value; }
        public DateTime OldOutDate { get => mOldOutDate; set => mOldOutDate = value; }
        public string OldInTime { get => mOldInTime; set => mOldInTime = value; }
        public string OldOutTime { get => mOldOutTime; set => mOldOutTime = value; }
        public string PersonType { get => mPersonType; set => mPersonType = value; }
        public string GroupKey { get => mGroupKey; set => mGroupKey = value; }
        public string Mobile { get => mMobile; set => mMobile = value; }
        public short State { get => mState; set => mState = value; }
        public int PosPerson { get => mPosPerson; set => mPosPerson = value; }
        public bool Visitor { get => mVisitor; set => mVisitor = value; }
        public bool IsComment { get => mIsComment; set => mIsComment = value; }
        public int IDSystem { get => mIDSystem; set => mIDSystem = value; }  
        #endregion

        #region Public Methods

        /// <summary>
        /// Read overrides the base reader and extends it with the person fields, sharing the single
        /// reader position across both.
        /// </summary>
        public override void Read(ICustomStreamReader reader, SGUFIVersion version)
        {
            // The base class gets the reader first, so anything it consumes sits ahead of the
            // person fields in the stream.
            base.Read(reader, version);

            // When this check fails, the method leaves every person field at its default instead
            // of reading past what the version allows.
            if (!CanReadMoreFields(new SGUFIVersion(1, 0)))
                return;

            // The assignment order below is the stream layout. Moving, adding or removing a single
            // read misaligns every later value. For example, dropping the ReadString for
            // LectorCode would make CreationDate be read from the bytes that held the code.
            IDPerson = reader.ReadInteger();
            LectorCode = reader.ReadString();
            CreationDate = reader.ReadDateTime();
            FinishDate = reader.ReadDateTime();
            FormOfAddress = reader.ReadString();
            Name = reader.ReadString();
            Surnames = reader.ReadString();
            PostName = reader.ReadString();
            NickName = reader.ReadString();
            WorkStreet = reader.ReadString();
            WorkCity = reader.ReadString();
            WorkState = reader.ReadString();
            WorkPostalAddress = reader.ReadString();
            WorkCountry = reader.ReadString();
            ParticularStreet = reader.ReadString();
            ParticularCity = reader.ReadString();
            ParticularState = reader.ReadString();
            ParticularPostalAddress = reader.ReadString();
            ParticularCountry = reader.ReadString();
            OrganizationPhone = reader.ReadString();
            WorkPhone = reader.ReadString();
            WorkPhone2 = reader.ReadString();
            WorkFax = reader.ReadString();
            Extension = reader.ReadString();
            ParticularPhone = reader.ReadString();
            ElectronicAddress = reader.ReadString();
            ElectronicAddress2 = reader.ReadString();
            ElectronicAddress3 = reader.ReadString();
            Organization = reader.ReadString();
            WorkPlace = reader.ReadString();
            Department = reader.ReadString();
            Office = reader.ReadString();
            Profession = reader.ReadString();
            Notes = reader.ReadString();
            // Both images are read back to back, between Notes and EmployeeNumber, through
            // ReadImage rather than ReadString.
            Photo = reader.ReadImage();
            SignaturePhoto = reader.ReadImage();
            EmployeeNumber = reader.ReadString();
            Page = reader.ReadString();
            OldInDate = reader.ReadDateTime();
            OldOutDate = reader.ReadDateTime();
            OldInTime = reader.ReadString();
            OldOutTime = reader.ReadString();
            PersonType = reader.ReadString();
            GroupKey = reader.ReadString();
            Mobile = reader.ReadString();
            // State is the only two-byte value in the record and must stay on ReadShort to keep
            // the following reads aligned.
            State = reader.ReadShort();
            PosPerson = reader.ReadInteger();
            // Visitor and IsComment are read as two separate booleans in this order; swapping them
            // would swap their meanings silently.
            Visitor = reader.ReadBoolean();
            IsComment = reader.ReadBoolean();
            // IDSystem is the last value read, so nothing after it depends on its width, but any
            // field appended later must follow it.
            IDSystem = reader.ReadInteger();
        }
        #endregion
    }
}
